// Stand-in for the iOS bridges: Umeng's social SDK for Unity (Social, Platform, its delegates), the
// app's own iOS plugin (IOSSDK: QQ sign-in, ad readiness, share mode) and IOSGetUserInfo (device id).
// Calls are recorded in StandIn.Android.Log as "Class.Method(args)"; the callbacks come on a later
// frame, as the iOS side's messages do, with the stand-in account of StandIn.Android (QQOpenId and
// the QQ profile, WXOpenId/WXToken, LoginCancel) and its VideoReady. A share always succeeds (200).
using System;
using StandIn;

public enum Platform { SINA, WEIXIN_CIRCLE, WEIXIN, QZONE, QQ }

public static class Social
{
	public delegate void ShareDelegate(Platform platform, int stCode, string errorMsg);
	public delegate void AuthDelegate(Platform platform, int stCode, string usid, string token);

	public static void SetAppKey(string appKey) { Android.Record("Social.SetAppKey", appKey); }
	public static void SetQQAppIdAndAppKey(string appId, string appKey) { Android.Record("Social.SetQQAppIdAndAppKey", appId, appKey); }
	public static void SetWechatAppIdAndSecret(string appId, string secret) { Android.Record("Social.SetWechatAppIdAndSecret", appId, secret); }
	public static void SetTargetUrl(string url) { Android.Record("Social.SetTargetUrl", url); }

	public static void SetPlatformShareContent(Platform platform, string text, string imagePath, string title, string targetUrl)
	{
		Android.Record("Social.SetPlatformShareContent", platform, text, imagePath, title, targetUrl);
	}

	// The player picks the first platform offered and the share goes through.
	public static void OpenShareWithImagePath(Platform[] platforms, string text, string imagePath, ShareDelegate callback)
	{
		Android.Record("Social.OpenShareWithImagePath", platforms, text, imagePath);
		Android.Later(() => callback(platforms[0], 200, null));
	}

	// 200 with the WeChat openid and access token, or a cancel code when the player cancels.
	public static void Authorize(Platform platform, AuthDelegate callback)
	{
		Android.Record("Social.Authorize", platform);
		Android.Later(() => { if (Android.LoginCancel) callback(platform, 5010, null, null); else callback(platform, 200, Android.WXOpenId, Android.WXToken); });
	}
}

public static class IOSSDK
{
	// Answers the QQ openid and the QQ profile JSON; a cancelled sign-in never answers.
	public static void GetQQAuthorize(Action<string, string> callback)
	{
		Android.Record("IOSSDK.GetQQAuthorize");
		Android.Later(() => { if (!Android.LoginCancel) callback(Android.QQOpenId, Android.QQUserInfo()); });
	}

	// "1": a video is ready, "2": still downloading.
	public static void IsDuoReady(Action<string> callback) { Ready("IOSSDK.IsDuoReady", callback); }
	public static void IsYuADReady(Action<string> callback) { Ready("IOSSDK.IsYuADReady", callback); }

	static void Ready(string name, Action<string> callback)
	{
		Android.Record(name);
		Android.Later(() => callback(Android.VideoReady ? "1" : "2"));
	}

	public static void SetShareCondition(string condition) { Android.Record("IOSSDK.SetShareCondition", condition); }
}

public static class IOSGetUserInfo
{
	// The advertising id iOS gives when ad tracking is limited.
	public static string getIDFA() { return "00000000-0000-0000-0000-000000000000"; }
}
