/*
 * Game-over screen. OnEnable hides the cover, board and text, then Appear fades the cover in,
 * stretches the board and fades in "游 戏 结 束". After 1.5 s it shows the share board in classic mode
 * or the battle board otherwise, reverses the animation and sets animFinished at the end. Classic
 * mode is detected by SceneList containing Classic. The video revive clears 19 random cells and
 * raises the resurrection event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FinishCtrl : MonoBehaviour {
	public GameObject board;
	public TextMesh tm;
	public GameObject cover;
	public ShareCtrl ShareTexture;
	public GameObject BattleBoard;
	List<Map> MapList = new List<Map>();
	/// <summary>
	/// Static flag, false until the closing fade completes.
	/// </summary>
	public static bool animFinished; // 动画播完

	/// <summary>
	/// Instance field not reset on enable, so it counts every ShowBoard call across reopenings.
	/// </summary>
	int showcount = 0;

	void OnEnable() {
		animFinished = false;

		if(GameManager.SceneList.Contains(GameManager.SceneName.Classic)) {
			MusicCtrl.Instance.Play(0, false);
		}

		// Stops tweens on this object and its children, so a reopened screen does not carry over
		// old ones.
		iTween.Stop(gameObject, true);

		cover.renderer.material.color = new Color(0, 0, 0, 0);
		DateSetting.SetLocalScaleY(board.transform, 0);
		tm.color = new Color(1, 1, 1, 0);

		StartCoroutine(Appear());
	}

	void OnDisable() {
		animFinished = false;
	}

	IEnumerator Appear() {
		tm.text = "游 戏 结 束";

		iTween.FadeTo(cover, 1f, 1f);
		iTween.ScaleTo(board, iTween.Hash(
			"y", 0.46f,
			"time", 1f,
			"easetype", iTween.EaseType.linear
		));

		yield return new WaitForSeconds(0.3f);

		if(GameManager.SceneList.Contains(GameManager.SceneName.Classic)) {
			ShareTexture.gameObject.SetActive(true);
    		// Reparents the share board under this screen and sets its local z to 0.
    		ShareTexture.transform.parent = transform;
			DateSetting.SetLocalPositionZ(ShareTexture.transform, 0);
		}

		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0,
			"to", 1,
			"time", 1.3f,
			"easetype", iTween.EaseType.linear,
			"onupdate", "TextFade"
		));

		yield return new WaitForSeconds(1.5f);

		ShowBoard();

		iTween.FadeTo(cover, 0, 0.5f);
		iTween.ScaleTo(board, iTween.Hash(
			"y", 0,
			"time", 0.5f,
			"easetype", iTween.EaseType.linear
		));

		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 1,
			"to", 0,
			"time", 0.5f,
			"easetype", iTween.EaseType.linear,
			"onupdate", "TextFade",
			"oncomplete", "AnimComplete"
		));
	}

	void ShowBoard() {
		if(GameManager.SceneList.Contains(GameManager.SceneName.Classic)) {
			ShareTexture.Appear();	
		}
		else {
			BattleBoard.SetActive(true);
		}
		//单纯为了获得插屏出现的机会
		showcount ++;
		// Every fourth board shown calls ShowPauseAd, then the count restarts.
		if(showcount == 4)
		{
			showcount = 0;
			LORVOTEC.ShowPauseAd();
		}

	}

	void TextFade(float value) {
		// The text stays light grey; only its alpha follows the tween value from 0 to 1 or 1 to 0.
		tm.color = new Color(0.8f, 0.8f, 0.8f, value);
	}

	void AnimComplete() {
		animFinished = true;
	}

	void ReStart() {
		GameManager.Instance.CloseScene(GameManager.SceneName.Finish);
		GameEventManager.TriggerGameRestart();
	}

	void Resurrection() {
		GameManager.PlayVideo2(()=>{
			BI.count_adtracking(GameManager.LocalAccountID, string.Empty, "视频");
			LORVOTEC.TJEvents("JDMS_SPFH");

			MapList.Clear();
			
			// Same cell sweep as the classic revive: all cells in Length * 2 − 1 rows, then 19
			// distinct random ones cleared.
			for(int i = 0; i < GameManager.Length * 2 - 1; i ++) {
				for(int j = 0; j < GameManager.MapArray[i].Length; j ++) {
					MapList.Add(GameManager.MapArray[i][j]);
				}
			}

			for(int j = 0; j < 19; j ++) {
				int index = Random.Range(0, MapList.Count);
				MapList[index].Clear();
				MapList.RemoveAt(index);
			}
			
			// The Finish scene closes before the event is raised.
			GameManager.Instance.CloseScene(GameManager.SceneName.Finish);
			GameEventManager.TriggerResurrection();
		});
	}

	void Btn_Again() {
		TitleCtrl.bo_Matching = true;
		GameManager.Instance.ChangeTo(GameManager.SceneName.Title);
	}

	void Btn_Back() {
		GameManager.Instance.ChangeTo(GameManager.SceneName.Title);
	}

	void BtnDown() {
		MusicCtrl.Instance.Play(Music_Type.Btn_Down);
	}
}
