// Matching, the Battle against the computer opponent and its result board.
using System.Linq;
using StandIn;
using Xunit;
using S = GameManager.SceneName;

public class BattleTests : GameTest
{
	static BattleCtrl B => BattleCtrl.Instance;
	static GameServer.Account Me => Server.Accounts[GameManager.MachineAccountID];
	/// <summary>
	/// The turn counts as the player's only when the flag is set and the controls are on screen, so
	/// tests act only when a tap can land.
	/// </summary>
	static bool MyTurn => B.bo_MyTurn && B.rh.BtnCtrl.activeInHierarchy;

	// A guest with a classic record (so no tutorial) on the Title.
	static void Login(int pk = 1000, int gold = 100)
	{
		string id = GameManager.MachineAccountID;
		// pk and gold set the starting rating and gold that later assertions compare against.
		lock (Server) Server.Accounts[id] = new GameServer.Account { userid = id, nickname = "老玩家", score = 50, PKscore = pk, gold = gold };
		Driver.Tap("Login/Style1/Btn_Guest");
		Engine.Run(1.5f);
		Driver.Tap("Login/GuestTip/Btn_Enter");
		Assert.True(Engine.RunUntil(() => GameManager.CurrentScene == S.Title, 5));
	}

	static void Fight()
	{
		Assert.True(Driver.Tap("Title/Btn_Battle"));
		// Matching plus the match intro can take up to 20 s before the match starts.
		Assert.True(Engine.RunUntil(() => BattleCtrl.bo_Start, 20));
	}

	// n on a cell as a placed tile leaves it (its fit level counts for the opponent's choice)
	static void Put(int r, int c, int n) { var m = GameManager.MapArray[r][c]; m.Num = n; m.CheckAround(m); }
	/// <summary>
	/// Empties every cell, so placements and merges depend only on the tiles a test puts.
	/// </summary>
	static void ClearBoard() { foreach (var m in GameManager.MapArray.SelectMany(x => x)) m.Clear(); }

	[Fact]
	public void AMatchLostOnTheClockIsScoredOnTheServerAndAVideoRestores1000()
	{
		Login(960);
		Assert.True(Driver.Tap("Title/Btn_Battle"));
		Engine.Run(1);
		string m = Shown;
		Assert.Matches("Opponent/Age: (1[5-9]|2[0-5])岁", m);
		Assert.Matches("Opponent/Name: \\S+", m);
		Assert.True(Engine.RunUntil(() => Shown.Contains("MatchSuccess/Name2"), 8));
		// The Battle scene must not be open 3.9 s after the match is found but must be 0.6 s
		// later.
		Engine.Run(3.9f);
		Assert.NotEqual(S.Battle, GameManager.CurrentScene);
		Engine.Run(0.6f);
		string b = Shown;
		Assert.Contains("Player1/HP: 100", b);
		Assert.Contains("Player2/HP: 100", b);
		Assert.Matches("tip: (己方先手|对方先手)", b);

		// the player never moves: each of its turns ends on the clock, 20 hit points each
		Assert.True(Engine.RunUntil(() => B.P1Hp < 100, 40));
		b = Shown;
		Assert.Contains("Player1/HP: 80", b);
		Assert.Contains("tip: 本回合超时，扣除20血量", b);
		// At 20 hit points a timeout, 100 runs out after five timed-out turns; the wait steps 0.1
		// s for up to 120 s.
		Assert.True(Engine.RunUntil(() => GameManager.SceneList.Contains(S.Finish), 120, 0.1f));
		Assert.Equal(0, B.P1Hp);
		Engine.Run(4);
		string f = Shown;
		Assert.Contains("Board1/Fail: 失败", f);
		int change = int.Parse(System.Text.RegularExpressions.Regex.Match(f, "PKChange: (-\\d+)").Groups[1].Value);
		// A loss from 960 costs 21 to 30 points, and the server's rating matches the board; no
		// PKPunish is kept since the loss was scored.
		Assert.InRange(change, -30, -21);
		Assert.Equal(960 + change, Me.PKscore);
		Assert.Contains("Board1/PKScore: " + (960 + change), f);
		Assert.False(UnityEngine.PlayerPrefs.HasKey("PKPunish"));

		Assert.Contains("Btn_WatchAdv/Text: 点击回到1000积分", f);
		Assert.True(Driver.Tap("Finish/BattleBoard/Board1/Btn_WatchAdv"));
		Engine.Run(1);
		// The video sets the rating back to exactly 1000 and its button is gone.
		Assert.Equal(1000, Me.PKscore);
		Assert.Contains("Board1/PKScore: 1000", Shown);
		Assert.DoesNotContain("Btn_WatchAdv", Shown);
		Assert.True(Driver.Tap("Finish/BattleBoard/Board1/Btn_Back"));
		Assert.Equal(S.Title, GameManager.CurrentScene);
		NoErrors();
	}

