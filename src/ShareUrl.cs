/*
 * Runs an invite panel that shows the player's ID, the share link and gold totals, using two
 * server queries made on enable. If the server has no target ID on record, the input and reward
 * button are unlocked; otherwise they are locked and show the stored ID. Btn_RewardClick sends the
 * ID set through EditorTargetID, and on success it credits the gold and locks the panel. Two pages
 * are switched, with a marker line following the active tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareUrl : MonoBehaviour {
	string url;
	public tk2dSprite board;

	public Transform Line;

	public InputField InputTargetID;

	public BoxCollider Btn_GetReward;
	public TextMesh TGetReward;
	public TextMesh MyID;
	public TextMesh Turl;

	public TextMesh Tsharegold;
	public TextMesh Tsharetotalgold;

	public TextMesh Tsharenum;
	public TextMesh Tsharereward;

	public GameObject[] Page;

	string targetid;
	static System.Action hl;

	private void Init () {
		MyID.text = GameManager.LocalAccountID;

		ShowPage1 ();
		url = DataManager.GetShareUrl ();
		// Only the first 37 characters of the link are displayed.
		Turl.text = url.Substring (0, 37);
		HTTPServer.RequestShareGoldInfo (da => {
			if (da.Data ["status"].ToString () == "0") {
				GameManager.CoinNum = da.dataPlayer.gold;
				Tsharetotalgold.text = da.sharetotalgold;
				Tsharegold.text = da.sharegold;
			}
		});
		// Stays locked until the reward query's answer decides whether it can be claimed.
		GetReward (false);
		HTTPServer.GetShareRward (string.Empty, da => {
			if (da.Data ["status"].ToString () == "0") {
				Tsharereward.text = da.sharereward;
				// The count is the reward total divided by 30, the per-claim gold shown in
				// Btn_RewardClick; 90 shows 3.
				Tsharenum.text = (int.Parse (da.sharereward) / 30).ToString ();
				if (string.IsNullOrEmpty (da.dataPlayer.targetid)) {
					GetReward (true);;
				} else {
					GetReward (false);
					InputTargetID.text = da.dataPlayer.targetid;
				}
			}
		});
	}
	void GetReward (bool achieve) {
		if (achieve) {
			InputTargetID.text = string.Empty;
			InputTargetID.enabled = true;
			Btn_GetReward.enabled = true;
			TGetReward.text = "领取奖励";
		} else {
			InputTargetID.enabled = false;
			Btn_GetReward.enabled = false;
			TGetReward.text = "已领取";
		}
	}

	void OnEnable () {
		Init ();
		iTween.ScaleTo (board.gameObject, iTween.Hash ("scale", Vector3.one, "time", 0.5f , "easetype" , iTween.EaseType.easeOutBack));
	}
	/// <summary>
	/// The board is reset to zero scale so the next OnEnable tween grows it from nothing.
	/// </summary>
	void OnDisable () {
		board.transform.localScale = Vector3.zero;
	}

	void Share() {
		LORVOTEC.instance.Share3 (" 六角拼拼 ", GameManager.Instance.Icon.texture, url, () => {
			LORVOTEC.TJEvents("ZJB_FX");
		});
	}

	void Copy () {
		LORVOTEC.CopyText (url);
		GameManager.Instance.Tips.SetText (Tip_type.CopySucess, 0);
	}

	void Close () {
		GameManager.Instance.CloseScene (GameManager.CurrentScene);
	}

	void ShowPage1 () {
		CloseAllPage ();
		DateSetting.SetLocalPositionX (Line, -1.72f);
		Page [0].SetActive (true);
	}
	void ShowPage2 () {
		CloseAllPage ();
		DateSetting.SetLocalPositionX (Line, 0f);
		Page [1].SetActive (true);
	}
	void CloseAllPage () {
		foreach (GameObject g in Page) {
			g.SetActive (false);
		}
	}

	void Btn_RewardClick () {
		// Nothing is sent until an ID has been entered through EditorTargetID.
		if (!string.IsNullOrEmpty (targetid)) {
			HTTPServer.GetShareRward (targetid, da => {
				if (da.Data ["status"].ToString () == "0") {
					GameManager.CoinNum = da.dataPlayer.gold;
					GameManager.Instance.Tips.SetText (Tip_type.GetGold, 30);
					Tsharereward.text = da.sharereward;
					Tsharenum.text = (int.Parse (da.sharereward) / 30).ToString ();
					GetReward (false);
					InputTargetID.text = da.dataPlayer.targetid;
				} else {
					GameManager.Instance.Tips.SetText (Tip_type.UnableGetGold, 0);
				}
			});
		}
	}

	public void EditorTargetID (string s) {
		targetid = s;
	}
	void BtnDown (){
		MusicCtrl.Instance.Play (Music_Type.Btn_Down, false);
	}
}
