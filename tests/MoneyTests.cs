// The shop and billing, the daily gift, share rewards, the title video.
using System;
using System.IO;
using System.Linq;
using StandIn;
using Xunit;

/// <summary>
/// Tests the gold flows: shop purchases through the pay call, the daily gift on its timer, share
/// rewards and the title video. Gold is read both from GameManager.CoinNum and from the server's
/// account. New accounts start at 100 gold, as every expected sum shows. Server.Shift moves the
/// server's clock, so waits such as the gift interval pass without engine time being the only
/// clock; GameTest resets it to 0 before each test.
/// </summary>
public class MoneyTests : GameTest
{
	static bool At(GameManager.SceneName n) => GameManager.CurrentScene == n;
	static int Gold(string id) => Server.Accounts[id].gold;
	/// <summary>
	/// Counts calls of an Android method, logged as its name followed by '('.
	/// </summary>
	static int Calls(string m) => Android.Log.Count(l => l.StartsWith(m + "("));

	// A QQ account of its own (the server keeps accounts across tests).
	static string QQ(string id = null)
	{
		// With no id, a new random openid signs in through the Style1 QQ button. With an id, it is
		// a returning player after a Restart, who signs in through Style2 Start.
		Android.QQOpenId = id ?? Guid.NewGuid().ToString("N");
		Driver.Tap(id == null ? "Login/Style1/Btn_QQ" : "Login/Style2/Btn_Start");
		Until(() => At(GameManager.SceneName.Title));
		return Android.QQOpenId;
	}

	static string Guest()
	{
		Driver.Tap("Login/Style1/Btn_Guest");
		// Driver.Tap returns false while the GuestTip button is not shown yet, so Until keeps
		// retrying the tap until it succeeds.
		Until(() => Driver.Tap("Login/GuestTip/Btn_Enter"));
		return GameManager.LocalAccountID;
	}

	static void Claim()
	{
		// Waits until the gift can be claimed before opening its detail and pressing Get.
		Until(() => Shown.Contains("DailyGift/LeftTime: 免费金币"));
		Driver.Tap("Title/DailyGift");
		Engine.Run(0.5f);
		Driver.Tap("GiftDetail/Canvas/Tips/Btn_Get");
	}

	[Fact]
	public void ShopBuyAsksAGuestToSignInThenBillingAnswersUnpaid()
	{
		Guest();
		Driver.Tap("Title/Btn_Shop");
		Driver.Tap("Shop/board/6");
		// A guest cannot buy. The tip offers WeChat sign-in, and Yes turns the session into the
		// WeChat player.
		Assert.Contains("tip/Text: 请使用微信登录后购买", Shown);
		Driver.Tap("Shop/tip/Btn_Yes");
		Until(() => GameManager.MyName == "微信玩家");
		string id = GameManager.LocalAccountID;
		int gold = Gold(id);
		Driver.Tap("Title/Btn_Shop");
		Engine.Run(2);
		Driver.Tap("Shop/board/6");
		Driver.Tap("Shop/board/12");
		Engine.Run(0.5f);
		// Tier 12, tapped right after tier 6, makes no pay call, so only pay(60) is logged. Tier
		// 98, tapped 2 s after the failure tip, does reach pay, for two calls in all, and the gold
		// stays unchanged on screen and on the server.
		Assert.Equal(new[] { "pay(60)" }, Android.Log.Where(l => l.StartsWith("pay(")));
		Assert.Contains("tip: 支付失败！", Shown);
		Engine.Run(2);
		Driver.Tap("Shop/board/98");
		Engine.Run(0.5f);
		Assert.Equal(2, Calls("pay"));
		Assert.Contains("board/Coin: " + gold, Shown);
		Assert.Equal(gold, Gold(id));
		// LeapPayData holds a paid purchase not yet credited: "NULL" when none is pending, "1"
		// after tier 12 failed to be credited in the next test.
		Assert.Equal("NULL", GameManager.LeapPayData);
		NoErrors();
	}