	[Fact]
	public void PointsAreDamageAndTheOpponentPlacesWhereItMerges()
	{
		Login();
		Fight();
		Assert.True(Engine.RunUntil(() => MyTurn, 20));
		ClearBoard();
		int n = B.rh.mHex[0].Num;
		Put(4, 3, n); Put(4, 4, n);
		// Two n's at (4,3) and (4,4): a third n landing at (3,3) or (5,3) merges the three into
		// n+1 on the landing cell.
		Assert.True(Driver.Place(3, 3) || Driver.Place(5, 3));
		Assert.Equal(n + 1, GameManager.MapArray[3][3].Num + GameManager.MapArray[5][3].Num);
		Assert.True(Engine.RunUntil(() => !B.bo_MyTurn, 3));

		// the opponent's number as a pair on the top edge: only (1,1) touches both
		ClearBoard();
		int o = BattlePlayer.Instance.Battlerh.mHex[0].Num;
		// With a pair of the opponent's number on the top edge, only (1,1) touches both tiles, so
		// a merging opponent places there.
		Put(0, 0, o); Put(0, 1, o);
		Assert.True(Engine.RunUntil(() => MyTurn, 10));
		Assert.Equal(2 * n, GameManager.CurrentScore);
		// The score is the damage: with n = 3, a score of 6 leaves the opponent 94 hit points.
		Assert.Equal(100 - 2 * n, B.P2Hp);
		Assert.Equal(o + 1, GameManager.MapArray[1][1].Num);
		Assert.Equal(0, GameManager.MapArray[0][0].Num + GameManager.MapArray[0][1].Num);
		Assert.True(GameManager.OpponentScore >= 2 * o);
		// The player loses exactly the opponent's score, which the merge made at least 2 * o.
		Assert.Equal(100 - GameManager.OpponentScore, B.P1Hp);
		Assert.Contains("Player1/HP: " + B.P1Hp, Shown);
		NoErrors();
	}

	[Fact]
	public void TheBinCostsGoldDoublingEachTimeAndKeepsTheTurn()
	{
		// With 2 gold the first bin costs 1, leaving 1; the label then asks for 2, so the second
		// tap is refused and gold stays 1.
		Login(gold: 2);
		Fight();
		Assert.True(Engine.RunUntil(() => MyTurn, 20));
		int turn = BattleCtrl.TurnNum;
		Assert.True(Driver.Tap("Battle/Btn_Rubbish"));
		Engine.Run(0.5f);
		Assert.Equal(1, Me.gold);
		Assert.Contains("Btn_Rubbish/NeedGold: 消耗2", Shown);
		Assert.True(MyTurn);
		// Using the bin keeps the same turn number.
		Assert.Equal(turn, BattleCtrl.TurnNum);
		Assert.True(Driver.Tap("Battle/Btn_Rubbish"));
		Engine.Run(0.5f);
		Assert.Equal(1, Me.gold);
		Assert.Contains("tip: 对不起，您的金币不足！", Shown);
		NoErrors();
	}

