// Classic play (drag, turn, place, merge, combo, explode) and the board's rules.
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class ClassicTests : GameTest
{
	// An online guest whose server account has a record (so no tutorial), on the Classic screen.
	internal static void Enter(int record = 10, int gold = 100, int gifts = 0, int stars = 0)
	{
		Server.Accounts[GameManager.MachineAccountID] = new GameServer.Account { userid = GameManager.MachineAccountID, score = record, gold = gold, popstar = stars,
			giftday = System.DateTime.Now.ToString("yyyy-MM-dd"), giftnum = gifts };
		Driver.Tap("Login/Style1/Btn_Guest");
		Engine.RunUntil(() => GameManager.LocalAccountID == GameManager.MachineAccountID, 5);
		Engine.Run(1);
		Driver.Tap("Login/GuestTip/Btn_Enter");
		Engine.Run(0.5f);
		Assert.True(Driver.Tap("Title/Btn_Classic"));
		Engine.Run(1);
	}

	// This account's kept round as ClassicCtrl and RandomHex read it back: the piece, the highest
	// number, the revive still unused, cells "1"+row+col.
	internal static void Keep(int style, int n0, int n1, int max, params (int r, int c, int n)[] cells)
	{
		PlayerPrefs.SetString("ClassicAccountID", GameManager.MachineAccountID);
		PlayerPrefs.SetInt("ClassicStyle", style);
		PlayerPrefs.SetInt("ClassicNum0", n0);
		PlayerPrefs.SetInt("ClassicNum1", n1);
		PlayerPrefs.SetInt("ClassicMaxNum", max);
		PlayerPrefs.SetInt("Resurrection", 1);
		foreach (var (r, c, n) in cells) PlayerPrefs.SetInt("1" + r + c, n);
	}

	// Every cell but the empty ones holds 1..3 with no two equal cells touching.
	internal static (int, int, int)[] Full(params (int, int)[] empty) => Enumerable.Range(0, 9).SelectMany(r => Enumerable.Range(0, r < 5 ? 5 + r : 13 - r)
		.Select(c => (r, c, empty.Contains((r, c)) ? 0 : 1 + (((r < 5 ? c - r : c - 4) - r) % 3 + 3) % 3))).ToArray();

	internal static string Row(int r) => string.Join(" ", GameManager.MapArray[r].Select(m => m.Num));

	[Fact]
	public void ADraggedPieceLandsAndThreeEqualMergeAndScore()
	{
		Keep(0, 1, 0, 3, (4, 3, 1), (4, 5, 1));
		Enter();
		Assert.Contains("piece: 1", Shown);
		Assert.True(Driver.Place(4, 4));
		Assert.Equal("0 0 0 0 2 0 0 0 0", Row(4));
		Engine.Run(0.5f);
		string s = Shown;
		Assert.Contains("Score: 2", s);
		Assert.Matches("piece: [1-2]", s);
		NoErrors();
	}

	[Fact]
	public void APairTurnsAndADropOffTheBoardComesBack()
	{
		Keep(1, 1, 2, 3);
		Enter();
		var rh = UIEvents.UICtrl;
		Assert.False(Driver.Place(8, 4));
		Assert.Equal(rh.StartPos, rh.transform.position);
		Assert.Equal("0 0 0 0 0", Row(8));
		Assert.True(Driver.Rotate());
		Assert.Contains("piece: 1 2 (second tile left of the first)", Shown);
		Assert.True(Driver.Place(8, 4));
		Assert.Equal("0 0 0 2 1", Row(8));
		NoErrors();
	}

	[Fact]
	public void TwoEqualStayAndAChainedMergeDoublesTheScore()
	{
		// the pair 1|5 lands on (4,4)-(4,5): the 1 merges with two 1s, then with two 2s; the 5 meets one 5
		Keep(1, 1, 5, 8, (4, 3, 1), (5, 3, 1), (3, 3, 2), (3, 4, 2), (3, 5, 5));
		Enter();
		Assert.True(Driver.Place(4, 4));
		Engine.Run(1);
		Assert.Equal("0 0 0 0 0 5 0 0", Row(3));
		Assert.Equal("0 0 0 0 3 5 0 0 0", Row(4));
		Assert.Equal("0 0 0 0 0 0 0 0", Row(5));
		Assert.Contains("Score: 10", Shown);
		NoErrors();
	}

	[Fact]
	public void AMergedEightExplodesItsNeighboursAndGivesAStar()
	{
		Keep(0, 7, 0, 8, (4, 3, 7), (4, 5, 7), (3, 3, 5), (5, 4, 3), (0, 0, 6));
		Enter();
		Assert.True(Driver.Place(4, 4));
		Engine.Run(1);
		Assert.Equal("0 0 0 0 0 0 0 0", Row(3));
		Assert.Equal("0 0 0 0 0 0 0 0 0", Row(4));
		Assert.Equal("0 0 0 0 0 0 0 0", Row(5));
		Assert.Equal("6 0 0 0 0", Row(0));
		string s = Shown;
		Assert.Contains("Score: 30", s);
		Assert.Contains("Stars: 1", s);
		Assert.Equal(8, GameManager.MaxNum);
		NoErrors();
	}

	[Fact]
	public void TheRowsAroundTheMiddleAndTheEdgesDecideWhichPairsFit()
	{
		// style 1: side by side; 2: up-left/down-right; 3: up-right/down-left
		foreach (var (a, b, style) in new[] { ((0, 3), (0, 4), 1), ((3, 0), (4, 0), 3), ((4, 0), (5, 0), 2), ((7, 0), (8, 0), 2) })
		{
			Boot();
			Keep(0, 1, 0, 4, Full(a, b));
			Enter();
			Assert.Equal(new[] { 0, style }, UIEvents.UICtrl.AllowStyle.OrderBy(x => x));
		}
		NoErrors();
	}
}