	[Fact]
	public void APaidTierIsCreditedOnceAndDoubledTheFirstTime()
	{
		string id = QQ();
		Android.Pay = true;
		Driver.Tap("Title/Btn_Shop");
		Driver.Tap("Shop/board/6");
		// The first tier-6 purchase credits 1200: 100 + 1200 = 1300. The second adds 1900 - 1300 =
		// 600, so only the first purchase is doubled.
		Until(() => GameManager.CoinNum == 1300);
		Assert.Contains("tip: 恭喜您获得了1200金币！", Shown);
		Assert.Equal("NULL", GameManager.LeapPayData);
		Engine.Run(2.5f);
		Driver.Tap("Shop/board/6");
		Until(() => GameManager.CoinNum == 1900);
		Restart();
		QQ(id);
		Engine.Run(1);
		Assert.Contains("Coin: 1900", Shown);
		Assert.Equal(1900, Gold(id));
		NoErrors();
	}

	[Fact]
	public void APaidTierNotCreditedIsCreditedAtTheNextTitle()
	{
		string id = QQ();
		Android.Pay = true;
		Driver.Tap("Title/Btn_Shop");
		// Moving the game to the unused URL after payment leaves the credit undone, and
		// LeapPayData keeps it. The next Title visit after the restart credits 3000, giving 100 +
		// 3000 = 3100.
		HTTPServer.ServerUrl = OfflineUrl;
		Driver.Tap("Shop/board/12");
		Until(() => !GameManager.isConnect);
		Assert.Equal("1", GameManager.LeapPayData);
		Assert.Equal(100, Gold(id));
		Restart();
		QQ(id);
		Until(() => Gold(id) == 3100);
		Engine.Run(0.5f);
		Assert.Contains("tip: 获得未充值到账的3000金币！", Shown);
		Assert.Contains("Coin: 3100", Shown);
		Assert.Equal("NULL", GameManager.LeapPayData);
		NoErrors();
	}

	[Fact]
	public void DailyGiftClaimThenCountdown()
	{
		string id = Guest();
		Claim();
		Until(() => GameManager.CoinNum == 110);
		string s = Shown;
		Assert.Contains("tip: 恭喜您获得了10金币！", s);
		// After a claim the gift counts down from five minutes, shown as 04:5x. Get during the
		// wait only gives a tip, and the server's gold stays 110.
		Assert.Contains("DailyGift/LeftTime: 04:5", s);
		Assert.DoesNotContain("[GiftDetail]", s);
		Engine.Run(2.5f);
		Driver.Tap("Title/DailyGift");
		Engine.Run(0.5f);
		Assert.Contains("分钟之后可领取15金币", Shown);
		Driver.Tap("GiftDetail/Canvas/Tips/Btn_Get");
		Engine.Run(0.5f);
		Assert.Contains("tip: 正在为您准备金币，请稍后查收！", Shown);
		Assert.Equal(110, Gold(id));
		NoErrors();
	}

	[Fact]
	public void EightGiftsADayWithTheirCoinsThenTomorrow()
	{
		string id = Guest();
		int gold = 100;
		// The eight gifts of a day sum to 300, so the day ends at 100 + 300 = 400. Each round
		// moves the server clock by GiftWait and runs the engine as long, so the next gift is due.
		foreach (int coin in new[] { 10, 15, 20, 25, 35, 45, 65, 85 })
		{
			Claim();
			Until(() => GameManager.CoinNum == gold + coin);
			Assert.Contains("tip: 恭喜您获得了" + coin + "金币！", Shown);
			gold += coin;
			Server.Shift += GameServer.Server.GiftWait;
			Engine.Run(GameServer.Server.GiftWait + 1, 1);
		}
		Assert.Contains("DailyGift/LeftTime: 明日领取", Shown);
		Driver.Tap("Title/DailyGift");
		string s = Shown;
		Assert.DoesNotContain("[GiftDetail]", s);
		Assert.Contains("tip: 明天继续领取金币！不见不散哦！", s);
		Assert.Equal(400, Gold(id));
		NoErrors();
	}

