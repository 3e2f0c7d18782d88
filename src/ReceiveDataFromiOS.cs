/*
 * A Unity component for the iOS side that starts QQ and WeChat authorization and turns their
 * results into calls on LoginManager. It also wraps two ad-readiness checks and a stored video
 * reward callback. The QQ path maps the returned JSON into the same userid, nickname, headimg and
 * gender dictionary that the Android QQ path builds. Instance is set in Awake, and the readiness
 * checks report through the caller's callback.
 */
using UnityEngine;
using System;
using MiniJSON;
using System.Collections.Generic;

public class ReceiveDataFromiOS : MonoBehaviour
{
    int tempMode;

    public static ReceiveDataFromiOS Instance = null;

    public static Action finishYumiVideoCallBack;
    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// IOSSDK calls this with the user id and the QQ profile JSON. The parsed object must contain
    /// gender, nickname and figureurl_qq_1, or the indexer throws KeyNotFoundException.
    /// </summary>
    static void ReceiveQQDataFromiOS(String usid, String QQData)
    {
        Debug.Log("uqweioqweuuhu" + QQData);
        // Data that is not JSON as it comes (its quotes escaped) has every backslash removed before parsing.
        if (!(Json.Deserialize(QQData) is Dictionary<string, object>)) QQData = QQData.Replace("\\", string.Empty);
        Debug.Log(QQData);
        Dictionary<string, object> obj = Json.Deserialize(QQData) as Dictionary<string, object>;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        switch (obj["gender"].ToString())
        {
            case "男": 
                dic.Add("gender", "1"); 
                break;
            case "女": 
                dic.Add("gender", "2"); 
                break;
            default: 
                dic.Add("gender", "0"); 
                break;
        }
        // Unlike the Android path, userid comes straight from usid, not from a stored openid.
        dic.Add("userid", usid);
        dic.Add("nickname", obj["nickname"].ToString());
        dic.Add("headimg", obj["figureurl_qq_1"].ToString().Replace("/40","/0"));
        foreach (KeyValuePair<string, string> kv in dic)
        {
            Debug.Log("---------"+kv.Key+":"+kv.Value);
        }
        LoginManager.Link(dic, Player.LoginType.QQ);
    }

    /// <summary>
    ///获取QQ授权
    /// </summary>
    public static void GetAuthorize()
    {
        IOSSDK.GetQQAuthorize(ReceiveQQDataFromiOS);

    }

    public static void GetWxAuthorize()
    {
        Social.Authorize(Platform.WEIXIN, (platform, stCode, usid, token) => {
                                // Status 200 counts as authorized, and the token and usid then go
                                // to LoginManager.GetWXUserInfo. Any other status is only logged.
                                if (stCode == 200)
				{
                    Debug.Log("授权成功usid:" + usid);
                    LoginManager.GetWXUserInfo(token, usid);
				}
				else
				{
                    Debug.Log("授权失败");
				}
			});
    }

    /// <summary>
    /// IOS给安卓的多盟视频是否已准备
    /// </summary>
    public void DuomengADReady(System.Action<bool> cb)
    {
        IOSSDK.IsDuoReady( (stCode) =>
                           {
                                // 1 reports ready and 2 reports not ready. 3 and any other status
                                // only log, so cb is never called for them.
                                if (stCode == "1")
                                {
                                    Debug.Log("ADS is ready");
                                    if(cb!=null) cb(true);
                                }
                                else if (stCode == "2")
                                {
                                    if(cb!=null) cb(false);
                                    Debug.Log("ADS is download");
                                }
                                else if (stCode == "3")
                                {
                                    Debug.Log("No ads Available");
                                }
                            }
                            );
    }

    public void YumiInterstitalinit()
    {
    }

    public void YumiPresentInter()
    {
    }

    /// <summary>
    /// Only stores the reward callback. FinishYumiVideoCallBack takes it out and runs it once.
    /// </summary>
    public void YumiVideoPlay(System.Action a){
        finishYumiVideoCallBack = a;
    }

    public void FinishYumiVideoCallBack(){
        // The slot is emptied before the call, so if the callback calls YumiVideoPlay again, the
        // new callback survives.
        Action a = finishYumiVideoCallBack;
        finishYumiVideoCallBack = null;
        if(a!=null) a (); //视频结束回调 用来发奖
    }

    /// <summary>
    /// IOS给安卓的有米视频是否已准备
    /// </summary>
    public void YumiADReady(System.Action<bool> cb)
    {
        IOSSDK.IsYuADReady((stCode) => {
            // Only 1 and 2 reach cb; other statuses give no answer at all.
            if (stCode == "1")
            {
                Debug.Log("YumiAD is ready");
                if (cb != null) cb(true);
            }
            else if (stCode == "2")
            {
                if (cb != null) cb(false);
                Debug.Log("YumiAD not Available");
            }
        }
                            );
    }

    public void ChanceInterShow()
    {
        Debug.Log("ChanceInterShow");
    }
}
