/*
 * Start registers Umeng and TalkingData analytics, sets up the Social share keys, then calls
 * GetHZVideo, and OnApplicationPause ends and restarts the TalkingData session. Share and Share3
 * fill in per-platform content and open the share sheet. ShowHZVideo stores a callback that
 * ReceiveHZ runs when a video completes. The availability checks return false, and the
 * interstitial methods do nothing.
 */
using UnityEngine;
using System;

public class LORVOTEC_IOS : MonoBehaviour{

    /// <summary>
    /// Single slot for the reward callback; a completed video takes it out before running it, so it
    /// runs once.
    /// </summary>
    static Action finishtodo = null; 
    /// <summary>
    /// banner是否显示
    /// </summary>
    public static bool showBanner = false;
    /// <summary>
    /// 游戏id
    /// </summary>
    private static string  TDKey = "YOUR_TALKINGDATA_APP_ID";


    /// <summary>
    /// Joined with Version and no separator to form the channel passed to Umeng and TalkingData, so
    /// "apple store" and "1.4.9" give "apple store1.4.9".
    /// </summary>
    private static string ChannelId = "apple store";
    private static string Version = "1.4.9";
    /// <summary>
    /// The target list handed to Social.OpenShareWithImagePath by both Share and Share3.
    /// </summary>
    private static Platform[] platforms = new Platform[] { Platform.SINA, Platform.WEIXIN_CIRCLE, Platform.WEIXIN, Platform.QZONE, Platform.QQ };


    //初始化
    void Start()
    {

        Debug.Log("1111");

        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", ChannelId + Version);
        Debug.Log("76867");
        TalkingDataGA.OnStart(TDKey, ChannelId + Version);

        Debug.Log("879789");

        // The TalkingData account id is the IDFA returned by IOSGetUserInfo.
        TDGAAccount.SetAccount(IOSGetUserInfo.getIDFA());
        Debug.Log("879789");
        Social.SetAppKey("YOUR_UMENG_APP_KEY");
        Social.SetQQAppIdAndAppKey("YOUR_QQ_APP_ID", "YOUR_QQ_APP_KEY");
        Social.SetWechatAppIdAndSecret("YOUR_WECHAT_APP_ID", "YOUR_WECHAT_APP_SECRET");
        Social.SetTargetUrl("http://a.app.qq.com/o/simple.jsp?pkgname=com.example.sixcorner");

        Debug.Log("2222");


        Debug.Log("3333");


        Debug.Log("4444");

        Debug.Log("5555");
        Debug.Log("6666");
        GetHZVideo();
    }

	void Update () {
     
	 }

