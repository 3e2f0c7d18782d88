// Classic bins, game over, revive, Finish, restart and the kept round.
using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using static ClassicTests;

public class ClassicEndTests : GameTest
{
	static GameServer.Account Me => Server.Accounts[GameManager.MachineAccountID];
	/// <summary>
	/// The board has 5+6+7+8+9+8+7+6+5 = 61 cells, so an empty board gives 61.
	/// </summary>
	static int Empty => GameManager.MapArray.Sum(r => r.Count(m => m.Num == 0));

	// The last empty cell (8,4) takes the 2 without a merge: no room is left.
	static void FillTheBoard()
	{
		// Style 0 with a 2 as the piece, highest number 4, and every cell filled except (8,4).
		Keep(0, 2, 0, 4, Full((8, 4)));
		Enter();
		Assert.True(Driver.Place(8, 4));
		Engine.Run(1);
	}

	[Fact]
	public void AFullBoardEndsInTheReviveBoardAndAGoldReviveContinues()
	{
		FillTheBoard();
		Assert.Contains("ResurrectionBoard/Text: 距离最佳得分还差10分", Shown);
		// the 5 s countdown starts once the server has the score
		Assert.True(Engine.RunUntil(() => Shown.Contains("ResurrectionBoard/Time: 4"), 3));
		Assert.True(Driver.Tap("Classic/ResurrectionBoard/Btn_Resurrection"));
		Engine.Run(1);
		string s = Shown;
		Assert.DoesNotContain("ResurrectionBoard", s);
		// A gold revive costs 30 of the starting 100.
		Assert.Contains("Coin: 70", s);
		Assert.Equal(70, Me.gold);
		// Reviving empties 19 cells of a board that had none free.
		Assert.Equal(19, Empty);
		Assert.DoesNotContain("piece: none", s);
		NoErrors();
	}

	[Fact]
	public void TheCountdownOpensFinishWhereAVideoRevivesOnceThenReStartAndBack()
	{
		FillTheBoard();
		// Seven seconds passes the revive countdown without a tap, so Finish opens.
		Engine.Run(7);
		string s = Shown;
		Assert.Contains("[Finish]", s);
		Assert.Contains("Text: 游 戏 结 束", s);
		Assert.DoesNotContain("NewRecord", s);
		string shot = ShareCtrl.filename;
		Assert.True(File.Exists(shot));
		Assert.True(Driver.Tap("Finish/Share/Btn/Btn_Resurrection"));
		Engine.Run(1);
		Assert.DoesNotContain("[Finish]", Shown);
		// The screenshot exists while Finish is shown and is deleted by the video revive.
		Assert.False(File.Exists(shot));
		Assert.Equal(19, Empty);
		// the second game over of the round: no revive board
		Driver.Key("S");
		Engine.Run(3);
		s = Shown;
		Assert.DoesNotContain("ResurrectionBoard", s);
		Assert.Contains("Share/Btn/Btn_ReStart", s);
		Assert.True(Driver.Tap("Finish/Share/Btn/Btn_ReStart"));
		Engine.Run(1);
		s = Shown;
		Assert.DoesNotContain("[Finish]", s);
		Assert.Contains("Score: 0", s);
		Assert.Contains("Free/Num: 3", s);
		// ReStart resets the score, three free bins and an empty board of 61 cells.
		Assert.Equal(61, Empty);
		Assert.True(Driver.Tap("Classic/Btn_back"));
		Assert.StartsWith("[Title]", Shown);
		NoErrors();
	}

	[Fact]
	public void ANewRecordGoesToTheServerAndMarksTheShareCard()
	{
		PlayerPrefs.SetInt("ClassicScore", 50);
		PlayerPrefs.SetInt("CurrentStarNum", 2);
		FillTheBoard();
		Assert.Contains("ResurrectionBoard/Text: 想要获得更高的分数吗？", Shown);
		Assert.Equal(50, Me.score);
		// The stored record of 50 and 2 stars are sent to the server when the round ends.
		Assert.Equal(2, Me.popstar);
		Engine.Run(6);
		string s = Shown;
		Assert.Contains("Share/NewRecord: 新纪录", s);
		Assert.Contains("Record: 50", s);
		NoErrors();
	}

