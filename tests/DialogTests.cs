// Exit, ReLogin's neighbours SyncTip and VersionInfo, tips, easter eggs, ad events.
using System;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives dialogs and side screens through the state GameTest boots for each test: enter through
/// Login, tap named UI paths, advance Engine time, then check the text dump from Shown. Title
/// stores a scored account under this machine's id before entering as a guest, so the guest arrives
/// on Title with a record and no tutorial. The tests cover the exit dialog on the back key, the
/// switch prompt on a wake-up, the battle-rank reward screen, tip fading, the offline tip, the egg
/// spin and ad message routing. Each test ends with NoErrors, so any error the engine logged fails
/// it.
/// </summary>
public class DialogTests : GameTest
{
	// A guest with a record (no tutorial) on Title.
	static GameServer.Account Title(int wincount = 0)
	{
		// The guest login reads the account stored under the machine's id, so it must be seeded
		// before EnterAsGuest. A score of 10 gives it a record, and TutorialTests show that such
		// an account skips the tutorial.
		string id = GameManager.MachineAccountID;
		var a = new GameServer.Account { userid = id, score = 10, wincount = wincount };
		// Accounts is written under the server's lock, like the other seeding code in these tests.
		lock (Server) Server.Accounts[id] = a;
		EnterAsGuest();
		return a;
	}

	[Fact]
	public void BackKeyOnTitleOpensExitWhichQuitsOrCloses()
	{
		Title();
		Driver.Key("Escape");
		Until("[Exit]");
		Engine.Run(0.2f);
		Tap("Exit/tipboard/Btn_Exit");
		// A tap on Exit only 0.2 s after the dialog opened does not quit, while the same tap after
		// 0.6 s below does. So the dialog's buttons take effect only after a short wait.
		Assert.False(Engine.QuitRequested);
		Engine.Run(0.6f);
		Tap("Exit/tipboard/Btn_Cancel");
		Engine.Run(0.7f);
		Assert.DoesNotContain("[Exit]", Shown);
		Driver.Key("Escape");
		Engine.Run(0.6f);
		Tap("Exit/tipboard/Btn_Exit");
		Assert.True(Engine.QuitRequested);

		// The quit is only recorded, and the game keeps running in the engine. The dialog is
		// closed and Classic opened to check that the back key opens no Exit off Title.
		Tap("Exit/tipboard/Btn_Cancel");
		Engine.Run(0.7f);
		Tap("Title/Btn_Classic");
		Driver.Key("Escape");
		Assert.DoesNotContain("[Exit]", Shown);
		NoErrors();
	}

	[Fact]
	public void WakeUpByAnotherAccountOffersToSwitch()
	{
		Tap("Login/Style1/Btn_QQ");
		Until("Name: QQ玩家");
		// A wake-up by the channel already signed in shows no prompt, while one by the other
		// channel asks whether to switch.
		Android.WakeUp("QQ");
		Engine.Run(0.5f);
		Assert.DoesNotContain("[SyncTipCtrl]", Shown);
		Android.WakeUp("WX");
		Until("Text: 检测到微信账号唤醒游戏，是否切换到该账号登录？");
		Engine.Run(0.6f);
		Tap("SyncTipCtrl/tipboard/Btn_Yes");
		Until("Name: 微信玩家");
		Assert.Equal("WX", PlayerPrefs.GetString("LoginType"));

		// Booting on the earlier data path is a restart that keeps the stored WX login. A QQ
		// wake-up then prompts, and No keeps the WX player.
		Boot(dataPath: Application.persistentDataPath);
		Android.WakeUp("QQ");
		Until("[SyncTipCtrl]");
		Engine.Run(0.6f);
		Tap("SyncTipCtrl/tipboard/Btn_No");
		Until("Name: 微信玩家");
		Assert.DoesNotContain("[SyncTipCtrl]", Shown);
		NoErrors();
	}

	[Fact]
	public void VersionInfoGivesTheBattleRankReward()
	{
		// The large win count makes this account first in the timed battle ranking, worth 2000
		// gold. After the claim, gold is the starting 100 plus 2000 = 2100, and both wincount and
		// BattleWin are reset to 0.
		var a = Title(1000000);
		Until("[VersionInfo]");
		Assert.Contains("Rank: 您的限时对战排名：1", Shown);
		Assert.Contains("Gold: +2000", Shown);
		Tap("VersionInfo/Board/Btn_GetReward");
		Until("tip: 恭喜您获得了2000金币！");
		Assert.Contains("Coin: 2100", Shown);
		Assert.DoesNotContain("[VersionInfo]", Shown);
		Assert.Equal((0, 2100), (a.wincount, a.gold));
		Assert.Equal(0, GameManager.BattleWin);

		// Each pair is a rank and the gold the screen offers for it, taken at the edges of the
		// bands: 2 and 3, 50 and 51, then 2000, 9999 and 10000. Setting BattleRank directly only
		// checks the shown figure; nothing is claimed.
		foreach (var (rank, gold) in new[] { (2, 1500), (3, 1000), (50, 700), (51, 600), (2000, 300), (9999, 200), (10000, 100) })
		{
			GameManager.BattleRank = rank;
			GameManager.Instance.OpenScene(GameManager.SceneName.VersionInfo);
			Assert.Contains("Gold: +" + gold, Shown);
			GameManager.Instance.CloseScene(GameManager.SceneName.VersionInfo);
		}
		NoErrors();
	}

