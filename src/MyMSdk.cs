using System;
using UnityEngine;

/// <summary>
/// Sign-in, payment and wake-up with the Android activity; LORVOTEC.Awake adds it to the LORVOTEC
/// object, where the activity's PayResult and OnWakeup answers arrive.
/// Payment needs a QQ/WeChat account: a guest gets the shop's tip (OpenTip(1): sign in with WeChat).
/// A wake-up through another channel than the stored login opens SyncTipCtrl.
/// A cancelled QQ/WeChat sign-in (the activity's answer reaches MySocial and this alike) shows 授权失败.
/// </summary>
public class MyMSdk : MonoBehaviour
{
	public static MyMSdk instance;
	public static Action paycallback;
	public static string syncTip;
	public static string syncChannel;
	public static string syncOldChannel;

	void Awake()
	{
		instance = this;
	}

	public void LoginQQ()
	{
		MySocial.loginQQ();
	}

	public void LoginWX()
	{
		MySocial.loginWX();
	}

	/// <summary>
	/// Offline: the local guest, stored as a guest login (the caller goes on to Title).
	/// Online (the stored guest login again): the server's guest account, then Title.
	/// </summary>
	public void LoginGuest()
	{
		if (!GameManager.isConnect)
		{
			PlayerPrefs.SetString("LoginType", "Guest");
			return;
		}
		HTTPServer.RequestLogin(GameManager.MachineAccountID, da => {
			if (da.Data["status"].ToString() == "0")
			{
				GameManager.Instance.PlayerInit(da);
				GameManager.Instance.ChangeTo(GameManager.SceneName.Title);
			}
		});
	}

	/// <summary>
	/// Forgets the stored login.
	/// </summary>
	public void LoginOut()
	{
		PlayerPrefs.DeleteKey("LoginType");
	}

	public void Buy(uint price)
	{
		if (LORVOTEC.IsGuest())
		{
			ShopCtrl.Instance.OpenTip(1);
			return;
		}
		using (AndroidJavaClass c = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject a = c.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				a.Call("pay", (int)price);
			}
		}
	}

	void WXLoginResult(string s)
	{
		if (s.Split('|')[0] == "cancel") GameManager.Instance.Tips.SetText((int)TipName.授权失败);
	}

	void QQLoginResult(string s)
	{
		if (s.Split('|')[0] == "Cancel") GameManager.Instance.Tips.SetText((int)TipName.授权失败);
	}

	void PayResult(string s)
	{
		if (s == "success")
		{
			if (paycallback != null) paycallback();
		}
		else
		{
			GameManager.Instance.Tips.SetText((int)TipName.PAYFAIL);
		}
	}

	void OnWakeup(string channel)
	{
		syncOldChannel = PlayerPrefs.GetString("LoginType");
		if (channel == syncOldChannel) return;
		syncChannel = channel;
		syncTip = "检测到" + (channel == UserType.QQ.ToString() ? "QQ" : "微信") + "账号唤醒游戏，是否切换到该账号登录？";
		GameManager.Instance.OpenScene(GameManager.SceneName.SyncTipCtrl);
	}
}
