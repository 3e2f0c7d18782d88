/*
 * Shows a leaderboard with a Classic tab and a Battle tab, and each tab's list comes from its own
 * server request. Each Show method blanks the header texts and stops any row-building coroutine.
 * It also clears events, moves the tab marker, swaps which content root is active and then sends
 * its request. The request callback sets the scroll length, starts a coroutine that adds one row
 * per frame, and fills in the player's own rank and score. Each row starts its own SetHeadIm
 * coroutine, which waits for that player's avatar.
 */
using UnityEngine;
using System.Collections;

public class RankCtrl : MonoBehaviour {
	public tk2dUIScrollableArea ull;
	public RankPlayer rp;
	public Transform ClassicContent;
	public Transform BattleContent;
	public TextMesh MyRank;
	public TextMesh MyScore;
	public tk2dSprite Btn_showC;
	public tk2dSprite Btn_showB;
	public Transform choose;
	public static float StartHeight = -0.0625f;
	/// <summary>
	/// Row spacing, which is negative, so the content length -Count * ClearanceHeight comes out
	/// positive; for example, 40 rows give 40 * 0.125 = 5 units.
	/// </summary>
	public static float ClearanceHeight = -0.125f;
	bool bo_WinRank; // the Battle list shows wins (ShowBattleRank2), not PK scores
	int asked; // the last list asked for: only its answer is shown

	void OnEnable () {
		// Every time the panel is enabled, it opens on the Classic tab.
		ShowClassicRank ();
	}


	void ShowClassicRank () {
		MyRank.text = "-----";
		MyScore.text = "----";
		StopCoroutine ("AddBPlayer");
		StopCoroutine ("SetHeadIm");
		GameEventManager.TriggerClearAll ();
		DateSetting.SetLocalPositionX (choose, -1.589f);

		Btn_showC.collider.enabled = false;
		Btn_showB.collider.enabled = true;

		ull.Value = 0;
		ClassicContent.gameObject.SetActive (true);
		BattleContent.gameObject.SetActive (false);
		
		// Each request takes a fresh number, and its callback acts only if that number is still
		// the latest. If Classic is asked as 3 and the user switches to Battle (4) before the
		// answer arrives, the Classic answer sees 3 != 4 and is dropped.
		int n = ++asked;
		HTTPServer.RequestScoreRank (da => {
			if (gameObject.activeSelf && n == asked) {
				StartCoroutine ("AddCPlayer", da);
				
				ull.ContentLength = -da.Ranks.Count * ClearanceHeight;
				GameManager.ClassicRank = da.dataPlayer.scorerank;
				// A rank above 9999 is shown as capped text, and -1 shows the not-logged-in label.
				if (GameManager.ClassicRank > 9999) {
					MyRank.text = "9999+";
				} else if (GameManager.ClassicRank == -1){
					MyRank.text = "未登录";
				}else{
					MyRank.text = GameManager.ClassicRank.ToString ();
				}
				// The score shown is the locally held record, not a value taken from this
				// response.
				MyScore.text = GameManager.ClassicRecord.ToString ();
			}
		});
	}
	void ShowBattleRank () {
		MyRank.text = "-----";
		MyScore.text = "----";
		StopCoroutine ("AddCPlayer");
		StopCoroutine ("AddBPlayer");
		StopCoroutine ("SetHeadIm");
		GameEventManager.TriggerClearAll ();
		DateSetting.SetLocalPositionX (choose, 1.655f);

		Btn_showC.collider.enabled = true;
		Btn_showB.collider.enabled = false;

		ull.Value = 0;
		ClassicContent.gameObject.SetActive (false);
		BattleContent.gameObject.SetActive (true);
		bo_WinRank = false;
		
		int n = ++asked;
		HTTPServer.RequestPKRank (da => {
			if (gameObject.activeSelf && n == asked) {
				StartCoroutine ("AddBPlayer", da);

				ull.ContentLength = -da.Ranks.Count * ClearanceHeight;
				GameManager.PKRank = da.dataPlayer.PKrank;
				if (GameManager.PKRank > 9999) {
					MyRank.text = "9999+";
				} else if (GameManager.PKRank == -1){
					MyRank.text = "未登录";
				}else{
					MyRank.text = GameManager.PKRank.ToString ();
				}
				MyScore.text = GameManager.PKScore.ToString ();
			}
		});
	}
	/// <summary>
	/// Works the same as ShowBattleRank, but for win counts: setting bo_WinRank makes AddBPlayer
	/// fill rows from wincountrank and wincount.
	/// </summary>
	void ShowBattleRank2 () {
		MyRank.text = "-----";
		MyScore.text = "----";
		StopCoroutine ("AddCPlayer");
		StopCoroutine ("AddBPlayer");
		StopCoroutine ("SetHeadIm");
		GameEventManager.TriggerClearAll ();
		DateSetting.SetLocalPositionX (choose, 1.655f);

		Btn_showC.collider.enabled = true;
		Btn_showB.collider.enabled = false;
		
		ull.Value = 0;
		ClassicContent.gameObject.SetActive (false);
		BattleContent.gameObject.SetActive (true);
		bo_WinRank = true;
		
		int n = ++asked;
		HTTPServer.RequestWinRank (da => {
			if (gameObject.activeSelf && n == asked) {
				StartCoroutine ("AddBPlayer", da);
				
				ull.ContentLength = -da.Ranks.Count * ClearanceHeight;
				GameManager.BattleRank = da.dataPlayer.wincountrank;
				if (GameManager.BattleRank > 9999) {
					MyRank.text = "9999+";
				} else if (GameManager.BattleRank == -1){
					MyRank.text = "未登录";
				}else{
					MyRank.text = GameManager.BattleRank.ToString ();
				}
				MyScore.text = GameManager.BattleWin.ToString ();
			}
		});
	}

