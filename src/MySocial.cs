/*
 * Bridge to the Android activity: each static method looks up UnityPlayer.currentActivity and
 * calls a Java method of the same name, while the instance methods handle string results of the
 * form status, then an optional payload after a bar. Init must run before logins or shares, as it
 * hands the platform keys and ad ids to the activity. Share calls remember one callback that
 * onResult runs later. A QQ login goes in two steps: QQLoginResult stores the openid and asks for
 * user info, then QQUserInfoResult links the account and logs QQ out.
 */
using System;
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

public class MySocial : MonoBehaviour
{
	static  string WX_appid = "YOUR_WX_APPID";
	static string WX_secret = "YOUR_WX_SECRET";

	static  string QQ_appid = "YOUR_QQ_APPID";
	static  string QQ_appkey = "YOUR_QQ_APPKEY";
    static string QQopenid;

	public static MySocial instance;

	/// <summary>
	/// This is one shared slot: a new share call replaces the previous callback, and the value is
	/// not cleared after it runs.
	/// </summary>
	public static Action ShareSuccessCallBack;

	void Awake(){
		instance = this;
	}

	public static void Init() {
		setWeixin (WX_appid,WX_secret);
		setQQZone (QQ_appid,QQ_appkey);
		setSinaWeibo ("YOUR_WEIBO_APPKEY","YOUR_WEIBO_APPSECRET");

		initTDAppCpa ("YOUR_TALKINGDATA_APPID","Tencent");

		initYYB("YOUR_BANNER_ID","YOUR_INTERSTITIAL_ID");
	}

