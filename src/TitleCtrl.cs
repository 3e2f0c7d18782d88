/*
 * Runs the title menu. On each enable it resumes pending battle matching or opens the battle
 * reward popup, refreshes the free-trial badge, calls CheckLeapPay and CheckPunish, and for guest
 * players uploads a local classic score or star count that beats the server's. The remaining
 * methods are button handlers that mostly log an analytics event and open or switch scenes.
 * BattleClick confirms the connection twice before opening matching, and ShowVideo grants 30 gold
 * after a video ends.
 */
using UnityEngine;

public class TitleCtrl : MonoBehaviour {
	public TeachCtrl Teach;
	public GameObject MatchScene;
	/// <summary> 真实好评的入口 </summary>
	public GameObject Btn_GoPraise;
	/// <summary> 每日领取崩溃补偿 </summary>
	public GameObject DailyGift_Go;
	public GameObject ShowTrial;

	/// <summary> 正在限时对战，排队中。用于客户端出现了问题而重启游戏之后仍然需要重新连接服务器 </summary>
	public static bool bo_Matching = false;

	void Start()
	{
		if (GameManager.isNew)
		{
			Teach.gameObject.SetActive(true);
		}
		Btn_GoPraise.SetActive(false);
	}

	void OnEnable()
	{
		GameEventManager.NewPlayer += NewPlayer;
		// A pending match takes priority over the reward popup.
		if (bo_Matching)
		{
			BattleClick();
		}
		else if (!GameManager.isNew && GameManager.BattleWin > 0 && GameManager.isConnect)
		{
			// The reward popup opens 0.5 s later, and only for non-new, connected players with at
			// least one battle win.
			StartCoroutine(MyFunction.DelayDo(() => { GameManager.Instance.OpenScene(GameManager.SceneName.VersionInfo); }, 0.5f));
		}
		// The trial badge is checked on every enable as well as whenever the NewPlayer event
		// fires.
		NewPlayer();

		// 在提示出来之后打开弹框
		GameManager.Instance.CheckLeapPay();
		GameManager.Instance.CheckPunish();

		//  如果成绩有变不检查惩罚，并且重新上传成绩
		if(LORVOTEC.IsGuest() && GameManager.isConnect)
		{
			// Uploads only when either local value is higher than the last known server value.
			if (GameManager.ClassicRecord > GameManager.RemoteClassicRecord || GameManager.ClassisStarNum > GameManager.RemoteStarNum)
				HTTPServer.RequestRefreshScore(GameManager.ClassicRecord.ToString(), GameManager.ClassisStarNum.ToString(), null, da =>
				{
					if (da.Data["status"].ToString() == "0")
					{
						// A server record of 0 before this upload marks the first score ever
						// uploaded.
						if (GameManager.RemoteClassicRecord == 0)
						{
							//第一次记录-可以弹出好评框
							LORVOTEC.GoPrise();
						}

						PlayerPrefs.DeleteKey("ClassicPunish");
						PlayerPrefs.DeleteKey("ClassicStarPunish");
						GameManager.ClassicRecord = da.dataPlayer.score;
						GameManager.ClassisStarNum = da.dataPlayer.popstar;
						GameManager.ClassicRank = da.dataPlayer.scorerank;
						// Making the remote values equal to the local ones stops the next enable
						// from uploading again.
						GameManager.RemoteClassicRecord = GameManager.ClassicRecord;
						GameManager.RemoteStarNum = GameManager.ClassisStarNum;
					}
				});
		}
	}

	void OnDisable()
	{
		GameEventManager.NewPlayer -= NewPlayer;
		// Cleared so a later enable does not restart matching.
		bo_Matching = false;
	}

	private void NewPlayer()
	{
		CheckTrialSkin();
	}

	private void CheckTrialSkin()
	{
		// Hidden first, so it stays hidden if the request fails.
		ShowTrial.SetActive(false);
		HTTPServer.GetSkinTrial(da =>
		{
			if (da.Data["status"].ToString() == "0")
			{
				GameManager.SkinTrialID = int.Parse(da.skintrial);
				GameManager.TrialTime = int.Parse(da.trialtime);

				// Shown only while skin 吃货专属 is not owned, a trial id exists and the timer is
				// still a full 21600 seconds, meaning the trial has not started.
				if (!SkinCtrl.HaveSkin(SkinCtrl.SkinType.吃货专属) && GameManager.SkinTrialID > 0 && GameManager.TrialTime == 6 * 3600)
				{
					ShowTrial.SetActive(true);
				}
			}
		});
	}

	private void BtnDown()
	{
		MusicCtrl.Instance.Play(Music_Type.Btn_Down, false);
	}

	/// <summary>
	/// 点击限时对战
	/// </summary>
	private void BattleClick()
	{
		// A cheap flag check comes first, then a live connectivity check runs before the match
		// scene opens.
		if (!GameManager.isConnect)
		{
			GameManager.Instance.Tips.SetText((int)TipName.无互联网连接);
			return;
		}

		StartCoroutine(GameManager.Instance.checkInternet(connect =>
		{
			if (connect)
			{
				MatchScene.SetActive(true);
			}
			else GameManager.Instance.Tips.SetText((int)TipName.无互联网连接);
		}));
	}

	/// <summary>
	/// 点击经典模式
	/// </summary>
	private void ClassicClick()
	{
		// Closes the tutorial first if it is still open.
		if (Teach.gameObject.activeSelf)
		{
			Teach.Close();
		}
		GameManager.Instance.ChangeTo(GameManager.SceneName.Classic);
	}

	/// <summary>
	/// 打开排行榜界面
	/// </summary>
	private void OpenRank()
	{
		LORVOTEC.TJEvents("ZJM_PHB");
		GameManager.Instance.OpenScene(GameManager.SceneName.Rank);
	}

	private void OpenSkin()
	{
		LORVOTEC.TJEvents("ZJM_PF");
		GameManager.Instance.ChangeTo(GameManager.SceneName.Skin);
	}

	private void OpenData()
	{
		LORVOTEC.TJEvents("ZJM_DLJM");
		GameManager.Instance.OpenScene(GameManager.SceneName.DataScene);
	}

	private void OpenShareUrl()
	{
		LORVOTEC.TJEvents("ZJM_ZJB");
		GameManager.Instance.OpenScene(GameManager.SceneName.ShareUrl);
	}

	private void OpenShop()
	{
		GameManager.Instance.OpenScene(GameManager.SceneName.Shop);
	}

	private void GoPrise()
	{
		LORVOTEC.TJEvents("ZJM_PJ");
		LORVOTEC.GoPrise();
	}

	private void ShowVideo()
	{
		LORVOTEC.TJEvents("ZJM_SPDJ");
		GameManager.PlayVideo(() =>
		{
			// Runs only after the video callback. The request passes -30, and on success the
			// server's gold total is adopted and a 30-gold reward tip is shown.
			HTTPServer.RequestUseGold(-30, da =>
			{
				if (da.Data["status"].ToString() == "0")
				{
                    BI.count_adtracking(GameManager.LocalAccountID, string.Empty, "视频");
                    BI.economy(GameManager.LocalAccountID, "30", string.Empty, "earning", "观看视频", "视频奖励", "金币");

					LORVOTEC.TJEvents("ZJM_SPKW");
				    GameManager.CoinNum = da.dataPlayer.gold;
					GameManager.Instance.Tips.SetText((int)TipName.获得金币奖励, 30);
				}
			});
		});
	}

}