	[Fact]
	public void ATipFadesInAndOutAndIsNotRestartedWhileShowing()
	{
		var cg = GameManager.Instance.Tips.cg;
		Android.LoginCancel = true;
		Tap("Login/Style1/Btn_QQ");
		Assert.True(Engine.RunUntil(() => cg.gameObject.activeSelf, 1));
		Assert.Contains("tip: 登录授权失败", Shown);
		Engine.Run(0.15f);
		// About 0.15 s after the tip appears its alpha is mid-fade, and by 0.45 s it is fully
		// shown.
		Assert.InRange(cg.alpha, 0.2f, 0.8f);
		Engine.Run(0.3f);
		Assert.Equal(1, cg.alpha);
		Engine.Run(0.5f);
		// The second failed sign-in comes about 1 s after the first tip appeared, while that tip
		// is still up. 1.2 s later no tip is left, so the repeat did not restart it.
		Tap("Login/Style1/Btn_QQ");
		Engine.Run(1.2f);
		Assert.DoesNotContain("tip:", Shown);
		NoErrors();
	}

	[Fact]
	public void NoConnectionTipIsNotShownOnLogin()
	{
		Boot(online: false);
		Tap("Login/Style1/Btn_QQ");
		// Offline, a QQ sign-in ends in the logout call with no tip, while the guest button then
		// gets the network tip.
		Assert.True(Engine.RunUntil(() => Android.Log.Contains("logoutQQ()"), 2));
		Engine.Run(0.5f);
		Assert.DoesNotContain("tip:", Shown);
		Tap("Login/Style1/Btn_Guest");
		Until("tip: 亲！请检查您的网络");
		NoErrors();
	}

	[Fact]
	public void TheTenthTurnSpinsTheBlueEggAndNoPieceDropsMeanwhile()
	{
		Title();
		Tap("Title/Btn_Classic");
		while (UIEvents.UICtrl.CurrentNum < 2) Tap("Classic/Btn_Rubbish");
		var egg = GameObject.Find("UICamera").transform.Find("Classic/Eggs/Eggblue");
		// Ten rotations in a row start the blue egg spinning. While bo_Set is false the egg turns
		// and Place fails. Once it is true, the egg is back at angle 0 and the same placement
		// succeeds.
		for (int i = 0; i < 10; i++) Assert.True(Driver.Rotate());
		Assert.False(UIEvents.bo_Set);
		Engine.Run(1);
		Assert.NotEqual(0, egg.eulerAngles.z);
		Assert.False(Driver.Place(4, 4));
		Engine.Run(1.6f);
		Assert.True(UIEvents.bo_Set);
		Assert.Equal(0, egg.eulerAngles.z);
		Assert.True(Driver.Place(4, 4));

		var sparkles = egg.parent.Find("EggSparkles").GetComponent<ParticleSystem>();
		// The sparkles start on the third of these calls, not the second.
		GameEggsCtrl.instance.AddRubbishNum();
		GameEggsCtrl.instance.AddRubbishNum();
		Assert.False(sparkles.isPlaying);
		GameEggsCtrl.instance.AddRubbishNum();
		Assert.True(sparkles.isPlaying);
		NoErrors();
	}

	[Fact]
	public void AdMessagesReachTheListenerOnlyWhileItIsEnabled()
	{
		var ads = GameObject.Find("AdYuMiManager");
		// Each message name gives one logged line, in order. After the listener component is
		// disabled, the same message logs nothing.
		foreach (var m in new[] { "rewardsVideo", "didCompleteVideo", "viewControllerForPresentingVideoModalView" }) ads.SendMessage(m);
		Assert.Equal(new[] { "video, reward", "video, shutDown", "video, ViewControllerPresentingView" }, Engine.Log.FindAll(l => l.StartsWith("video,")));
		ads.GetComponent<AdYuMiEventListener>().enabled = false;
		Engine.Log.Clear();
		ads.SendMessage("rewardsVideo");
		Assert.DoesNotContain("video, reward", Engine.Log);
		NoErrors();
	}
}
