/*
 * Shows a score popup in one of two modes, chosen by SetNum from whether the Classic scene is
 * loaded. In Classic it adds the score at once, then the text flies up and fades. Otherwise it
 * becomes a colored trail that Update steers to a player, crediting n on arrival. SetCombo turns a
 * full-size popup into a centered combo banner run by ComboAnim, and the ClearAll and ClearCombo
 * events destroy popups early.
 */
using UnityEngine;
using System.Collections;

public class AddScore : MonoBehaviour
{
	public TextMesh gt;
	public Material TRm;
	public Sprite[] combosp;
	public SpriteRenderer ComboSp;
	Transform target;
	TrailRenderer tr;
	ParticleSystem ps;
	Color32 c;
	bool bo_Op;
	int n, co;
	bool bo_move = true;

	Vector3 targetdirection;
	Vector2 direction;

	void OnEnable(){
		GameEventManager.ClearAll += ClearAll;
	}

	void OnDisable(){
		GameEventManager.ClearAll -= ClearAll;
		// Removing a handler that was never added has no effect, so this also covers popups that
		// never reached ComboAnim.
		GameEventManager.ClearCombo -= ClearCombo;
	}

	public void SetNum (int num, int combo, bool bo_Oppo = false)
	{
		DateSetting.SetPositionZ(transform, -0.25f);
		if (GameManager.SceneList.Contains(GameManager.SceneName.Classic))
		{
			// Calls Fade each update with a value going from 1 to 0 over 1.5 seconds, which sets
			// the text's alpha.
			iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", 1.5f, "easetype", iTween.EaseType.linear, "onupdate", "Fade"));
			gt.text = "+" + (num*combo).ToString();
			if (!bo_Oppo)
			{
				GameManager.CurrentScore += num*combo;
			}
			else
			{
				GameManager.OpponentScore += num*combo;
			}
			// The kick is scaled by localScale.x. Because target stays null in this mode, Update
			// then applies a downward force scaled the same way.
			rigidbody.AddForce(new Vector3(Random.Range(-1f, 1f)*transform.localScale.x, Random.Range(5f, 7f)*transform.localScale.x, 0), ForceMode.Impulse);
			
			Destroy(gameObject, 1f);
		}
		else
		{
			direction = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
			tr = GetComponent<TrailRenderer>();
			ps = GetComponent<ParticleSystem>();
			tr.enabled = true;
			
			// Only num 1 to 8 set a color; any other value leaves c as it was.
			switch (num)
			{
				case 1:
					c = new Color32(244, 99, 84, 255);
					break;
				case 2:
					c = new Color32(132, 137, 245, 255);
					break;
				case 3:
					c = new Color32(254, 226, 35, 255);
					break;
				case 4:
					c = new Color32(129, 227, 82, 255);
					break;
				case 5:
					c = new Color32(252, 137, 177, 255);
					break;
				case 6:
					c = new Color32(76, 206, 234, 255);
					break;
				case 7:
					c = new Color32(255, 255, 255, 255);
					break;
				case 8:
				c = new Color32(255, 255, 255, 255);
					break;
			}
			
			// This changes the referenced Material itself, so every renderer that uses it takes
			// the new tint.
			TRm.SetColor("_TintColor", c);
			ps.startColor = c;
			gt.text = string.Empty;
			if (!bo_Oppo)
			{
				bo_Op = false;
				// The trail heads for Player2 when the points go to CurrentScore, and for Player1
				// when they go to OpponentScore.
				target = BattleCtrl.Instance.Player2;
			}
			else
			{
				bo_Op = true;
				target = BattleCtrl.Instance.Player1;
			}
			n = num;
			co = combo;
			DateSetting.SetPositionZ(target, -0.2f);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (target != null)
		{
			if (bo_move)
			{
				// Direction eases toward the target at rate 5 per second and moves 15 units per
				// second. For example, direction (1,0) with the target straight up and deltaTime
				// 0.02 becomes (0.9,0.1).
				if ((target.position-transform.position).magnitude > 0.5f)
				{
					targetdirection = target.position - transform.position;
					targetdirection.z = 0;
					targetdirection = targetdirection.normalized;
					direction.x += (targetdirection.x - direction.x) * Time.deltaTime*5;
					direction.y += (targetdirection.y - direction.y) * Time.deltaTime*5 ;
					transform.Translate(direction.normalized * Time.deltaTime * 15);
				}
				else
				{
					// Clearing bo_move makes arrival run once, and only n is added here, not n
					// times co.
					bo_move = false;
					if (!bo_Op)
					{
						GameManager.CurrentScore += n;
					}
					else
					{
						GameManager.OpponentScore += n;
					}
					BattleCtrl.Instance.Shake(target);
					ps.Play();
					MusicCtrl.Instance.Play(10, false);
					rigidbody.velocity = Vector3.zero;
					Destroy(gameObject, 0.4f);
				}
			}
		}
		else
		{
			rigidbody.AddForce(0, -9*transform.localScale.x, 0);
		}
	}
	
	void ClearAll()
	{
		Destroy(gameObject);
	}

	public void SetCombo(int num)
	{
		// This fires before ComboAnim subscribes, so it clears older banners but not this one.
		GameEventManager.TriggerClearCombo();
		if(transform.localScale.x == 1)
		{
			// The lookup uses num-2, so combo 2 selects the first sprite.
			ComboSp.sprite =  combosp[num-2];
			ComboSp.enabled = true;
			StartCoroutine(ComboAnim());
		}
		else
		{
			Destroy(gameObject);
		}
	}

	IEnumerator ComboAnim()
	{
		GameEventManager.ClearCombo += ClearCombo;
		rigidbody.isKinematic = true;
		transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		transform.position = new Vector3(0, 2.5f, -0.25f);
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.2f, 1.2f, 1f), "time", 0.25f, "easetype", iTween.EaseType.easeOutBack));
		yield return new WaitForSeconds(0.8f);
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.4f, "easetype", iTween.EaseType.easeInBack));
		yield return new WaitForSeconds(0.5f);
		Destroy(gameObject);
	}

	void ClearCombo()
	{
		StopCoroutine("ComboAnim");
		Destroy(gameObject);
	}

	void Fade(float value)
	{
		gt.color = new Color(1.0f, 1.0f, 1.0f, value);
	}
}
