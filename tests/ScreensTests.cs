// Rankings, skins, the invite page, the profile.
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests rankings, skins, the invite page and the profile by reading both the shown text and the
/// server account of the logged-in player through Me. Accounts persist on the shared server across
/// tests, so rankings are checked against Me's rank fields, and row counts against Math.Min(100,
/// Accounts.Count). Accounts are edited under the server's lock. The test that adds 9999 filler
/// accounts removes them in finally, so later tests keep their usual counts.
/// </summary>
public class ScreensTests : GameTest
{
	/// <summary>
	/// Looks up the server account for the current LocalAccountID, so it follows whichever login is
	/// active.
	/// </summary>
	static GameServer.Account Me => Server.Accounts[GameManager.LocalAccountID];
	static Transform Find(string path) => GameObject.Find("UICamera").transform.Find(path);
	static string Text(Transform t, string path) => t.Find(path).GetComponent<TextMesh>().text;
	const string Profile = "PlayerData/Board2/", InvitePage = "ShareUrl/board/";
	/// <summary>
	/// The Sign sprite of skin icon i. The tests expect spriteId 24 for a bought and selected skin
	/// and 25 for one in trial.
	/// </summary>
	static tk2dSprite Sign(int i) => Find("Skin/Icons/" + i + "/Sign").GetComponent<tk2dSprite>();

	static void Guest()
	{
		Tap("Login/Style1/Btn_Guest");
		Until("GuestTip/Btn_Enter");
		Tap("Login/GuestTip/Btn_Enter");
		Until(() => GameManager.CurrentScene == GameManager.SceneName.Title);
	}

	static void QQ()
	{
		Android.QQOpenId = "QQ_" + Guid.NewGuid().ToString("N");
		Tap("Login/Style1/Btn_QQ");
		// Waits for both Title and the new openid as UserID.
		Until(() => GameManager.CurrentScene == GameManager.SceneName.Title && GameManager.UserID == Android.QQOpenId);
	}

	// all rows placed: the own one, at its rank, as "rank name score"
	static string OwnRow(string list)
	{
		// Waits until the list has one row per account, capped at 100, then takes the single row
		// named as Me. Its y must be StartHeight + (rank - 1) * ClearanceHeight; at rank 3 that is
		// StartHeight + 2 * ClearanceHeight.
		var c = Find("Rank/Scroll/Content/" + list);
		Until(() => c.childCount == Math.Min(100, Server.Accounts.Count));
		var r = c.Cast<Transform>().Single(x => Text(x, "Name") == Me.nickname);
		Assert.Equal(RankCtrl.StartHeight + (int.Parse(Text(r, "Rank")) - 1) * RankCtrl.ClearanceHeight, r.localPosition.y, 4);
		return Text(r, "Rank") + " " + Text(r, "Name") + " " + Text(r, "Score");
	}

	[Fact]
	public void RankingsPlaceEveryPlayerByRankAndShowTheOwnRank()
	{
		Guest();
		// in the top 100 of each list however many accounts earlier tests left (MyScore shows the login's figures)
		lock (Server)
		{
			// A unique nickname lets OwnRow find the row, and the top figures keep it in the top
			// 100 of each list.
			Me.nickname = Guid.NewGuid().ToString("N"); Me.score = Me.PKscore = 99999; Me.wincount = 99998;
			// rows enough that a list is still being filled a frame after its answer
			for (int i = 0; i < 5; i++) Server.Accounts[Me.nickname + i] = new GameServer.Account { userid = Me.nickname + i };
		}
		Tap("Title/Btn_Rank");
		string row = OwnRow("Classic");
		Assert.Equal(Me.scorerank + " " + Me.nickname + " 99999", row);
		Assert.Contains("MyRank: " + Me.scorerank, Shown);
		Tap("Rank/Btn_ShowBattle");
		row = OwnRow("Battle");
		Assert.Equal(Me.PKrank + " " + Me.nickname + " 99999", row);
		// MyScore reads 1000 for the battle list and 0 for the wins list, though 99999 and 99998
		// were set.
		Assert.Contains("MyScore: 1000", Shown);
		Tap("Rank/Btn_ShowWins");
		row = OwnRow("Battle");
		Assert.Equal(Me.wincountrank + " " + Me.nickname + " 99998", row);
		Assert.Contains("MyRank: " + Me.wincountrank + "\n  MyScore: 0", Shown);
		// the wins asked for while the PK rows still come in: the PK rows stop
		Tap("Rank/Btn_ShowClassic");
		Tap("Rank/Btn_ShowBattle");
		// Waiting for exactly one Battle row makes the wins tap land while the PK rows are still
		// being added. A second later the list holds exactly the capped count, with no PK rows
		// left over.
		Until(() => Find("Rank/Scroll/Content/Battle").childCount == 1);
		Tap("Rank/Btn_ShowWins");
		Assert.Equal(Me.wincountrank + " " + Me.nickname + " 99998", OwnRow("Battle"));
		Engine.Run(1);
		Assert.Equal(Math.Min(100, Server.Accounts.Count), Find("Rank/Scroll/Content/Battle").childCount);
		// three tabs in one frame, before any answer: only the last one's answer shows, its rows once
		foreach (var b in new[] { "Btn_ShowClassic", "Btn_ShowBattle", "Btn_ShowClassic" }) Find("Rank/" + b).GetComponent<tk2dUIItem>().SimulateTap();
		// SimulateTap taps all three tabs in one frame. If MyScore 1000 never shows within 1 s,
		// the Battle answer was dropped.
		Assert.False(Engine.RunUntil(() => Shown.Contains("MyScore: 1000"), 1));
		Assert.Equal(Me.scorerank + " " + Me.nickname + " 99999", OwnRow("Classic"));
		Engine.Run(4);
		Assert.Equal(Math.Min(100, Server.Accounts.Count), Find("Rank/Scroll/Content/Classic").childCount);
		Tap("Rank/Btn_Close");
		Assert.DoesNotContain("[Rank]", Shown);
		NoErrors();
	}

