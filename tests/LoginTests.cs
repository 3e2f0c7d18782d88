// Guest online and offline, QQ, WeChat, returning player, log out.
using System;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Covers signing in as a guest, through the two channels and as a returning player, checking the
/// shown profile, the server's stored account and the LoginType preference. Restart keeps the data
/// path, so the stored login decides whether Login shows the Style1 sign-in buttons or the Style2
/// Start and LoginOut buttons. Fields on Android set a channel's openid and profile, and whether
/// the next sign-in is cancelled, before a tap.
/// </summary>
public class LoginTests : GameTest
{
	[Fact]
	public void GuestOnlineGetsItsServerAccountWithTheGuestTipOnlyTheFirstTime()
	{
		string id = GameManager.MachineAccountID;
		// Seeding the machine's account before the tap makes the guest login load these figures,
		// which Title then shows.
		lock (Server) Server.Accounts[id] = new GameServer.Account { userid = id, nickname = "老王", gold = 250, score = 1234 };
		Tap("Login/Style1/Btn_Guest");
		Until("GuestTip/Btn_Enter");
		Assert.True(LORVOTEC.IsGuest());
		Tap("Login/GuestTip/Btn_Enter");
		Until("[Title]");
		Assert.Contains("Name: 老王", Shown);
		Assert.Contains("Coin: 250", Shown);
		Assert.Contains("Record: 1234", Shown);

		// After the restart the guest is stored, so Style2 shows. Logging out removes LoginType,
		// and the next guest login goes straight to Title without the GuestTip.
		Restart();
		Tap("Login/Style2/Btn_LoginOut");
		Engine.Run(0.6f);
		Tap("ReLogin/tipboard/Btn_Exit");
		Assert.False(PlayerPrefs.HasKey("LoginType"));
		Tap("Login/Style1/Btn_Guest");
		Assert.True(Engine.RunUntil(() => GameManager.CurrentScene == GameManager.SceneName.Title, 5));
		Assert.DoesNotContain("GuestTip", Shown);
		NoErrors();
	}

	[Fact]
	public void GuestOfflinePlaysAsTheLocalGuestAlsoAfterARestart()
	{
		// Offline, the guest tap enters Title at once under the local guest id. The restart keeps
		// it, so Start logs in again as that guest.
		Boot(online: false);
		Tap("Login/Style1/Btn_Guest");
		Assert.Contains("[Title]", Shown);
		Assert.Equal(GameManager.LocalGuestAccountID, GameManager.LocalAccountID);

		Boot(false, Application.persistentDataPath);
		Tap("Login/Style2/Btn_Start");
		Assert.Contains("[Title]", Shown);
		Assert.Equal(GameManager.LocalGuestAccountID, GameManager.LocalAccountID);
		NoErrors();
	}

	[Fact]
	public void QQSignInKeepsTheProfileOnTheServerAndShowsIt()
	{
		string openid = Android.QQOpenId = "QQ_" + Guid.NewGuid().ToString("N");
		Android.QQNick = "小企鹅";
		Android.QQGender = "女";
		Tap("Login/Style1/Btn_QQ");
		Until("Name: 小企鹅");
		var a = Server.Accounts[openid];
		// The gender set above is stored on the server as 2, and the head image path ends in /0.
		Assert.Equal(("QQ", "小企鹅", 2), (a.logintype, a.nickname, a.gender));
		Assert.EndsWith("/0", a.headimg);
		Assert.Equal(2, GameManager.MyGender);
		Assert.Equal(openid, GameManager.UserID);
		Assert.True(Engine.RunUntil(() => GameManager.HeadImage != null, 5));
		Assert.Contains("logoutQQ()", Android.Log);
		NoErrors();
	}

	[Fact]
	public void WeChatSignInGoesThroughOAuthToTheServer()
	{
		Tap("Login/Style1/Btn_WX");
		Until("Name: 微信玩家");
		var a = Server.Accounts[Android.WXOpenId];
		Assert.Equal(("WX", 2), (a.logintype, a.gender));
		Assert.EndsWith("wx/head/0", a.headimg);
		Assert.Equal("WX", PlayerPrefs.GetString("LoginType"));
		Assert.False(LORVOTEC.IsGuest());
		NoErrors();
	}

	[Fact]
	public void ACancelledOrRefusedSignInStaysOnLogin()
	{
		// A refusal by either channel leaves Login on the Style1 buttons after the tip. Then a
		// WeChat code the server does not know also fails, and no LoginType is stored.
		Android.LoginCancel = true;
		foreach (var b in new[] { "Btn_QQ", "Btn_WX" })
		{
			Tap("Login/Style1/" + b);
			Until("tip: 登录授权失败");
			Engine.Run(2.5f);
			Assert.Contains("Style1/Btn_QQ Style1/Btn_WX Style1/Btn_Guest", Shown);
		}
		Android.LoginCancel = false;
		Android.WXCode = "NO_SUCH_CODE";
		Tap("Login/Style1/Btn_WX");
		Until("tip: 登录授权失败");
		Assert.False(PlayerPrefs.HasKey("LoginType"));
		NoErrors();
	}

	[Fact]
	public void AReturningPlayerStartsWithTheStoredChannelAndCanLogOut()
	{
		Tap("Login/Style1/Btn_QQ");
		Until("Name: QQ玩家");
		Restart();
		Assert.DoesNotContain("Btn_QQ", Shown);
		Tap("Login/Style2/Btn_Start");
		Until("Name: QQ玩家");
		Assert.Contains("loginQQ()", Android.Log);

		// Cancel in ReLogin keeps the stored login, while Exit drops it at once. So Style1 shows
		// both right away and after the next restart.
		Restart();
		Tap("Login/Style2/Btn_LoginOut");
		Until("[ReLogin]");
		Engine.Run(0.6f);
		Tap("ReLogin/tipboard/Btn_Cancel");
		Engine.Run(0.7f);
		Assert.DoesNotContain("[ReLogin]", Shown);
		Tap("Login/Style2/Btn_LoginOut");
		Engine.Run(0.6f);
		Tap("ReLogin/tipboard/Btn_Exit");
		Assert.Contains("Style1/Btn_QQ Style1/Btn_WX Style1/Btn_Guest", Shown);
		Assert.DoesNotContain("[ReLogin]", Shown);
		Restart();
		Assert.Contains("Style1/Btn_Guest", Shown);
		NoErrors();
	}
}