    //程序切换到后台
    void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("statue" + pauseStatus);
        // Going to the background ends the TalkingData session, and returning starts it again with
        // the same key and channel that Start used.
        if (pauseStatus)
            TalkingDataGA.OnEnd();
        else
        {
            TalkingDataGA.OnStart(TDKey, ChannelId + Version);
            Debug.Log(ChannelId + Version);
        }
    }
    
    /// <summary>
    /// 调用分享
    /// </summary>
    public static void Share(string text, string url, System.Action cb)
    {
        Social.ShareDelegate shareCallback = (Platform platform, int stCode, string errorMsg) =>
        {
            // cb runs only when the platform reports status 200, and any other code just logs
            // errorMsg without calling cb.
            if (stCode == 200)
            {
                Debug.Log("直接分享");
                cb();
            }
            else
            {
                Debug.Log("直接分享" + errorMsg);
            }

        };
        // Every platform shares the result picture that ShareCtrl or BattleBoard captured.
        IOSSDK.SetShareCondition("1");
        // Sina gets text and url joined as its body, and QZone gets them separately, while both
        // WeChat targets and QQ get only the image and title.
        Social.SetPlatformShareContent(Platform.SINA, text + url, ShareCtrl.filename, "六角拼拼", url);
        Social.SetPlatformShareContent(Platform.WEIXIN_CIRCLE, null, ShareCtrl.filename, "六角拼拼", null);
        Social.SetPlatformShareContent(Platform.WEIXIN, null, ShareCtrl.filename, "六角拼拼", null);
        Social.SetPlatformShareContent(Platform.QZONE, text, ShareCtrl.filename, "六角拼拼", url);
        Social.SetPlatformShareContent(Platform.QQ, null, ShareCtrl.filename, "六角拼拼", null);
        Social.OpenShareWithImagePath(platforms, text, ShareCtrl.filename, shareCallback);
    }

    /// <summary>
    /// 调用第三方分享
    /// </summary>
    public static void Share3(string title, string text, Texture2D icon, string url, System.Action cb)
    {

        Social.ShareDelegate shareCallback = (Platform platform, int stCode, string errorMsg) =>
        {
            if (stCode == 200)
            {
                Debug.Log("直接分享");
                cb();
            }
            else
            {
                Debug.Log("直接分享" + errorMsg);
            }

        };
        // The icon is written only when no icon.png exists yet, so later calls reuse the first
        // file even if a different icon is passed.
        if (!System.IO.File.Exists(Application.persistentDataPath + "/icon.png"))
        {
            byte[] bytes = icon.EncodeToPNG();
            System.IO.File.WriteAllBytes(Application.persistentDataPath + "/icon.png", bytes);
        }
        // Share passes "1" here, and Share3 passes "2".
        IOSSDK.SetShareCondition("2");
        Social.SetPlatformShareContent(Platform.SINA, text + url, Application.persistentDataPath + "/icon.png", title, url);
        Social.SetPlatformShareContent(Platform.WEIXIN_CIRCLE, text, Application.persistentDataPath + "/icon.png", text, url);
        Social.SetPlatformShareContent(Platform.WEIXIN, text, Application.persistentDataPath + "/icon.png", title, url);
        Social.SetPlatformShareContent(Platform.QZONE, text, Application.persistentDataPath + "/icon.png", title, url);
        Social.SetPlatformShareContent(Platform.QQ, text, Application.persistentDataPath + "/icon.png", title, url);
        Social.OpenShareWithImagePath(platforms, text, Application.persistentDataPath + "/icon.png", shareCallback);
      
    }

    /********播放banner开关************/
    public static void PlayBanner(bool show)
    {
        // Only stores the flag; nothing in this method shows or hides a banner.
        showBanner = show;
    }



    /// <summary>
    /// 视频完成时的管理
    /// </summary>
    void ReceiveHZ(string state, string tag)
    {
        // Any other state is ignored, and tag is never read.
        if (state.Equals("incentivized_result_complete"))
        {
            //完成
            Debug.Log("视频播放完成，现在取下次视频");
            Action todo = finishtodo;
            finishtodo = null;
            if (todo != null)
                todo();
        }
    }


    /// <summary>
    /// banner完成时管理
    /// </summary>
    void ReceiveHZBanner(string state, string tag)
    {
        if (state.Equals("loaded"))
        {
            Debug.Log("bannerjiajiahao");
            // Passes the stored flag back to PlayBanner, which leaves showBanner as it was.
            PlayBanner(showBanner);     

        }
    }

    /// <summary>
    /// 强制取视频
    /// </summary>
    public static void GetHZVideo()
    {
        Debug.Log("HeyzapAds.Fetch");
    }



    /// <summary>
    /// 显示视频，播放完成时调整广告释放
    /// </summary>
    public static void ShowHZVideo(Action ac)
    {
        // A non-null callback replaces any waiting one, so only the latest runs at the next
        // completion, while null leaves the waiting one in place.
        if (ac != null)
            finishtodo = ac;
    }


	/// <summary>
	/// Always false, so callers never see an incentivized video as ready.
	/// </summary>
	public static bool IsHZIncentivizedAvailable(){
		return false;
	}

	/// <summary>
	/// Always false, so callers never see an interstitial as ready.
	/// </summary>
	public static bool IsHZInterstitialAvailable(){
		return false;
	}
    /// <summary>
    /// 获得中动
    /// </summary>
    public static void Getinterstitial()
    {
    }

    /// <summary>
    /// 播放中动
    /// </summary>
    public static void ShowInterstitial ()
	{

	}
 
}
