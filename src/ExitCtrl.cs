/*
 * Quit confirmation: the board grows in on enable. Exit and Cancel act only when no tween is
 * running on it, so clicks during animation are ignored.
 */
using UnityEngine;
using System.Collections;

public class ExitCtrl : MonoBehaviour {
	public GameObject tipboard;

	void OnEnable() {
		iTween.ScaleTo(tipboard, iTween.Hash(
			"scale", Vector3.one,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutBack
		));
	}

	void BtnDown() {
		MusicCtrl.Instance.Play(Music_Type.Btn_Down);
	}

	void Exit() {
		if(iTween.Count(tipboard) == 0) {
			Application.Quit();
		}
	}

	void Cancel() {
		if(iTween.Count(tipboard) == 0) {
			StartCoroutine(Close());
		}
	}

	IEnumerator Close() {
		iTween.ScaleTo(tipboard, iTween.Hash(
			"scale", Vector3.zero,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeInBack
		));
		// The 0.6 s wait outlasts the 0.5 s shrink, so the scene closes after the board has
		// vanished.
		yield return new WaitForSeconds(0.6f);
		GameManager.Instance.CloseScene(GameManager.SceneName.Exit);
	}
}