	[Fact]
	public void AGuestsRoundLostOfflineAddsItsStarsOnceWhenOnlineAgain()
	{
		PlayerPrefs.SetInt("CurrentStarNum", 2);
		Keep(0, 2, 0, 4, Full((8, 4)));
		Enter(stars: 5);
		HTTPServer.ServerUrl = OfflineUrl;
		Until(() => !GameManager.isConnect, 6);
		Assert.True(Driver.Place(8, 4));
		Engine.Run(7);
		Tap("Finish/Share/Btn/Btn_Back");
		// The 2 stored stars plus the 5 on the server show as 7.
		Assert.Contains("Stars: 7", Shown);
		HTTPServer.ServerUrl = Server.Url;
		Until(() => GameManager.isConnect, 6);
		Tap("Title/Btn_Classic");
		Tap("Classic/Btn_back");
		// After reconnecting, the stars reach the server once: 7, not 9 or more.
		Until(() => Me.popstar == 7);
		NoErrors();
	}

	[Fact]
	public void BinsAreFreeThenBoughtTwiceThenUsedUpOrRefusedWithoutGold()
	{
		Enter(gold: 60);
		Func<int, bool> bins = n => Enumerable.Range(0, n).All(i => Driver.Tap("Classic/Btn_Rubbish"));
		Assert.True(bins(3));
		Assert.Contains("Buy/Price: 30", Shown);
		Assert.True(bins(1));
		Engine.Run(1);
		Assert.Contains("Free/Num: 8", Shown);
		// Three bins are free; the fourth buys a pack for 30 gold, 60 to 30, and the pack shows 8
		// free.
		Assert.Equal(30, Me.gold);
		Assert.True(bins(9));
		Engine.Run(1);
		Assert.Equal(0, Me.gold);
		Assert.True(bins(9));
		// A second purchase spends the last 30; after those bins are used, none are left for this
		// game.
		Assert.Contains("tip: " + "本次游戏已全部使用完", Shown);

		foreach (var (claimed, screen) in new[] { (0, "[GiftDetail]"), (8, "[Shop]") })
		{
			Boot();
			Enter(gold: 10, gifts: claimed);
			Assert.True(bins(4));
			Engine.Run(1);
			// With 10 gold a bin cannot be bought: with no gift claimed today the gift screen
			// opens, with 8 claimed the shop.
			Assert.Contains(screen, Shown);
			Assert.Equal(10, Me.gold);
		}
		NoErrors();
	}

	[Fact]
	public void TheRoundIsKeptForItsAccountAcrossAStartAndAnotherAccountStartsFresh()
	{
		Keep(0, 1, 0, 3, (4, 3, 1), (4, 5, 1));
		Enter();
		Assert.True(Driver.Place(4, 4));
		Driver.Tap("Classic/Btn_Rubbish");
		Engine.Run(1);
		string before = Shown;
		string data = Application.persistentDataPath;
		Boot(dataPath: data);
		Assert.True(Driver.Tap("Login/Style2/Btn_Start"));
		Engine.Run(2);
		Assert.True(Driver.Tap("Title/Btn_Classic"));
		Engine.Run(1);
		// Rebooting on the same data path brings back the same round for the same account, shown
		// exactly as before.
		Assert.Equal(before, Shown);

		// offline the local guest plays: a fresh round, and no bin can be bought
		Boot(false, data);
		Assert.True(Driver.Tap("Login/Style2/Btn_Start"));
		Engine.Run(1);
		Assert.True(Driver.Tap("Title/Btn_Classic"));
		Engine.Run(1);
		Assert.Equal(61, Empty);
		Assert.Contains("Score: 0", Shown);
		for (int i = 0; i < 4; i++) Driver.Tap("Classic/Btn_Rubbish");
		// After the three free bins the offline purchase is refused with the network tip.
		Assert.Contains("tip: 亲！请检查您的网络", Shown);
		NoErrors();
	}
}