	[Fact]
	public void OwnRankReads9999PlusAboveTenThousandAndNotLoggedInWithoutAnAccount()
	{
		Guest();
		var fill = Enumerable.Range(0, 9999).Select(i => "fill" + i).ToArray();
		// Me at int.MaxValue - 1 ranks below the 9998 fillers at int.MaxValue and above fill0 at
		// 0, so it ranks 9999. Raising fill0 to the top makes it 10000, which is shown as 9999+.
		lock (Server) { Me.score = int.MaxValue - 1; foreach (var id in fill) Server.Accounts[id] = new GameServer.Account { userid = id, score = id == "fill0" ? 0 : int.MaxValue }; }
		try
		{
			Tap("Title/Btn_Rank");
			Until("MyRank: 9999\n");
			lock (Server) Server.Accounts["fill0"].score = int.MaxValue;
			// Switching to Battle and back asks for the classic ranking again, so the new rank is
			// read.
			Tap("Rank/Btn_ShowBattle");
			Tap("Rank/Btn_ShowClassic");
			Until("MyRank: 9999+");
		}
		finally { lock (Server) { foreach (var id in fill) Server.Accounts.Remove(id); Me.score = 0; } }

		// The guest entered offline, under the local guest id, and the URL is pointed back at the
		// server before Rank opens. MyRank then shows the not-logged-in text.
		Boot(online: false);
		Tap("Login/Style1/Btn_Guest");
		HTTPServer.ServerUrl = Server.Url;
		Tap("Title/Btn_Rank");
		Until("MyRank: 未登录");
		NoErrors();
	}

	[Fact]
	public void ABoughtSkinIsSelectedAndDressesTheClassicBoard()
	{
		Guest();
		// 800 is skin 2's price, so buying leaves 0. skinlist and selectskin hold skins as bits 1
		// << id: skin 2 bought gives 1 | 4 = 5, selecting it gives 4, and skin 0 gives 1.
		lock (Server) Me.gold = 800;
		Tap("Title/Btn_Skin");
		Tap("Skin/Icons/2");
		Assert.Contains("Btn_Skin/NeedGold: 800", Shown);
		Tap("Skin/Btn_Skin");
		Until("Btn_Skin/Text: 已选择");
		Assert.Contains("Coin: 0", Shown);
		Assert.Equal((0, 5, 4, 24), (Me.gold, Me.skinlist, Me.selectskin, Sign(2).spriteId));
		Tap("Skin/Icons/0");
		Tap("Skin/Btn_Skin");
		Until(() => GameManager.SkinID == 0 && Me.selectskin == 1);
		Tap("Skin/Icons/2");
		Tap("Skin/Btn_Skin");
		Until(() => GameManager.SkinID == 2 && Me.selectskin == 4);
		Tap("Skin/Btn_Close");
		Tap("Title/Btn_Classic");
		// The classic board then uses skin 2: BG2 is loaded and BG0 is not, and the hexes take
		// their sprites from Skins[2].
		Until(() => Shown.Contains("piece: ") && !Shown.Contains("piece: none"));
		Assert.NotNull(GameObject.Find("BG2(Clone)"));
		Assert.Null(GameObject.Find("BG0(Clone)"));
		Assert.Same(GameManager.Instance.Skins[2], UIEvents.UICtrl.mHex[0].GetComponent<tk2dSprite>().Collection);
		NoErrors();
	}