	public static void initYYB(string bannerid,string interid){
		// The using blocks release the Java class and activity references after each call; every
		// wrapper below repeats this pattern.
		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jb = jo.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jb.Call ("initYYB",bannerid,interid);
			}
		}
    }

	public static void ShowBanner(bool show){
		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jb = jo.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jb.Call ("ShowBanner",show);
			}
		}
	}

	public static void ShowInterstitial()
	{
		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jb = jo.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jb.Call ("ShowInterstitial");
			}
		}
	}

	public static void loadInterstitial(){
		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jb = jo.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jb.Call ("loadInterstitial");
			}
		}
	}

	public static void initTDAppCpa(string appid,string channel){
		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jb = jo.GetStatic<AndroidJavaObject> ("currentActivity")) {
                jb.Call ("initTDAppCpa",appid,channel);
			}
		}
	}

	public static void setWeixin(string appid,string secret){
		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jb = jo.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jb.Call ("setWeixin",appid,secret);
			}
		}
	}

	public static void setSinaWeibo(string appkey,string appsecret){
		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jb = jo.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jb.Call ("setSinaWeibo",appkey,appsecret);
			}
		}
	}

	public static void setQQZone(string appid,string appkey){
		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jb = jo.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jb.Call ("setQQZone",appid,appkey);
			}
		}
	}

	public static void loginWX(){
		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jb = jo.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jb.Call ("loginWX");
			}
		}
	}

	public static void loginQQ(){
		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jb = jo.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jb.Call ("loginQQ");
			}
		}
	}

	public static void logoutQQ(){
		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jb = jo.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jb.Call ("logoutQQ");
			}
		}
	}

	public static void getQQUserInfo(string openID,string accessToken,string expires){
		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jb = jo.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jb.Call ("getQQUserInfo",openID,accessToken,expires);
			}
		}
	}

	public static void openWX(){
		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jb = jo.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jb.Call ("openWX");
			}
		}
	}

	public static void copyText(string str) {
		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jb = jo.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jb.Call ("copyText",str);
			}
		}
	}

	public static void Share(string title,string text,string image,string url,Action cb) {
		ShareSuccessCallBack = cb;
  		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jb = jo.GetStatic<AndroidJavaObject> ("currentActivity")) {	
				// Five share slots are filled by number. Slot 1 gets text and url joined into one
				// string, slot 4 gets them separately, and the other slots get only title and
				// image.
				jb.Call ("setShareContent",1,title,text+url,image,null);
				jb.Call ("setShareContent",2,title,null,image,null);
				jb.Call ("setShareContent",3,title,null,image,null);
				jb.Call ("setShareContent",4,title,text,image,url);
				jb.Call ("setShareContent",5,title,null,image,null);
				jb.Call ("share");
			}
		}
	}

	public static void Share2(string text,string url,Action cb){
		ShareSuccessCallBack = cb;
		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jb = jo.GetStatic<AndroidJavaObject> ("currentActivity")) {	
				jb.Call ("setShareContent2",text,url);
				jb.Call ("share");
			}
		}
	}

	public static void Share3(string title,string text,string image,string url,Action cb) {
		ShareSuccessCallBack = cb;
		using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jb = jo.GetStatic<AndroidJavaObject> ("currentActivity")) {	
				jb.Call ("setShareContent",1,title,text+url,image,null);
				// Unlike Share, slots 2, 3 and 5 also carry text and url here, and slot 2 uses the
				// text as its title as well.
				jb.Call ("setShareContent",2,text,text,image,url);
				jb.Call ("setShareContent",3,title,text,image,url);
				jb.Call ("setShareContent",4,title,text,image,url);
				jb.Call ("setShareContent",5,title,text,image,url);
				jb.Call ("share");
			}
		}
	}

	public void onResult(string s){
       	Debug.Log ("result = " + s);
		// Only onResult runs the callback; onError, onCancel and any unknown string are only
		// logged.
		switch (s) {
		case "onResult":
			if(ShareSuccessCallBack!=null) ShareSuccessCallBack ();
			break;
		case "onError":
			break;
		case "onCancel":
			break;
		}
   	}

    public void WXLoginResult(string s)
    {
        // "|"[0] is the char '|'. On success the payload after it is passed to
        // LoginManager.GetWXToken, and a success with no payload throws IndexOutOfRangeException.
        Debug.Log("WXLoginResult = " + s.Split("|"[0])[0]);

        string[] code = s.Split("|"[0]);

        switch (code[0])
        {
            case "success":
                Debug.Log("成功！");
                LoginManager.GetWXToken(code[1]);
                break;
            case "cancel":
                Debug.Log("取消！");
                break;
            case "denied":
                Debug.Log("拒绝！");
                break;
            case "unknown":
                Debug.Log("未知！");
                break;
        }
    }

    public void QQLoginResult(string s)
    {
		string[] code = s.Split("|"[0]);
        Debug.Log("QQLoginResult = " + code[0]);
		switch(code[0]){
			case "Complete":
			Debug.Log("成功！");
                // The payload is a JSON object with openid, access_token and expires_in. The
                // openid is kept in a static field because QQUserInfoResult later uses it as the
                // userid.
                Dictionary<string, object> obj = Json.Deserialize(code[1]) as Dictionary<string, object>;
                QQopenid = obj["openid"].ToString();
                getQQUserInfo(QQopenid, obj["access_token"].ToString(), obj["expires_in"].ToString());
			break;
			case "Cancel":
			Debug.Log("取消！");
            break;
			case "Error":
			Debug.Log("错误！");
			Debug.Log("code = " + code[1]);
			break;
		}
	}

    public void QQUserInfoResult(string s) {
		string[] code = s.Split("|"[0]);
		switch(code[0]){
			case "Complete":
			Debug.Log("成功！");
			Debug.Log("code = " + code[1]);
                Dictionary<string, object> obj = Json.Deserialize(code[1]) as Dictionary<string, object>;

                Dictionary<string, string> dic = new Dictionary<string, string>();
				// LoginManager.Link receives the keys userid, nickname, headimg and gender, in the
				// same shape as the iOS QQ path builds.
				dic.Add ("userid", QQopenid);
				dic.Add ("nickname", obj["nickname"].ToString());
                // Every occurrence of /40 in the URL is replaced, not only the last one, so a path
                // like a/40/b/40 becomes a/0/b/0.
                dic.Add ("headimg", obj["figureurl_qq_1"].ToString().Replace("/40","/0")); // res/40  res/0
				// 男 gives 1, 女 gives 2, and anything else gives 0.
				switch(obj["gender"].ToString()){
				case "男":dic.Add ("gender", "1");break;
				case "女":dic.Add ("gender", "2");break;
                    default: dic.Add("gender", "0");break;
				}
				LoginManager.Link(dic, Player.LoginType.QQ);
                // The QQ session is ended right after the data is handed to LoginManager.
                logoutQQ();
			break;
			case "Cancel":
			Debug.Log("取消！");
            break;
			case "Error":
			Debug.Log("错误！");
			Debug.Log("code = " + code[1]);
			break;
		}
    }
}
