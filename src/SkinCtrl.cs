/*
 * Drives the skin selection screen. Picking an icon sets ChooseID, and its setter slides in that
 * skin's title, moves the selection marks, swaps the background and relabels the action button as
 * select, trial or buy. Skin id n is stored as bit 2^n, both in the owned-skin list and in the
 * trial id, and every server request sends that power of two. The action button leads to
 * SelectSkin, a trial start or BuySkin, and each success path reassigns ChooseID from
 * GameManager.SkinID so the UI redraws from the server's answer. A one-second repeating invoke
 * counts a running trial down and returns the player to skin 0 when it ends.
 */
using System;
using UnityEngine;

public class SkinCtrl : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so it refers to the last SkinCtrl that woke.
	/// </summary>
	public static SkinCtrl Instance;

	public GameObject Title;
	/// <summary>
	/// Indexed by skin id, like SkinBG and SkinPrice, so it needs an entry for every id from 0 to 4
	/// that CheckSkinBtn can receive; the choose and use marks are reparented onto these icons.
	/// </summary>
	public GameObject[] SkinIcon;
	public Sprite[] SkinBG;
	public SpriteRenderer ShowBG;

	/// <summary> 点击、选中的皮肤 </summary>
	private int chooseid;
	private Vector3 TouchPos;
	/// <summary>
	/// Enum order is both the skin id and its bit position; All is not a skin, sits past the end of
	/// SkinPrice and has no case in ChangeTitle.
	/// </summary>
	public enum SkinType { 黑色经典, 吃货专属, 白雪公主, 口袋妖怪, 璀璨星空, All };//关于皮肤名称和数量的定义
	/// <summary>
	/// Indexed by skin id; the value is shown on the buy button and also sent to the server as the
	/// purchase price.
	/// </summary>
	public static int[] SkinPrice = new int[] { 0, 600, 800, 800, 800 };			//皮肤价格
	/// <summary>
	/// The setter is the single redraw point: the title animation replays only when the id changes,
	/// but the buttons and marks refresh on every assignment, including re-assigning the same id
	/// after a server update.
	/// </summary>
	private int ChooseID
	{
		get { return chooseid; }
		set
		{
			if(chooseid != value) ChangeTitle(value);
			chooseid = value;
			CheckSkinBtn(value);		// 显示购买按钮 或者 选择按钮
		}
	}

	// 取得一些物件
	public TextMesh title1;
	public TextMesh title2;
	public tk2dUIMask uimask;
	/// <summary>
	/// True while the ReduceTrialTime invoke is scheduled; Btn_Skin checks it so a second countdown
	/// is not started on top of a running one.
	/// </summary>
	private bool bo_reduce;
	public TextMesh NeedGold;
	public TextMesh TrialTime;
	public TextMesh Btn_title;
	public Transform choose;
	public Transform use;

	void Awake()
	{
		Instance = this;
	}

	// 进入皮肤界面的时候更新背景
	void OnEnable()
	{
		// Start on the skin in use, then refresh the trial state from the server.
		ChooseID = GameManager.SkinID;
		//检查试用时间
		HTTPServer.GetSkinTrial(da =>
		{
			if (da.Data["status"].ToString() == "0")
			{
				GameManager.SkinTrialID = int.Parse(da.skintrial);
				GameManager.TrialTime = int.Parse(da.trialtime);

				// 6 * 3600 = 21600 seconds is a full, unstarted trial, so the countdown runs only
				// for a trial skin whose time has already started dropping.
				if (GameManager.SkinTrialID > 0 && GameManager.TrialTime < 6 * 3600)
				{
					bo_reduce = true;
					InvokeRepeating("ReduceTrialTime", 0, 1);
				}
			}
		});
	}

	// 离开皮肤界面停止计时
	void OnDisable()
	{
		bo_reduce = false;
		// The true argument also stops tweens on child objects, so no animation keeps running
		// while the screen is hidden.
		iTween.Stop(gameObject, true);
		CancelInvoke("ReduceTrialTime");
	}

	// 取得触摸点
	void Update()
	{
		if(Input.GetMouseButtonDown(0)) TouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);	//Input.mousePosition这个是是当前的触摸点其实是鼠标位置
	}

	/// <summary>
	/// 切换名称，并且变更缓动动画
	/// </summary>
	/// <param name="id"></param>
	private void ChangeTitle(int id)
	{
		// Stopping the tween and snapping the title to x = 5 first makes every change replay the
		// slide from the same start, even mid-animation.
		iTween.Stop(Title);
		DateSetting.SetPositionX(Title.transform, 5f);

		// An id with no case, such as All, keeps the previous texts but still rebuilds the mask
		// and replays the slide.
		switch((SkinType)id)
		{
			case SkinType.黑色经典:
				title1.text = "黑\n色\n经\n典";
				title2.text = "h e i s e j i n g d i a n";
				uimask.size = new Vector2(0.02f, 0.26f);
				break;
			case SkinType.吃货专属:
				title1.text = "吃\n货\n专\n属";
				title2.text = "c h i h u o z h u a n s h u";
				uimask.size = new Vector2(0.02f, 0.3f);
				break;
			case SkinType.白雪公主:
				title1.text = "森\n林\n物\n语";
				title2.text = "s e n l i n w u y u";
				uimask.size = new Vector2(0.02f, 0.22f);
				break;
			case SkinType.口袋妖怪:
				title1.text = "月\n光\n夜\n曲";
				title2.text = "y u e g u a n g y e q u";
				uimask.size = new Vector2(0.02f, 0.27f);
				break;
			case SkinType.璀璨星空:
				title1.text = "璀\n璨\n星\n空";
				title2.text = "c u i c a n x i n g k o n g";
				uimask.size = new Vector2(0.02f, 0.285f);
				break;
		}
		uimask.Build();
		// Slides the title to x = 1.87 at speed 8 after a 0.05 s delay.
		iTween.MoveTo(Title, iTween.Hash("x", 1.87f, "speed", 8, "delay", 0.05f));
	}

	/// <summary> 点击、选中皮肤 </summary>
	private void Btn_ShowSkin(tk2dUIItem ui)
	{
		//选中后显示相应的背景
		ChooseID = int.Parse(ui.name);
	}

	// 试用时间倒计时
	private void ReduceTrialTime()
	{
		// Called once a second. Example: 3725 seconds left splits into 1 hour, 2 minutes and 5
		// seconds and displays as 01:02:05.
		GameManager.TrialTime--;

		int hour = GameManager.TrialTime / 3600;
		int minute = (GameManager.TrialTime - hour * 3600) / 60;
		int second = GameManager.TrialTime - hour * 3600 - minute * 60;
		TrialTime.text = hour.ToString("00") + ":" + minute.ToString("00") + ":" + second.ToString("00");
		// 试用时间到了
		if (GameManager.TrialTime == 0)
		{
			// At 0 the ticking stops and the server is sent "0"; local trial state is cleared and
			// skin 0 selected only if the server reports success.
			CancelInvoke("ReduceTrialTime");
			HTTPServer.SetSkinTrial("0", da =>
			{
				if (da.Data["status"].ToString() == "0")
				{
					bo_reduce = false;
					GameManager.SkinTrialID = 0;
					GameManager.TrialTime = 0;

					// Moves the picker back to skin 0 before asking the server to make it the
					// active skin.
					ChooseID = 0;
					SelectSkin(SkinType.黑色经典, success =>
					{
						if (!success) GameManager.Instance.Tips.SetText((int)TipName.网络状态不佳请稍后再试);
					});
				}
			});
		}
	}

	// 买皮肤
	private void Btn_Skin()
	{
		// Pressing the button on the skin already in use does nothing.
		if(GameManager.SkinID != ChooseID)
		{
			if(HaveSkin((SkinType)ChooseID))
			{
				SelectSkin((SkinType)ChooseID, success =>
				{
					if (!success) GameManager.Instance.Tips.SetText((int)TipName.网络状态不佳请稍后再试);
				});
			}
			else
			{
				// 试用
				if ((int)Mathf.Log(GameManager.SkinTrialID, 2) == ChooseID)
				{
					// A full 21600-second timer means the trial has not started: the server is
					// asked to start it with an empty argument and returns the trial id and time
					// before the skin is selected. A partly used trial is selected directly.
					if (GameManager.TrialTime == 6 * 3600)
					{
						HTTPServer.SetSkinTrial(string.Empty, da =>
						{
							if (da.Data["status"].ToString() == "0")
							{
								GameManager.SkinTrialID = int.Parse(da.skintrial);
								GameManager.TrialTime = int.Parse(da.trialtime);
								// Prevents a second repeating invoke if a countdown is already
								// running.
								if (!bo_reduce)
								{
									bo_reduce = true;
									InvokeRepeating("ReduceTrialTime", 0, 1);
								}

								SelectSkin((SkinType)ChooseID, success =>
								{
									if (!success) GameManager.Instance.Tips.SetText((int)TipName.网络状态不佳请稍后再试);
								});
							}
						});
					}
					else
					{
						SelectSkin((SkinType)ChooseID, success =>
						{
							if (!success) GameManager.Instance.Tips.SetText((int)TipName.网络状态不佳请稍后再试);
						});
					}
				}
				else
				{
					// Neither owned nor on trial, so it is bought. Success only sends per-skin
					// analytics; failure opens the gift details scene while DailyGiftNum is below
					// 8, otherwise the shop.
					BuySkin((SkinType)ChooseID, success =>
					{
						if (success)
						{
							switch ((SkinType)ChooseID)
							{
								case SkinType.吃货专属:
									LORVOTEC.TJEvents("PFGM_MS");
									BI.economy(GameManager.LocalAccountID, "600", "1", "expenditure", "购买皮肤", "", "美食");
									break;
								case SkinType.白雪公主:
									LORVOTEC.TJEvents("PFGM_BXGZ");
									BI.economy(GameManager.LocalAccountID, "800", "1", "expenditure", "购买皮肤", "", "白雪公主");
									break;
								case SkinType.口袋妖怪:
									LORVOTEC.TJEvents("PFGM_KDYG");
									BI.economy(GameManager.LocalAccountID, "800", "1", "expenditure", "购买皮肤", "", "口袋妖怪");
									break;
								case SkinType.璀璨星空:
									LORVOTEC.TJEvents("PFGM_CCXK");
									BI.economy(GameManager.LocalAccountID, "800", "1", "expenditure", "购买皮肤", "", "璀璨星空");
									break;
							}
						}
						else
						{
							if (GameManager.DailyGiftNum < 8) GameManager.Instance.OpenScene(GameManager.SceneName.GiftDetail);
							else GameManager.Instance.OpenScene(GameManager.SceneName.Shop);
						}
					});
				}
			}
		}
	}

	/// <summary>
	/// 购买皮肤
	/// </summary>
	private void BuySkin(SkinType st, System.Action<bool> cb)
	{
		// Offline, only a tip is shown and cb is never called.
		if (!GameManager.isConnect) GameManager.Instance.Tips.SetText((int)TipName.无互联网连接);
		else
		{
			// The skin is sent as its bit: id 3 gives Mathf.Pow(2, 3) = 8, sent as "8", together
			// with its price from SkinPrice.
			HTTPServer.RequestBuySkin(Mathf.Pow(2, (int)st) + string.Empty, SkinPrice[(int)st] + string.Empty, da =>
			{
				if (da.Data["status"].ToString() == "0")
				{
					// Adopts the server's gold, selected skin and owned-skin bits, then reassigns
					// ChooseID so the buttons redraw against the new ownership.
					GameManager.CoinNum = da.dataPlayer.gold;
					GameManager.MySelectSkin = da.dataPlayer.selectskin;
					GameManager.MySkinList = da.dataPlayer.skinlist;

					ChooseID = GameManager.SkinID;

					cb(true);
				}
				else
				{
					if (GameManager.DailyGiftNum < 8) GameManager.Instance.OpenScene(GameManager.SceneName.GiftDetail);
					else GameManager.Instance.OpenScene(GameManager.SceneName.Shop);
					cb(false);
				}
			});
		}
	}

	/// <summary>
	/// 选择皮肤
	/// </summary>
	/// <param name="st"></param>
	private void SelectSkin(SkinType st, System.Action<bool> cb)
	{
		// Offline, only a tip is shown and cb is never called.
		if (!GameManager.isConnect) { GameManager.Instance.Tips.SetText((int)TipName.无互联网连接); return; }
		HTTPServer.RequestSelectSkin(Mathf.Pow(2, (int)st) + string.Empty, da =>
		{
			if (da.Data["status"].ToString() == "0")
			{
				// Only the selected skin is refreshed, because selecting a skin does not change
				// which skins are owned.
				GameManager.MySelectSkin = da.dataPlayer.selectskin;

				ChooseID = GameManager.SkinID;
				cb(true);
			}
			else cb(false);
		});
	}

	/// <summary>
	/// 判断是否拥有某个皮肤
	/// </summary>
	/// <param name="st"></param>
	/// <returns></returns>
	public static bool HaveSkin(SkinType st)
	{
		// Tests bit 2^st of MySkinList: with MySkinList = 5 (binary 101), ids 0 and 2 are owned
		// and id 1 (mask 2) is not.
		return (GameManager.MySkinList & (int)Mathf.Pow(2, (int)st)) > 0;
	}

	/// <summary>
	/// 在选中皮肤后，改变购买按钮
	/// </summary>
	/// <param name="id"></param>
	private void CheckSkinBtn(int id)
	{
		// The choose mark always follows the picked icon; the use mark below moves only when the
		// picked id is the skin in use, so otherwise it stays where it was.
		choose.parent = SkinIcon[id].transform;
		choose.localPosition = Vector3.zero;
		DateSetting.SetLocalPositionZ(choose, -0.1f);
		choose.localScale = Vector3.one;
		// 如果选中的是当前皮肤，要显示“使用皮肤中”
		if (id == GameManager.SkinID)
		{
			use.parent = SkinIcon[id].transform;
			use.localPosition = Vector3.zero;
			DateSetting.SetLocalPositionZ(use, -0.1f);
			use.localScale = Vector3.one;
		}

		ShowBG.sprite = SkinBG[id];
		TrialTime.gameObject.SetActive(false);
		NeedGold.gameObject.SetActive(false);
		
		if (HaveSkin((SkinType)id))
		{
			if (GameManager.SkinID == id) Btn_title.text = "已选择";
			else Btn_title.text = "选择";
		}
		else
		{
			// The trial id is a bit value, so its base-2 log gives the skin id: SkinTrialID = 4
			// gives 2.
			if ((int)Mathf.Log(GameManager.SkinTrialID, 2) == id)
			{
				if (GameManager.SkinID == id) Btn_title.text = "试用中";
				else Btn_title.text = "免费试用";
				
				TrialTime.gameObject.SetActive(true);
			}
			else
			{
				NeedGold.text = SkinPrice[id] + string.Empty;
				NeedGold.gameObject.SetActive(true);

				Btn_title.text = "购买";
			}
		}

		// Lets every enabled SkinSign redraw its badge after the change.
		GameEventManager.TriggerCheckSkinSign();
	}

	private void BtnDown()
	{
		MusicCtrl.Instance.Play(Music_Type.Btn_Down, false);
	}

	private void Close()
	{
		GameManager.Instance.ChangeTo(GameManager.SceneName.Title);
	}

	private void OpenShareUrl()
	{
		LORVOTEC.TJEvents("PFJM_ZJB");
		GameManager.Instance.OpenScene(GameManager.SceneName.ShareUrl);
	}
}