	[Fact]
	public void ASkinWithoutTheGoldOpensTheGiftThenTheShopAndOfflineOnlyTips()
	{
		Guest();
		Until("DailyGift/LeftTime: 免费金币");
		lock (Server) { Me.giftday = DateTime.Now.ToString("yyyy-MM-dd"); Me.giftnum = 8; }
		Tap("Title/Btn_Skin");
		Tap("Skin/Icons/3");
		// With too little gold, the first tap opens the gift detail and, once it is closed, the
		// next tap opens the shop. Gold, skinlist and selectskin stay at their starting 100, 1 and
		// 1.
		Tap("Skin/Btn_Skin");
		Until("[GiftDetail]");
		Until(() => GameManager.DailyGiftNum == 8);
		Tap("GiftDetail/Canvas/Tips/Btn_Close");
		Tap("Skin/Btn_Skin");
		Until("[Shop]");
		Assert.Equal((100, 1, 1), (Me.gold, Me.skinlist, Me.selectskin));
		Engine.Run(1);
		Tap("Shop/board/Btn_Close");
		// Offline, the same button only gives the network tip, and the scene list holds Skin
		// alone, so no other screen opened.
		HTTPServer.ServerUrl = OfflineUrl;
		Until(() => !GameManager.isConnect, 6);
		Engine.Run(3);
		Tap("Skin/Btn_Skin");
		Until("tip: 亲！请检查您的网络");
		Assert.Equal(new[] { GameManager.SceneName.Skin }, GameManager.SceneList);
		NoErrors();
	}

	[Fact]
	public void TheTrialCountsDownSixHoursThenTheFirstSkinIsBack()
	{
		Guest();
		Until("ShowTrial: 免费试用");
		Tap("Title/Btn_Skin");
		Tap("Skin/Icons/1");
		// A trial sets selectskin to 2, the bit of skin 1, and counts down from six hours. A
		// minute of engine time moves the display from 05:59:5x to 05:58:5x.
		Assert.Contains("Btn_Skin/Text: 免费试用", Shown);
		Tap("Skin/Btn_Skin");
		Until(() => GameManager.SkinID == 1);
		Assert.Contains("Btn_Skin/Text: 试用中\n  Btn_Skin/TrialTime: 05:59:5", Shown);
		Assert.Equal((2, 25), (Me.selectskin, Sign(1).spriteId));
		Engine.Run(60);
		Assert.Contains("Btn_Skin/TrialTime: 05:58:5", Shown);
		Tap("Skin/Btn_Close");
		Engine.Run(1);
		Assert.DoesNotContain("ShowTrial", Shown);
		// 6 h less 10 s later on the server's clock
		lock (Server) Me.trialstart -= GameServer.Server.TrialSeconds - 10;
		Tap("Title/Btn_Skin");
		// With 10 s left, the countdown reaches zero within 12 s and the game returns to skin 0.
		// The server then shows trialstart -1 and selectskin 1.
		Until("Btn_Skin/TrialTime: 00:00:0");
		Until(() => GameManager.SkinID == 0, 12);
		Assert.Equal((1, -1L), (Me.selectskin, Me.trialstart));
		Assert.Contains("Btn_Skin/Text: 已选择", Shown);
		Assert.False(Sign(1).renderer.enabled);
		NoErrors();
	}

	[Fact]
	public void ATrialRunOutAwayFromTheSkinScreenEndsWhenItOpens()
	{
		Guest();
		Until("ShowTrial: 免费试用");
		Tap("Title/Btn_Skin");
		Tap("Skin/Icons/1");
		Tap("Skin/Btn_Skin");
		Until(() => GameManager.SkinID == 1);
		Tap("Skin/Btn_Close");
		// Moving the server clock past the trial ends it without any countdown on screen. Opening
		// Skin is enough to bring back skin 0 within 2 s.
		Server.Shift += GameServer.Server.TrialSeconds + 100;
		Tap("Title/Btn_Skin");
		Until(() => GameManager.SkinID == 0 && Me.trialstart == -1, 2);
		Assert.DoesNotContain("试用中", Shown);
		Assert.Contains("Btn_Skin/Text: 已选择", Shown);
		NoErrors();
	}