	[Fact]
	public void AWinAddsPointsAndAWinOnTheServerAndAgainMatchesAnew()
	{
		Login();
		Fight();
		Driver.Key("S"); // the game's own debug key: the match is won
		Assert.True(Engine.RunUntil(() => GameManager.SceneList.Contains(S.Finish), 2));
		Engine.Run(4);
		string f = Shown;
		Assert.Contains("Board1/Success: 胜利", f);
		// A win from 1000 adds 15 to 24 points.
		Assert.InRange(Me.PKscore, 1015, 1024);
		Assert.Equal(1, Me.PKwincount);
		Assert.Contains("Board1/PKChange: " + (Me.PKscore - 1000), f);
		Assert.Contains("Board1/PKWinCount: 1", f);
		Assert.True(Driver.Tap("Finish/BattleBoard/Board1/Btn_Again"));
		Engine.Run(1);
		Assert.Contains("Matching/Searching/Time", Shown);
		NoErrors();
	}

	[Fact]
	public void LosingTheConnectionClosesMatchingAndAMinuteOfItLosesTheMatch()
	{
		Login();
		Assert.True(Driver.Tap("Title/Btn_Battle"));
		Engine.Run(1);
		HTTPServer.ServerUrl = OfflineUrl;
		Assert.True(Engine.RunUntil(() => !GameManager.isConnect, 6));
		Engine.Run(1);
		Assert.DoesNotContain("Matching", Shown);
		Assert.True(Driver.Tap("Title/Btn_Battle"));
		Assert.Contains("tip: 亲！请检查您的网络", Shown);

		HTTPServer.ServerUrl = Server.Url;
		Assert.True(Engine.RunUntil(() => GameManager.isConnect, 6));
		Fight();
		HTTPServer.ServerUrl = OfflineUrl;
		Assert.True(Engine.RunUntil(() => !GameManager.isConnect, 6));
		// The match stays running for 59 s without a connection and then ends within 2 s more.
		Assert.False(Engine.RunUntil(() => !BattleCtrl.bo_Start, 59, 0.1f));
		Assert.True(Engine.RunUntil(() => GameManager.SceneList.Contains(S.Finish), 2));
		Engine.Run(4);
		string f = Shown;
		Assert.Contains("Board1/Fail: 失败", f);
		// With no server the rating stays 1000; the penalty kept in PlayerPrefs is what the board
		// shows as the change.
		Assert.Equal(1000, Me.PKscore);
		Assert.Contains("Board1/PKChange: " + UnityEngine.PlayerPrefs.GetInt("PKPunish"), f);
		NoErrors();
	}

	[Fact]
	public void AMatchLeftEarlyIsLostOnTitleAndAtTheNextStartAndAWonOneCountsOnce()
	{
		Login();
		Fight();
		Tap("Battle/Btn_Back");
		// Leaving the match early costs 30 points: 1000 becomes 970.
		Until("PKScore: 970");
		Assert.Equal(970, Me.PKscore);
		Fight();
		Restart(); // the game closed during the match
		Tap("Login/Style2/Btn_Start");
		// A match cut off by a restart costs another 30 at the next start: 970 becomes 940.
		Until("PKScore: 940");
		Assert.Equal(940, Me.PKscore);
		Fight();
		Driver.Key("S"); // won
		Assert.True(Engine.RunUntil(() => GameManager.SceneList.Contains(S.Finish), 2));
		Engine.Run(4);
		int pk = Me.PKscore;
		Assert.InRange(pk, 955, 969);
		Tap("Finish/BattleBoard/Board1/Btn_Back");
		Engine.Run(1);
		// A won match counts once: going back to the Title adds nothing.
		Assert.Equal(pk, Me.PKscore);
		Assert.Contains("PKScore: " + pk, Shown);
		NoErrors();
	}
}