	[Fact]
	public void OfflineTheGiftAndTheShopAnswerWithTips()
	{
		// Offline, neither the gift nor the shop reaches the server: they only show tips, pay is
		// never called and DailyGiftNum stays 0.
		Boot(online: false);
		Driver.Tap("Login/Style1/Btn_Guest");
		Engine.Run(3);
		Driver.Tap("Title/DailyGift");
		Assert.Contains("tip: 联网状态才能领取奖励!", Shown);
		Driver.Tap("Title/Btn_Shop");
		Driver.Tap("Shop/board/6");
		Assert.Contains("tip: 亲！请检查您的网络", Shown);
		Assert.Equal(0, Calls("pay"));
		Assert.Equal(0, GameManager.DailyGiftNum);
		NoErrors();
	}

	[Fact]
	public void ShareRewardOncePerShowingAndTheScreenshotGoneAfter()
	{
		string id = Guest();
		Driver.Tap("Title/Btn_Classic");
		Driver.Key("S");
		// After the S key, the share tap is retried until the Finish screen offers it. The
		// screenshot file exists while the screen is up.
		Until(() => Driver.Tap("Finish/Share/Btn/Btn_Share"), 10);
		string file = ShareCtrl.filename;
		Assert.True(File.Exists(file));
		Until(() => GameManager.CoinNum == 130);
		Assert.Contains("tip: 恭喜您获得了30金币！", Shown);
		// A second share on the same showing calls share again but pays nothing, and Back deletes
		// the screenshot.
		Driver.Tap("Finish/Share/Btn/Btn_Share");
		Engine.Run(1);
		Assert.Equal(2, Calls("share"));
		Assert.Equal(130, Gold(id));
		Assert.Equal(1, Server.Accounts[id].picsharecount);
		Driver.Tap("Finish/Share/Btn/Btn_Back");
		Assert.False(File.Exists(file));

		// A battle's finish pays one more share reward, 160 in all, and PicShareCount counts 2
		// across both screens.
		Driver.Tap("Title/Btn_Battle");
		Until(() => At(GameManager.SceneName.Battle), 20);
		Driver.Key("S");
		Until(() => Driver.Tap("Finish/BattleBoard/Board1/Btn_Share"));
		file = ShareCtrl.filename;
		Until(() => GameManager.CoinNum == 160);
		Driver.Tap("Finish/BattleBoard/Board1/Btn_Share");
		Engine.Run(1);
		Assert.Equal(160, Gold(id));
		Assert.Equal(2, GameManager.PicShareCount);
		Driver.Tap("Finish/BattleBoard/Board1/Btn_Back");
		Assert.False(File.Exists(file));
		NoErrors();
	}

	[Fact]
	public void TitleVideoGivesThirtyGold()
	{
		string id = Guest();
		Driver.Tap("Title/Btn_Video");
		Until(() => GameManager.CoinNum == 130);
		Assert.Contains("tip: 恭喜您获得了30金币！", Shown);
		Assert.Equal(130, Gold(id));
		NoErrors();
	}

	[Fact]
	public void TitleVideoNoneReadyThenTheDailyCap()
	{
		string id = Guest();
		Driver.Tap("Title/Btn_Video");
		Android.VideoReady = false;
		Until(() => GameManager.CoinNum == 130);
		Engine.Run(2.5f);
		Driver.Tap("Title/Btn_Video");
		Assert.Contains("tip: 暂无视频可观看，请稍后再试", Shown);
		Android.VideoReady = true;
		// The first video paid 30 (130), and with no video ready the next tap only gives a tip.
		// Four more then pay 160, 190, 220 and 250, which is the day's cap. The next tap gets the
		// come-back-tomorrow tip, for five interstitials in all.
		for (int g = 160; g <= 250; g += 30)
		{
			Engine.Run(2.5f);
			Driver.Tap("Title/Btn_Video");
			Until(() => GameManager.CoinNum == g);
		}
		Engine.Run(2.5f);
		Driver.Tap("Title/Btn_Video");
		Engine.Run(0.5f);
		Assert.Contains("tip: 明天继续领取金币！不见不散哦！", Shown);
		Assert.Equal(250, Gold(id));
		Assert.Equal(5, Calls("ShowInterstitial"));
		NoErrors();
	}
}