	[Fact]
	public void TheInvitePageShowsTheLinkCopiesSharesAndGivesTheInviterReward()
	{
		Guest();
		string inviter = GameManager.LocalAccountID;
		// Boot without a data path starts again from fresh process state. The second guest then
		// enters the first one's id as its inviter.
		Boot();
		Guest();
		Tap("Title/Btn_ShareUrl");
		Until("Page1/ShareGold: 0");
		Assert.Contains("Page1/MyID: " + GameManager.LocalAccountID, Shown);
		string url = ConfigXml.DataManager.GetShareUrl();
		// The page shows only the first 37 characters of the link, followed by a line break.
		Assert.Contains("Page1/Url: " + url.Substring(0, 37) + "\n", Shown);
		Tap(InvitePage + "Page1/Btn_Copy");
		Assert.Equal(url, Android.Clipboard);
		Assert.Contains("tip: 已复制", Shown);
		Tap(InvitePage + "Page1/Btn_Share");
		Assert.Contains(Android.Log, l => l.StartsWith("setShareContent") && l.EndsWith(url + ")"));
		Assert.Contains("share()", Android.Log);

		Tap(InvitePage + "Btn_Page2");
		Assert.True(Driver.Type(InvitePage + "Page2/TargetID", inviter));
		Tap(InvitePage + "Page2/Btn_GetReward");
		Until("tip: 恭喜您获得了30金币！");
		// The inviter's id pays 30 to each side: 100 + 30 = 130 for both, with the inviter's
		// invitegold at 30. After that, the id field no longer takes input.
		Assert.Equal((130, inviter, 130, 30), (Me.gold, Me.targetid, Server.Accounts[inviter].gold, Server.Accounts[inviter].invitegold));
		Assert.Contains("Btn_GetReward/Text: 已领取", Shown);
		Assert.False(Driver.Type(InvitePage + "Page2/TargetID", inviter));
		NoErrors();
	}

	[Fact]
	public void AWrongInviterIdGivesNothing()
	{
		Guest();
		Tap("Title/Btn_ShareUrl");
		Tap(InvitePage + "Btn_Page2");
		Until("Btn_GetReward/Text: 领取奖励");
		Assert.True(Driver.Type(InvitePage + "Page2/TargetID", "nobody"));
		Tap(InvitePage + "Page2/Btn_GetReward");
		Until("tip: 无法领取更多礼物");
		// An unknown id only gives the no-more-gifts tip: gold stays 100, targetid stays empty,
		// and the button can still be used.
		Assert.Equal((100, ""), (Me.gold, Me.targetid));
		Assert.Contains("Btn_GetReward/Text: 领取奖励", Shown);
		NoErrors();
	}

	[Fact]
	public void AQQPlayerEditsNameGenderAndAgeSavedOnTheServer()
	{
		QQ();
		// Two taps advance the gender twice, and the button's sprite is 6 + gender. For example,
		// from 1 it goes 1 → 2 → 0, which is (1 + 2) % 3.
		int g = (GameManager.MyGender + 2) % 3;
		Tap("Title/Btn_Data");
		Assert.Contains("Board2/Name: QQ玩家", Shown);
		Tap(Profile + "CommonMode/Btn_Edit");
		Assert.True(Driver.Type(Profile + "Name", "新名字"));
		Tap(Profile + "Btn_Gender");
		Tap(Profile + "Btn_Gender");
		Assert.True(Driver.Type(Profile + "Age", "23"));
		Tap(Profile + "EditorMode/Btn_Check");
		Until(() => GameManager.MyName == "新名字");
		Assert.Equal(("新名字", g, 23), (Me.nickname, Me.gender, Me.age));
		Assert.Equal(6 + g, Find(Profile + "Btn_Gender").GetComponent<tk2dSprite>().spriteId);
		Assert.Contains("Board2/Name: 新名字\n  Board2/Age: 23", Shown);
		Assert.Contains("  Name: 新名字", Shown);
		NoErrors();
	}

	[Fact]
	public void AGuestSeesBoard1AndASensitiveNameOrAnEmptyAgeIsNotTaken()
	{
		Guest();
		Tap("Title/Btn_Data");
		Until("Board1/Name: " + Me.nickname);
		// A guest's profile shows Board1 only, and only the QQ player below can edit on Board2.
		Assert.DoesNotContain("Board2", Shown);

		Boot();
		QQ();
		Tap("Title/Btn_Data");
		Tap(Profile + "CommonMode/Btn_Edit");
		// A sensitive name is refused at once with a tip, and an empty age shows as 0. Check then
		// leaves the server's name and age as they were.
		Assert.True(Driver.Type(Profile + "Name", "我是管理员"));
		Assert.Contains("tip: 您输入的内容含有敏感词汇", Shown);
		Assert.True(Driver.Type(Profile + "Age", ""));
		Assert.Contains("Board2/Name: QQ玩家\n  Board2/Age: 0", Shown);
		Tap(Profile + "EditorMode/Btn_Check");
		Engine.Run(1);
		Assert.Equal(("QQ玩家", 0), (Me.nickname, Me.age));
		NoErrors();
	}
}