	/// <summary>
	/// Adds one row per frame, because yield return 1 waits a frame. It stops early once the
	/// Classic root has been hidden, for example after a tab switch.
	/// </summary>
	IEnumerator AddCPlayer (DataArgs da){
		foreach (Player p in da.Ranks) {
			if (!ClassicContent.gameObject.activeSelf) {
				break;
			}
			RankPlayer _rp = Instantiate (rp , new Vector3 (0, -20, 0) , Quaternion.identity) as RankPlayer;
			// Only QQ and WX players get an avatar fetch, each with its own size argument. For
			// other login types, SetHeadIm keeps waiting until headImage is set by some other
			// means.
			switch (p.logintype) {
			case Player.LoginType.QQ:
				p.GetHeadImage ("40");
				break;
			case Player.LoginType.WX:
				p.GetHeadImage ("64");
				break;
			}
			StartCoroutine (SetHeadIm (p ,_rp));
			// The row goes under whichever content root is active at this moment, and its rank and
			// score fields are chosen to match that root.
			if (_rp != null) {
				if (ClassicContent.gameObject.activeSelf) {
					_rp.transform.parent = ClassicContent;
					_rp.Set (p.scorerank, (int)p.gender, p.nickname, p.score);
				} else {
					_rp.transform.parent = BattleContent;
					_rp.Set (p.PKrank, (int)p.gender, p.nickname, p.PKscore);
				}
			}
			yield return 1;
		}
	}
	IEnumerator AddBPlayer (DataArgs da){
		foreach (Player p in da.Ranks) {
			if (!BattleContent.gameObject.activeSelf) {
				break;
			}
			RankPlayer _rp = Instantiate (rp , new Vector3 (0, -20, 0) , Quaternion.identity) as RankPlayer;
			switch (p.logintype) {
			case Player.LoginType.QQ:
				p.GetHeadImage ("40");
				break;
			case Player.LoginType.WX:
				p.GetHeadImage ("64");
				break;
			}
			StartCoroutine (SetHeadIm (p ,_rp));
			if (_rp != null) {
				// Same root check as in AddCPlayer. On the Battle root, bo_WinRank decides whether
				// the row shows the win rank and count or the PK rank and score.
				if (ClassicContent.gameObject.activeSelf) {
					_rp.transform.parent = ClassicContent;
					_rp.Set (p.scorerank, (int)p.gender, p.nickname, p.score);
				} else {
					_rp.transform.parent = BattleContent;
					_rp.Set (bo_WinRank ? p.wincountrank : p.PKrank, (int)p.gender, p.nickname, bo_WinRank ? p.wincount : p.PKscore);
				}
			}
			yield return 1;
		}
	}

	/// <summary>
	/// Polls once per frame until the avatar arrives. The row may have been destroyed by then,
	/// which is why rp is null-checked before use.
	/// </summary>
	IEnumerator SetHeadIm(Player p,RankPlayer rp){
		while (p.headImage == null) {
			yield return 1;
		}
		if (rp != null) {
			rp.SetHeadIm(p.headImage);
		}
	}

	void OnDisable () {
		StopCoroutine ("AddCPlayer");
		StopCoroutine ("AddBPlayer");
		StopCoroutine ("SetHeadIm");
	}
	void BtnDown (){
		MusicCtrl.Instance.Play (Music_Type.Btn_Down, false);
	}
	/// <summary>
	/// Clears events and then closes whichever scene is current.
	/// </summary>
	void Close () {
		GameEventManager.TriggerClearAll ();
		GameManager.Instance.CloseScene (GameManager.CurrentScene);
	}
}
