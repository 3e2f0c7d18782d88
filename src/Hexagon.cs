/*
 * Each frame this dragged piece casts a ray 5 units along +z from its position, looking for a cell
 * tagged Hexagon, and keeps the cell list shared through rh.chooseMap matched to what lies under
 * it. CheckTarget then writes Num into the cell that was hit and, when bo_Compose is set, starts
 * that cell's merge check.
 */
using System;
using UnityEngine;

public class Hexagon : MonoBehaviour {
	private tk2dSprite tk2dsp;
	public RandomHex rh;
	public int num;
	public int Num{
		get{
			return num;
		}
		set{
			num = value;
			if(tk2dsp == null){
				tk2dsp = GetComponent<tk2dSprite>();
			}
			tk2dsp.SetSprite(num.ToString());
		}
	}

	private void OnEnable(){
		tk2dsp = GetComponent<tk2dSprite>();
		SetSkin();
	}

	private void Update(){
		ChooseTarget();

		if(transform.eulerAngles.z != 0){
			transform.SetEulerAnglesZ(0);
		}
	}

	private void SetSkin(){
		tk2dsp.SetSprite(GameManager.Instance.GetSkin(),Num.ToString());
	}


	private RaycastHit hit;

	private void ChooseTarget(){
		// A full list, with Count equal to rh.CurrentNum, is highlighted as a whole. Hitting an
		// unlisted cell while the list is full starts a new list, and a miss clears it.
		if(Physics.Raycast(transform.position,new Vector3(0,0,1),out hit,5) && hit.collider.CompareTag("Hexagon")){
			if(rh.chooseMap.Contains(hit.collider.GetComponent<Map>())){
				if(rh.chooseMap.Count == rh.CurrentNum){
					foreach(var map in rh.chooseMap){
						map.Bo_choose = true;
					}
				}
			}else{
				if(rh.chooseMap.Count == rh.CurrentNum){
					foreach(var map in rh.chooseMap){
						map.Bo_choose = false;
					}
					rh.chooseMap.Clear();
				}
				rh.chooseMap.Add(hit.collider.GetComponent<Map>());
			}
		}else{
			if(rh.chooseMap.Count > 0){
				foreach(var map in rh.chooseMap){
					map.Bo_choose = false;
				}
				rh.chooseMap.Clear();
			}
		}
	}

	public bool bo_Compose;
	public bool bo_checkover;
	public void CheckTarget(){
		if(hit.collider != null && hit.collider.CompareTag("Hexagon") && gameObject.activeSelf){
			var _cm = hit.collider.GetComponent<Map>();
			_cm.Num = Num;
			if(bo_Compose){
				_cm.CheckAround(_cm,this);
			}
		}
	}
}
