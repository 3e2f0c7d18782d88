/*
 * Shows a board cell for display only: setting Num picks that sprite from the current skin and
 * keeps the collider on only while Num is 0.
 */
using UnityEngine;

public class Map_share : MonoBehaviour {

	private tk2dSprite tk2dsp;
	public int num;
	public int Num{
		get{
			return num;
		}
		set{
			num = value;
			if(num == 0){
				tk2dsp.color = new Color32(255,255,255,255);
				collider.enabled = true;	
			}else{
				tk2dsp.color = new Color32(255,255,255,255);
				collider.enabled = false;	
			}
			tk2dsp.SetSprite(GameManager.Instance.GetSkin(),Num.ToString());
		}
	}
	/// <summary>
	/// Must run before Num is set, because the setter uses tk2dsp.
	/// </summary>
	private void Awake(){
		tk2dsp = GetComponent<tk2dSprite>();
	}
}
