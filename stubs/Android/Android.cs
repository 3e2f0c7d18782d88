// Stand-in for the app's Java side on Android: the Unity activity (com.unity3d.player.UnityPlayer's
// currentActivity, with the app's QQ/WeChat sign-in, share, ads, billing and device calls) and the
// ReYun SDK (com.reyun.sdk.ReYunGame). Every call is logged as "method(arg1,arg2,...)"; the activity
// answers as its Java code would, with UnitySendMessage to the Receiver object, delivered on a later
// frame by a hidden pump object. Sign-in answers come from a stand-in account (fields below);
// billing answers unpaid unless a test sets Pay. Host side, not Unity API.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace StandIn
{
	public static class Android
	{
		public static List<string> Log = new List<string>();
		public static string Receiver;    // the GameObject the answers go to
		public static bool Pay;           // billing: false = unpaid
		public static bool LoginCancel;   // the player cancels QQ/WeChat sign-in
		public static string Clipboard;   // copyText's text
		public static string NetworkType, IMSI;
		// the stand-in QQ account (also used by the iOS SDK stand-ins) and WeChat's sign-in
		public static string QQOpenId, QQToken, QQNick, QQGender, QQFigureUrl, WXCode, WXOpenId, WXToken;

		static bool videoReady, loadPending;
		// an ad network with a video to give; a load asked for while none is there answers when one comes
		public static bool VideoReady
		{
			get { return videoReady; }
			set { videoReady = value; if (value && loadPending) { loadPending = false; Answer("ReceiveVideo", "videoloaded"); } }
		}

		static List<Action> queue = new List<Action>(), ready = new List<Action>();
		const string PumpName = "StandIn.Android";

		static Android() { Reset(); }

		public static void Reset()
		{
			Log.Clear(); queue.Clear(); ready.Clear();
			Receiver = "LORVOTEC"; Pay = false; LoginCancel = false; Clipboard = null;
			videoReady = true; loadPending = false;
			NetworkType = "WIFI"; IMSI = "46000";
			QQOpenId = "QQ_OPENID_1"; QQToken = "QQ_TOKEN_1"; QQNick = "QQ玩家"; QQGender = "男";
			QQFigureUrl = "http://127.0.0.1:8080/qq/head/40";
			WXCode = "WX_CODE_1"; WXOpenId = "WX_OPENID_1"; WXToken = "WX_TOKEN_1";
		}

		// The app is opened by a QQ/WeChat link ("WX" or "QQ").
		public static void WakeUp(string channel) { Answer("OnWakeup", channel); }

		// QQ's user info as its SDK gives it (JSON, Chinese unescaped).
		public static string QQUserInfo()
		{
			return Json(new Dictionary<string, object> { { "nickname", QQNick }, { "gender", QQGender }, { "figureurl_qq_1", QQFigureUrl } });
		}

		internal static object GetStatic(AndroidJavaObject o, string field)
		{
			return o.cls == "com.unity3d.player.UnityPlayer" && field == "currentActivity" ? new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity") : null;
		}

		internal static object Invoke(AndroidJavaObject o, string m, object[] a)
		{
			switch (o.cls)
			{
				case "java.util.HashMap":
					var d = (Dictionary<string, string>)o.state;
					string k = a[0].ToString(), old;
					d.TryGetValue(k, out old);
					d[k] = a[1] == null ? null : a[1].ToString();
					return old;
				case "com.reyun.sdk.ReYunGame":
					Record(m, a);
					return null;
				case "com.unity3d.player.UnityPlayerActivity":
					return Activity(m, a);
			}
			return null;
		}

		static object Activity(string m, object[] a)
		{
			Record(m, a);
			switch (m)
			{
				case "getApplicationContext": return new AndroidJavaObject("android.app.Application");
				case "getNetworkType": return NetworkType;
				case "getIMSI": return IMSI;
				case "copyText": Clipboard = (string)a[0]; break;
				case "share": Answer("onResult", "onResult"); break;
				case "pay": Answer("PayResult", Pay ? "success" : "fail"); break;
				case "initYYB": // the ad SDK fetches its first video once set up
				case "loadInterstitial":
					if (videoReady) Answer("ReceiveVideo", "videoloaded"); else loadPending = true;
					break;
				case "ShowInterstitial":
					if (videoReady) Answer("FinishVideoCallBack", "playsuccess");
					break;
				case "loginQQ":
					Answer("QQLoginResult", LoginCancel ? "Cancel|" : "Complete|" + Json(new Dictionary<string, object> {
						{ "openid", QQOpenId }, { "access_token", QQToken }, { "expires_in", 7776000 } }));
					break;
				case "getQQUserInfo": Answer("QQUserInfoResult", "Complete|" + QQUserInfo()); break;
				case "loginWX": Answer("WXLoginResult", LoginCancel ? "cancel|" : "success|" + WXCode); break;
			}
			return null;
		}

		internal static void Record(string m, params object[] a) { Log.Add(m + "(" + string.Join(",", a.Select(Str)) + ")"); }

		static string Str(object x)
		{
			if (x == null) return "null";
			if (x is bool b) return b ? "true" : "false";
			if (x is Array arr) return "[" + string.Join(",", arr.Cast<object>().Select(Str)) + "]";
			return x is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : x.ToString();
		}

		static string Json(object o) { return JsonSerializer.Serialize(o, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }); }

		static void Answer(string method, string arg)
		{
			Later(() => { var go = GameObject.Find(Receiver); if (go != null) go.SendMessage(method, arg); });
		}

		// Runs the callback on a later frame, as the Java/Objective-C side's messages arrive.
		internal static void Later(Action a)
		{
			queue.Add(a);
			if (GameObject.Find(PumpName) == null) new GameObject(PumpName).AddComponent<AndroidPump>();
		}

		// Each pump update delivers what the one before collected: an answer always comes on a later frame.
		internal static void Pump()
		{
			var now = ready; ready = queue; queue = new List<Action>();
			foreach (var a in now) a();
		}
	}

	class AndroidPump : MonoBehaviour
	{
		void Update() { Android.Pump(); }
	}
}
