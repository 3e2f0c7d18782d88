/*
 * Acts as one Unity component that the rest of the game calls, mostly through static methods, for
 * sharing, login, payment, analytics, BI reporting and ads. Awake stores the component in instance
 * and attaches the Android, social and SDK helper components. requestBIData and GetNetType reach
 * the component through instance, so they depend on Awake having run. Login and payment calls set
 * GameManager fields and then hand off to MyMSdk.instance. Analytics wrappers report to the TDM
 * data master, and for events, tasks, logins and payments to ReYun as well. Ad and login-data
 * calls invoke methods on the current Android activity through JNI.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TDM;
using Leap;
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;

public class LORVOTEC : MonoBehaviour
{
    /// <summary>
    /// Used as the share link in Share and as the page opened by GoPrise. Share3 and requestBIData
    /// declare their own url, which hides this constant inside those methods.
    /// </summary>
    private const string url = "http://a.app.qq.com/o/simple.jsp?pkgname=com.belvinia.sixcorner";
    /// <summary>
    /// Set in Awake. requestBIData and GetNetType dereference it, so calling them before Awake
    /// throws a NullReferenceException.
    /// </summary>
    public static LORVOTEC instance;
    private static Action availableVideo;


    public static int TJPayChannel;

    /// <summary>
    /// Share and Share3 each pick one of these entries uniformly at random as the share
    /// description.
    /// </summary>
    public string[] ShareTexts = new string[] {
        "这游戏有剧毒！＃六角拼拼＃，可以玩到地老天荒！不能就我一个人中毒！哈哈哈哈",
        "给你们安利一个超好玩的游戏，＃六角拼拼＃，在它面前什么2048简直弱爆了，哈哈哈哈！",
        "啊哈哈哈哈，上厕所千万别玩这游戏，＃六角拼拼＃但还是要安利给你们！",
        "这游戏可以玩到世界尽头 ＃六角拼拼＃，安利给大家 ！一定要玩！哈哈哈",
        "给你们安利一个超好玩的游戏，＃六角拼拼＃风靡朋友圈，明星都在玩的游戏！",

        "＃六角拼拼＃ 超好玩的游戏，刚刚完成了精彩的一局 ",
        "＃六角拼拼＃ 本以为这只是普通的消除游戏，呵呵~没想到居然会上瘾",
        "＃六角拼拼＃ 知道我最近为什么会失联吗？因为这游戏有毒",
        "＃六角拼拼＃ 完全没想到，我会对消除游戏会上瘾！呵呵，戒不掉的爱",
        "＃六角拼拼＃ 背着火腿去旅行，不如带着六角拼拼边走边玩",
        "＃六角拼拼＃ 全世界都在玩的游戏，这才是女神标配",
        "＃六角拼拼＃ 忍不住推荐一款游戏啊，这个游戏上瘾，玩了还想玩！",
        "＃六角拼拼＃ 超提神的创意消除游戏，根本停不下来，还来下载？！",
        "＃六角拼拼＃ 嗨，你真幸运发现了一个六角拼拼的lucy邀请函，请领取",
        "＃六角拼拼＃ 女神都在玩的游戏。",
    };
    public static string reyunAppVersion = "1.5.3";
    /// <summary>
    /// Runs when the component loads. It registers the instance, removes the share image left by a
    /// previous run, starts ReYun tracking, then adds three helper components to this same
    /// GameObject.
    /// </summary>
    void Awake()
    {
        instance = this;

        //每次启动，将已经存在的分享图片删除掉
        if (System.IO.File.Exists(Application.persistentDataPath + "/icon.png"))
        {
            System.IO.File.Delete(Application.persistentDataPath + "/icon.png");
        }

        ReYunGame.Instance.Game_Init("YOUR_REYUN_APP_KEY", "LJPP_WeChatGameCenter");

        // These components are added to this GameObject, so they are destroyed along with it.
        gameObject.AddComponent<LORVOTEC_Android>();
        gameObject.AddComponent<MySocial>();
        gameObject.AddComponent<MyMSdk>();

    }
    /// <summary>
    /// Ends the TalkingData session when this object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        TalkingDataGA.OnEnd();
    }

    public static void Init()
    {
        GetSystemInfo.Init();
    }



    /// <summary>
    /// Sends a random description with the fixed link to the Android layer and passes cb along. It
    /// then records a StartShare event in both Umeng and TalkingData as soon as the share is
    /// requested.
    /// </summary>
    public void Share(System.Action cb)
    {
        // With int arguments the upper bound is excluded. With the 15 entries above, the index
        // runs from 0 to 14.
        string descritpion = ShareTexts[UnityEngine.Random.Range(0, ShareTexts.Length)];
        LORVOTEC_Android.Share(descritpion, url, cb);

        Umeng.Analytics.Event("StartShare");
        TalkingDataGA.OnEvent("StartShare");
    }

    /// <summary>
    /// Uses the same random description as Share, but with a caller-supplied title, image and link,
    /// and records no analytics events.
    /// </summary>
    public void Share3(string title, Texture2D icon, string url, System.Action cb)
    {
        string descritpion = ShareTexts[UnityEngine.Random.Range(0, ShareTexts.Length)];
        LORVOTEC_Android.Share3(title, descritpion, icon, url, cb);
    }

    /// <summary>
    /// Calls cb at once with the Android layer's answer on whether a video is available.
    /// </summary>
    public static void PrepareVideo(System.Action<bool> cb, Action todo)
    {
        cb(LORVOTEC_Android.IsVideoAvaiable());
    }
    public static void PlayVideo()
    {
    }
    public static void PlayBanner(bool show)
    {
        LORVOTEC_Android.PlayBanner(show);
    }
    public static void PlayInterstitial(bool show = false, System.Action<bool> onShow = null)
    {

    }
    //---------------------------------------------------------

    public static void OpenWX()
    {
        // Opens WeChat through MySocial, then logs GZWX_GZAN to both Umeng and TalkingData.
        MySocial.openWX();
        Umeng.Analytics.Event("GZWX_GZAN");
        TalkingDataGA.OnEvent("GZWX_GZAN");
    }
    public static void CopyText(string text)
    {

        MySocial.copyText(text);
    }

    public static void GoPrise()
    {
        // 好评: 打开应用商店页
        Application.OpenURL(url);
    }

    //-------------------------------------------------------


    public static void LoginWX()
    {

        // Each public login entry delegates to a Leap variant, which adjusts GameManager state
        // before the MyMSdk call.
        LeapLoginWX();


    }
    public static void LoginQQ()
    {

        LeapLoginQQ();


    }
    public static void LoginGuest()
    {
        LeapLoginGuest();

    }
    public static void LoginOut()
    {
        MyMSdk.instance.LoginOut();
    }
    public static bool IsGuest()
    {
        // Compares the stored LoginType case-sensitively with Guest. A missing key returns the
        // default value and does not count as a guest.
        return PlayerPrefs.GetString("LoginType").Equals("Guest");
    }

    //----------------------------------------------------
    public static void BIInit() {
    }

    /// <summary>
    /// Builds one equipment record for an app open, serializes it to JSON and sends it as a query
    /// string to BI.TrackingUrl. The send runs as a coroutine on instance.
    /// </summary>
    public static void requestBIData(string udid, string ratio, string phone, string system) {
        // Formatting date and time around a single space and splitting on it puts the yyyy-MM-dd
        // part in [0] and the HH:mm:ss part in [1], both in local time. These fill eqDate, eqTime
        // and the ds parameter.
        String[] eqdatatime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss").Split(' ');
        Dictionary<string, object> eqData = new Dictionary<string, object>();
        eqData.Add("userId", "player");
        eqData.Add("udid", udid);
        eqData.Add("equipment", "early");
        eqData.Add("kingdom", "open_app");
        eqData.Add("phylum", string.Empty);
        eqData.Add("classfield", string.Empty);
        eqData.Add("family", string.Empty);
        eqData.Add("genus", string.Empty);
        eqData.Add("value", string.Empty);
        eqData.Add("simulator", string.Empty);
        eqData.Add("clientVersion", "1.5.2");
        eqData.Add("ratio", ratio);
        eqData.Add("phone", phone);
        eqData.Add("system", system);
        eqData.Add("eqDate", eqdatatime[0]);
        eqData.Add("eqTime", eqdatatime[1]);
        eqData.Add("extra", "ip:" + GetLocalIp());

        // snid stays 999 on Windows and on any platform not listed, and those platforms add no
        // creative key. Android gives 34 and creative android; iOS gives 11 and creative ios.
        String snid = "999";
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsPlayer:
                break;
            case RuntimePlatform.Android:
                eqData.Add("creative", "android");
                snid = "34";
                break;
            case RuntimePlatform.IPhonePlayer:
                eqData.Add("creative", "ios");
                snid = "11";
                break;
        }

        // The JSON is URL-escaped so that its quotes, braces and spaces survive inside the query
        // string.
        string url = BI.TrackingUrl + "?snid=" + snid + "&gameid=177&metric=Equipment&clientid=0&ds=" + 
                eqdatatime[0] + "&jsonString=" + WWW.EscapeURL(MiniJSON.Json.Serialize(eqData));


        instance.StartCoroutine(waitBIData(url));
    }              

    /// <summary>
    /// Repeats the same GET until a response body contains the status marker. Both network errors
    /// and any other body start a new request at once, with no wait and no attempt limit.
    /// </summary>
    static IEnumerator waitBIData(string url) {
        Debug.Log(url);
        while (true) {
            WWW www = new WWW(url);
            // Suspends the coroutine until the request completes, so error and text are filled
            // before they are read.
            yield return www;
            if(www.error != null) {
                Debug.Log(www.error);
            }
            else {
                Debug.Log(www.text);
                // This is a plain case-sensitive substring check on the marker text.
                if(www.text.Contains("status:SECCESS")) {
                    break;
                }
            }
        }
        Debug.Log("status:SECCESS");
    }

    /// <summary>
    /// Returns the first address the host name resolves to, which can be IPv4 or IPv6 depending on
    /// list order. A failed lookup or an empty list throws, and then requestBIData sends nothing.
    /// </summary>
    static string GetLocalIp() {
        string hostName = Dns.GetHostName(); //获取本机名  
        IPHostEntry localhost = Dns.GetHostEntry(hostName);
        IPAddress localaddr = localhost.AddressList[0];
        return localaddr.ToString(); //返回本机IP  
    }

    /// <summary>
    /// Passes the detected network type to netTypeResult, which logs it and reports it through
    /// BI.dau together with GameManager.LocalAccountID.
    /// </summary>
    public static void GetNetType()
    {
        instance.netTypeResult(GetSystemInfo.GetNetworkType());
    }

    public void netTypeResult(string netType)
    {
        Debug.Log("netType=" + netType);
        BI.dau(GameManager.LocalAccountID, netType);
    }

    public static string GetService() {
        // Maps the IMSI reported by GetSystemInfo to an operator name, following the rules in
        // imsiToMBservice.
        string opName = imsiToMBservice(GetSystemInfo.GetIMSI());
        Debug.Log("yuying="+opName);
        return opName;
    }

    // 从中国移动，中国联通，中国电信获取的手机IMSI号前5位如下; China Mobile：46000 46002 46007; China Unicom：46001 46006; China Telecom：46003 46005 46011
    public static string imsiToMBservice(string imsi)
    {
        Debug.Log("imsi=" + imsi);
        // Matching uses whole-string equality, so the input must already be the five-digit prefix.
        // For example, 46002 maps to 移动, while a longer string such as 460021234567890 matches
        // nothing and is returned unchanged. Null returns unknown.
        if (imsi != null)
        {
            if (imsi.Equals("46000") || imsi.Equals("46002") || imsi.Equals("46007"))
            {
                return "移动";
            }
            else if (imsi.Equals("46001") || imsi.Equals("46006"))
            {
                return "联通";
            }
            else if (imsi.Equals("46003") || imsi.Equals("46005") || imsi.Equals("46011"))
            {
                return "电信";
            }
            else
            {
                return imsi;
            }
        }
        return "unknown";
    }

    //-----------充值相关-----------------


    public static void LeapLoginQQ()
    {
        // Clears the cached head image before a QQ login. LeapLoginWX instead keeps it and only
        // logs when it is null.
        GameManager.HeadImage = null;
        MyMSdk.instance.LoginQQ();
    }
    public static void LeapLoginWX()
    {
        if (GameManager.HeadImage == null)
        {
			LogMgr.Log("HeadImage  null");
		}        
        MyMSdk.instance.LoginWX();
    }
    
    public static void LeapLoginGuest()
    {
        // When offline, the guest id replaces LocalAccountID before the SDK call, and the head
        // image is cleared in every case.
        if(!GameManager.isConnect)
        {
            GameManager.LocalAccountID = GameManager.LocalGuestAccountID;
        }
        GameManager.HeadImage = null;
        MyMSdk.instance.LoginGuest();
    }

    /// <summary>
    /// Restarts login for a remembered channel. Both WeChat kinds go through LeapLoginWX, and Guest
    /// goes through LoginGuest, which calls LeapLoginGuest. Any other value does nothing.
    /// </summary>
    public static void AutoLogin(ChannelType ct)
    {
        switch (ct)
        {
            case ChannelType.QQ:
				LeapLoginQQ();
                break;
            case ChannelType.Wechat:
            case ChannelType.WechatByQR:
				LeapLoginWX();
                break;
            case ChannelType.Guest:
				LoginGuest();
                break;
        }

    }

    public static void LeapPay(uint cny_, System.Action paycallback = null)
    {
        // A null callback leaves MyMSdk.paycallback as it was, so a callback stored by an earlier
        // purchase stays set.
        if (paycallback != null)
            MyMSdk.paycallback = paycallback;
        MyMSdk.instance.Buy(cny_);
    }
    //---------------------------------------


    public static void TJEventsSetLog(TLogPriority tlp_)
    {
        ITDataMaster.Instance.SetLogLevel(tlp_);
    }
    /// <summary>
    /// 自定义（通用）事件量度
    /// </summary>
    /// <param name="eventName_">事件名称，不能为空</param>
    /// <param name="eventInfo_">事件信息</param>
    public static void TJEvents(string eventName_, Dictionary<string, string> eventInfo_ = null)
    {
        // With no info, the data master gets a dictionary holding one entry with an empty key and
        // empty value instead of null. ReYun still receives the caller's argument, which may be
        // null.
        Dictionary<string, string> tempDic = new Dictionary<string, string>();
        if (eventInfo_ == null)
        {
            tempDic.Add(string.Empty, string.Empty);
        }
        else
        {
            // The caller's dictionary is used as is, not copied.
            tempDic = eventInfo_;
        }

        CustomInfo info = new CustomInfo(tempDic);
        ITDataMaster.Instance.ReportEvent(eventName_, info);
        ReYunGame.Instance.Game_SetEvent(eventName_, eventInfo_);
    }

    /// <summary>
    /// 任务进行（进行中或有进度的任务）事件量度-使用任务开始上报
    /// </summary>
    /// <param name="taskID_">任务标识，不能为空</param>
    public static void TJEventsBegin(string taskID_)
    {
        ITDataMaster.Instance.TaskBegin(taskID_);
        // ReYun receives the task id both as the quest id and as its description.
        ReYunGame.Instance.Game_Quest(taskID_, ReYunGame.QuestStatus.reyun_start, taskID_);
    }

    /// <summary>
    /// 任务进行（进行中或有进度的任务）事件量度-使用任务结束上报
    /// </summary>
    /// <param name="taskID_">任务标识，不能为空</param>
    public static void TJEventsEnd(string taskID_, bool result_ = true, string extendInfo_ = "")
    {
        ITDataMaster.Instance.TaskEnd(taskID_, result_, extendInfo_);

        // result_ and extendInfo_ reach only the data master. ReYun records the quest as done
        // whatever result_ is.
        ReYunGame.Instance.Game_Quest(taskID_, ReYunGame.QuestStatus.reyun_done, taskID_);
    }

    /// <summary>
    /// 用户登陆量度
    /// </summary>
    /// <param name="userId_">用户账号</param>
    /// <param name="nickName_">角色名称</param>
    /// <param name="region_">服务器</param>
    /// <param name="accountType_">账号类型</param>
    /// <param name="userGender_">性别</param>
    /// <param name="age_">年龄</param>
    /// <param name="level_">等级</param>
    public static void TJEventsLogin(string userId_, string nickName_, string region_, int accountType_,
        UserGender userGender_, int age_, int level_)
    {
        UserInfo info = new UserInfo();
        info.UserID = userId_;
        info.NickName = nickName_;
        info.Region = region_;
        info.AccountType = accountType_;
        info.Gender = userGender_;
        info.Age = age_;
        info.Level = level_;

        ITDataMaster.Instance.ReportLogin(info);
        // ReYun gets a fixed gender and version string instead of userGender_, and age converted
        // to text. region_ and accountType_ go only to the data master.
        ReYunGame.Instance.Game_Login(userId_, ReYunGame.Gender.reyun_o, age_.ToString(), "1.5.3", level_, nickName_);
    }

    /// <summary>
    /// 用户登出量度
    /// </summary>
    public static void TJEventsLogout()
    {
        ITDataMaster.Instance.ReportLogout();
    }

    /// <summary>
    /// 充值事件
    /// </summary>
    /// <param name="orderId_">订单号</param>
    /// <param name="itemId_">物品ID</param>
    /// <param name="itemAmount_">物品数量</param>
    /// <param name="itemSum_">物品现存数量</param>
    /// <param name="payChannel_">支付渠道</param>
    /// <param name="expense_">消费金额</param>
    /// <param name="currencyType_">货币类型</param>
    /// <param name="scene_">产生场景</param>
    public static void TJEventsPay(string orderId_, string itemId_, int itemAmount_, int itemSum_,
        int payChannel_, double expense_, string currencyType_, string scene_)
    {
        ITDataMaster.Instance.ReportPay(orderId_, itemId_, itemAmount_, itemSum_, payChannel_,
            expense_, currencyType_, scene_);
        // ReYun always receives currency CNY. The amount goes in as float twice and as a truncated
        // int once, so 6.5 becomes 6.5, 6.5 and 6. payChannel_ is sent as its decimal text.
        ReYunGame.Instance.Game_SetPayment(orderId_, payChannel_.ToString(), "CNY", (float)expense_, (float)expense_, "coin", (int)expense_, 0);
    }

    /// <summary>
    /// 物品购买事件量度
    /// </summary>
    /// <param name="itemID_">物品ID</param>
    /// <param name="itemAmount_">物品数量</param>
    /// <param name="itemSum_">物品现存数量</param>
    /// <param name="sourceItem_">来源物品</param>
    /// <param name="sourceAmount_">来源物品数量</param>
    /// <param name="sourceRemain_">来源物剩余数量</param>
    /// <param name="scene_">场景</param>
    public static void TJEvents(string itemID_, int itemAmount_, int itemSum_, string sourceItem_,
        int sourceAmount_, int sourceRemain_, string scene_)
    {
        // The TJEvents overloads are told apart only by parameter types and order. This
        // seven-argument one reports a purchase, and it and the next three report to the data
        // master only, not to ReYun.
        ITDataMaster.Instance.ReportBuy(itemID_, itemAmount_, itemSum_, sourceItem_, sourceAmount_, sourceRemain_, scene_);
    }

    /// <summary>
    /// 物品消费事件量度
    /// </summary>
    /// <param name="itemID_">物品ID</param>
    /// <param name="itemAmount_">物品数量</param>
    /// <param name="itemRemain_">物品剩余数量</param>
    /// <param name="scene_">场景</param>
    public static void TJEvents(string itemID_, int itemAmount_, int itemRemain_, string scene_)
    {
        ITDataMaster.Instance.ReportConsume(itemID_, itemAmount_, itemRemain_, scene_);
    }

    /// <summary>
    /// 获取奖励事件量度
    /// </summary>
    /// <param name="itemID_">物品ID</param>
    /// <param name="scene_">场景</param>
    /// <param name="itemAmount_">奖励数量</param>
    /// <param name="itemSum_">物品现存数量</param>
    public static void TJEvents(string itemID_, string scene_, int itemAmount_, int itemSum_)
    {
        // scene_ comes second in this signature, which distinguishes it from the consume overload
        // of (string, int, int, string). It is passed last to ReportReward.
        ITDataMaster.Instance.ReportReward(itemID_, itemAmount_, itemSum_, scene_);
    }

    /// <summary>
    /// 升级事件量度
    /// </summary>
    /// <param name="level_">等级</param>
    /// <param name="scene_">场景</param>
    public static void TJEvents(int level_, string scene_)
    {
        ITDataMaster.Instance.ReportUpgrade(level_, scene_);
    }

 
    //广告
    public static void InitAdSdk(string appVersion, string appPlatId)
    {
        // Calls initAdSdk on the current Android activity with both strings. The using blocks
        // dispose the Java class and object references afterwards. The login-data and ad methods
        // below follow the same pattern.
        using (var cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var jo = cls.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                Debug.Log("###initAdSdk");
                jo.Call("initAdSdk", appVersion, appPlatId);
            }
        }
    }

    /// <summary>
    /// Maps channel to an SNS type and app id. QQ gives 0 with channel id 0, WX gives 1 and keeps
    /// the default channel id 1, and Guest gives 2 with channel id 2 and the QQ app id. Any other
    /// string sends empty ids and channel id 1.
    /// </summary>
    public static void setLoginData(string channel, string openId)
    {
        string snsTypeId = string.Empty;
        string appId = string.Empty;
        int channelId = 1;
        switch (channel)
        {
            case "QQ":
                snsTypeId = "0";
                appId = "YOUR_QQ_APP_ID";
                channelId = 0;
                break;
            case "WX":
                snsTypeId = "1";
                appId = "YOUR_WECHAT_APP_ID";
                break;
            case "Guest":
                snsTypeId = "2";
                appId = "YOUR_QQ_APP_ID";
                channelId = 2;
                break;
            
        }
        using (var cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var jo = cls.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                Debug.Log("###setLoginData");
                // The Java method receives three strings followed by an int, in this order.
                jo.Call("setLoginData", snsTypeId, appId, openId, channelId);
            }
        }
    }

    public static void ShowFloatingAdView(bool show)
    {
        using (var cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var jo = cls.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                Debug.Log("###setLoginData");
                // Passes the bool through so the activity can show or hide the floating ad view.
                jo.Call("ShowFloatingAdView", show);
            }
        }
    }

    public static void ShowStartAd()
    {
        using (var cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var jo = cls.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                Debug.Log("###setLoginData");
                jo.Call("ShowStartAdView");
            }
        }
    }

    public static void ShowPauseAd()
    {
        using (var cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var jo = cls.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                Debug.Log("###setLoginData");
                jo.Call("ShowPauseAdView");
            }
        }
    }
}
