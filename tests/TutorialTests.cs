// The tutorial for a new player.
using System;
using System.Linq;
using StandIn;
using Xunit;

/// <summary>
/// Plays the new-player tutorial step by step and checks who counts as new and who is rewarded.
/// Open lists the enabled cells of GameManager.MapArray as digit pairs, so the cells opened after
/// each placement compare as one string. PlayTutorial asserts the fixed order of cells and pieces,
/// and the tests vary the login and the connection around it. A Boot before each second login
/// resets the game's state.
/// </summary>
public class TutorialTests : GameTest
{
	/// <summary>
	/// Each cell with a visible sprite gives its Vertical then its Horizontal value as two digits,
	/// so Vertical 3 and Horizontal 4 read "34".
	/// </summary>
	static string Open() => string.Join(" ", GameManager.MapArray.SelectMany(r => r).Where(m => m.tk2dsp.renderer.enabled).Select(m => m.Vertical + "" + m.Horizontal));

	static void Login(string button)
	{
		Assert.True(Driver.Tap(button));
		// A guest stops at GuestTip, whose Enter tap the wait retries, while a stored or channel
		// login goes straight to Title.
		Engine.RunUntil(() => GameManager.CurrentScene == GameManager.SceneName.Title || Driver.Tap("Login/GuestTip/Btn_Enter"), 5);
		Engine.Run(0.5f);
	}

	// Plays every stage; beforeEnd runs before the last piece is placed.
	static void PlayTutorial(Action beforeEnd = null)
	{
		Assert.Contains("[Teach]", Shown);
		Assert.True(Driver.Tap("Title/Btn_Classic"));
		Engine.Run(0.5f);
		Assert.Equal("33", Open());
		Assert.True(Driver.Place(3, 3));
		Assert.Equal("33 34", Open());
		Assert.True(Driver.Place(3, 4));
		Assert.Equal("33 34 43", Open());
		Assert.True(Driver.Place(4, 3));
		Assert.Equal("32 33 34 42 43", Open());
		// The piece fits at 32 only after it is rotated.
		Assert.False(Driver.Place(3, 2));
		Assert.True(Driver.Rotate());
		Assert.True(Driver.Place(3, 2));
		Engine.Run(1);
		Assert.Equal("21 22 31 32 33 41 42", Open());
		// The merge at 32 leaves a 3 there. After the rubbish tap the next piece is 3 3, and
		// placing it at 31 merges into 4, which ends the tutorial: no '#' in the dump, RubbishNum
		// 3 and isNew false.
		Assert.Equal(3, GameManager.MapArray[3][2].Num);
		Assert.True(Driver.Tap("Classic/Btn_Rubbish"));
		Engine.Run(0.5f);
		Assert.Contains("piece: 3 3", Shown);
		beforeEnd?.Invoke();
		Assert.True(Driver.Place(3, 1));
		Engine.Run(1);
		Assert.Equal(4, GameManager.MapArray[3][1].Num);
		Assert.DoesNotContain("#", Shown);
		Assert.Equal(3, GameManager.RubbishNum);
		Assert.False(GameManager.isNew);
	}

	[Fact]
	public void OnlineGuestPlaysEveryStageAndGets100Gold()
	{
		Login("Login/Style1/Btn_Guest");
		PlayTutorial();
		string s = Shown;
		// The online guest gets 100 + 100 = 200, shown on Title and stored on the server.
		Assert.Contains("tip: 恭喜你完成新手教程，获得100金币", s);
		Assert.Contains("Coin: 200", s);
		Assert.Equal(200, Server.Accounts[GameManager.MachineAccountID].gold);
		NoErrors();
	}

	[Fact]
	public void NoGoldForAGuestGoneOfflineNorForAQQPlayer()
	{
		Login("Login/Style1/Btn_Guest");
		// Going offline just before the last piece means the end only greets, and the server keeps
		// 100 gold. A QQ player online gets the same.
		PlayTutorial(() => {
			HTTPServer.ServerUrl = OfflineUrl;
			Assert.True(Engine.RunUntil(() => !GameManager.isConnect, 6));
		});
		Assert.Contains("tip: 祝您游戏愉快！", Shown);
		Assert.Equal(100, Server.Accounts[GameManager.MachineAccountID].gold);

		Boot();
		Android.QQOpenId = "QQ_" + Guid.NewGuid().ToString("N");
		Login("Login/Style1/Btn_QQ");
		PlayTutorial();
		Assert.Contains("tip: 祝您游戏愉快！", Shown);
		Assert.Equal(100, Server.Accounts[Android.QQOpenId].gold);
		NoErrors();
	}

	[Fact]
	public void NewIsAnAccountWithoutRecordNotYetPlayedOnThisDevice()
	{
		Login("Login/Style1/Btn_Guest");
		Assert.True(GameManager.isNew);
		Assert.True(Driver.Tap("Title/Btn_Classic"));
		Engine.Run(0.5f);
		// Having started Classic once makes the guest count as played on this device, so it is not
		// new after the restart. A QQ account that already has a score is not new either.
		Boot(dataPath: UnityEngine.Application.persistentDataPath);
		Login("Login/Style2/Btn_Start");
		Assert.False(GameManager.isNew);
		Assert.DoesNotContain("[Teach]", Shown);

		Boot();
		Android.QQOpenId = "QQ_" + Guid.NewGuid().ToString("N");
		Server.Accounts[Android.QQOpenId] = new GameServer.Account { userid = Android.QQOpenId, logintype = "QQ", score = 500 };
		Login("Login/Style1/Btn_QQ");
		Assert.Equal("QQ", UnityEngine.PlayerPrefs.GetString("LoginType"));
		Assert.False(GameManager.isNew);
		Assert.DoesNotContain("[Teach]", Shown);
		NoErrors();
	}

	[Fact]
	public void ASecondNewAccountInOneRunPlaysWithoutTheTutorial()
	{
		Login("Login/Style1/Btn_Guest");
		PlayTutorial();
		Tap("Classic/Btn_back");
		Tap("Title/Btn_Shop");
		Engine.Run(1);
		Tap("Shop/board/6");
		Server.Accounts.Remove(Android.WXOpenId);
		Tap("Shop/tip/Btn_Yes"); // WeChat's sign-in: a new account
		// Removing the WeChat account first makes this sign-in create a new one without a record.
		// Because the tutorial already ran in this run, Classic starts a normal game with no
		// tutorial.
		Until(() => GameManager.UserID != "");
		UnityEngine.PlayerPrefs.SetInt("ClassicStyle", 0); // its first piece a single 1
		UnityEngine.PlayerPrefs.SetInt("ClassicNum0", 1);
		Tap("Title/Btn_Classic");
		Engine.Run(1);
		Assert.DoesNotContain("#", Shown);
		// A 1 on each side of 44, plus the single 1 placed there, merge into 2 at 44 and score 2.
		GameManager.MapArray[4][3].Num = GameManager.MapArray[4][5].Num = 1;
		Assert.True(Driver.Place(4, 4));
		Engine.Run(0.5f);
		Assert.Equal(2, GameManager.MapArray[4][4].Num);
		Assert.Contains("Score: 2", Shown);
		NoErrors();
	}
}
