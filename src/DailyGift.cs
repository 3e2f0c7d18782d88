/*
 * Runs the daily coin gift button for up to 8 gifts, with DailyGiftTime counting the seconds until
 * the next one. On enable, and when GameEventManager.NewPlayer fires, it reads the count and time,
 * from HTTPServer when connected. It then either marks the gift claimable or starts a
 * once-a-second countdown that updates the button, the shop label and GiftDetailCtrl. GetGiftBtn
 * claims through the server and restarts the countdown, and Update plays the Gift animation while
 * a gift waits.
 */
using UnityEngine;

public class DailyGift : MonoBehaviour
{
    private tk2dSpriteAnimator tk2dAnim;
    public TextMesh LeftTime;
    public TextMesh shopLeftTime;
    /// <summary>
    /// Seconds since the last reset of the animation wait; it starts full, so the first play is
    /// immediate.
    /// </summary>
    private float cd = 2f;

    /// <summary>
    /// While set, CheckGift and GetGiftBtn start no new ReduceGiftTime. It is cleared in OnDisable
    /// and when the countdown reaches 0.
    /// </summary>
    public static bool bo_readtime;

    /// <summary>
    /// Coins for the next gift, indexed by the number already claimed. Entry n equals the
    /// GetGiftBtn amount for count n+1; for example, 3 claimed shows coin_list[3] = 25, paid as
    /// case 4.
    /// </summary>
    private int[] coin_list = new int[8] { 10, 15, 20, 25, 35, 45, 65, 85 };

    /// <summary>
    /// True while a gift can be claimed; GetGiftBtn and Update read it.
    /// </summary>
    public static bool bo_get = false;
    void Awake()
    {
        tk2dAnim = GetComponent<tk2dSpriteAnimator>();
    }

    void OnEnable()
    {
        GameEventManager.NewPlayer += CheckDailyGift;
        CheckDailyGift();
    }
    void OnDisable()
    {
        GameEventManager.NewPlayer -= CheckDailyGift;
        bo_readtime = false;
    }

    /// <summary>
    /// Offline, it uses the stored count and time. Connected, it refreshes both from the server and
    /// continues in CheckGift.
    /// </summary>
    private void CheckDailyGift()
    {
        bo_get = false;
        if (!GameManager.isConnect)
        {
            if (GameManager.DailyGiftNum < 8)
            {
                renderer.enabled = true;
                if (GameManager.DailyGiftTime == 0)
                {
                    bo_get = true;
                    LeftTime.text = "免费金币";
                    shopLeftTime.text = "免费金币";
                    GiftDetailCtrl.leftTime = "免费金币";
                }
                else
                {
                    if (!bo_readtime)
                    {
                        bo_readtime = true;
                    }
                }
            }
            else
            {
                CancelInvoke("ReduceGiftTime");
                LeftTime.text = "免费金币";
                shopLeftTime.text = "免费金币";
                GiftDetailCtrl.leftTime = "免费金币";
            }
        }
        else
        {
            HTTPServer.DailyGift(delegate(DataArgs da)
            {
                GameManager.DailyGiftNum = int.Parse(da.dailygiftnum);
                GameManager.DailyGiftTime = int.Parse(da.dailygifttime);
                LogMgr.Log("DailyGiftNum " + GameManager.DailyGiftNum);
                LogMgr.Log("DailyGiftTime " + GameManager.DailyGiftTime);
                CheckGift();
            });
        }
    }
    /// <summary>
    /// Applies the server values. Below 8 gifts with time 0 the gift is claimable; otherwise a
    /// 1-second countdown starts unless one is flagged. At 8 the labels show 明日领取. Only this method
    /// and GetGiftBtn start the ReduceGiftTime repeat.
    /// </summary>
    private void CheckGift()
    {
        bo_get = false;
        if (GameManager.DailyGiftNum < 8)
        {
            renderer.enabled = true;
            if (GameManager.DailyGiftTime == 0)
            {
                bo_get = true;
                LeftTime.text = "免费金币";
                shopLeftTime.text = "免费金币";
                GiftDetailCtrl.leftTime = "免费金币";
            }
            else
            {
                if (!bo_readtime)
                {
                    bo_readtime = true;
                    CancelInvoke("ReduceGiftTime");
                    InvokeRepeating("ReduceGiftTime", 0f, 1f);
                }
            }
        }
        else
        {
            CancelInvoke("ReduceGiftTime");
            LeftTime.text = "明日领取";
            shopLeftTime.text = "明日领取";
            GiftDetailCtrl.leftTime = "明日领取";
        }
    }

    /// <summary>
    /// Called once a second by InvokeRepeating. It decrements the time and formats minutes:seconds,
    /// so 125 becomes 124 and shows 02:04. At 0 it marks the gift claimable, clears bo_readtime and
    /// cancels itself.
    /// </summary>
    private void ReduceGiftTime()
    {
        if (GameManager.DailyGiftTime == 0)
        {
            bo_get = true;
            LeftTime.text = "免费金币";
            shopLeftTime.text = "免费金币";
            GiftDetailCtrl.leftTime = "免费金币";
            bo_readtime = false;
            CancelInvoke("ReduceGiftTime");
        }
        else
        {
            GameManager.DailyGiftTime--;
            int m = GameManager.DailyGiftTime / 60;
            int s = GameManager.DailyGiftTime - m * 60;
            LeftTime.text = m.ToString("00") + ":" + s.ToString("00");
            shopLeftTime.text = m.ToString("00") + ":" + s.ToString("00");
            GiftDetailCtrl.leftTime = m.ToString("00") + ":" + s.ToString("00");
            RefreshTips();
        }
    }

    /// <summary>
    /// While a gift is claimable and idle, the icon flips X and plays Gift. cd resets only when the
    /// flip leaves x negative, so after each 2-second wait the animation plays twice back to back,
    /// once each way.
    /// </summary>
    private void Update()
    {
        if (GameManager.DailyGiftNum < 8)
        {
            if (bo_get && !tk2dAnim.IsPlaying("Gift"))
            {
                if (cd < 2f)
                {
                    cd += Time.deltaTime;
                }
                else
                {
                    transform.SetLocalScaleX(transform.localScale.x * -1);
                    tk2dAnim.Play("Gift");
                    if (transform.localScale.x < 0)
                    {
                        cd = 0f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Offline, or when not yet claimable, it only shows a tip; the not-claimable tip appears only
    /// if the icon is visible. When claimable, it claims on the server, which returns the new
    /// count, time and gold, and the coin tip is looked up from the new count. When connected, the
    /// GiftDetail scene is closed in either case.
    /// </summary>
    public void GetGiftBtn()
    {
        if (!GameManager.isConnect)
        {
            GameManager.Instance.Tips.SetText((int)TipName.无互动);
        }
        else
        {
            if (!bo_get)
            {
                if (renderer.enabled)
                {
                    GameManager.Instance.Tips.SetText((int)TipName.补偿金币);
                }
            }
            else
            {
                HTTPServer.GetDailyGift(delegate(DataArgs da)
                {
                    GameManager.DailyGiftNum = int.Parse(da.dailygiftnum);
                    GameManager.DailyGiftTime = int.Parse(da.dailygifttime);
                    GameManager.CoinNum = da.dataPlayer.gold;

                    int coin = 0;
                    bo_get = false;
                    cd = 2f;
                    // The amount is keyed to the count after claiming: count 1 pays 10 and count 8
                    // pays 85. Other counts show no tip.
                    switch (GameManager.DailyGiftNum)
                    {
                        case 1: coin = 10; break;
                        case 2: coin = 15; break;
                        case 3: coin = 20; break;
                        case 4: coin = 25; break;
                        case 5: coin = 35; break;
                        case 6: coin = 45; break;
                        case 7: coin = 65; break;
                        case 8: coin = 85; break;
                        default: break;
                    }

                    if (coin != 0)
                    {
                        GameManager.Instance.Tips.SetText((int)TipName.获得金币奖励, coin);
                    }


                    if (GameManager.DailyGiftNum < 8)
                    {
                        renderer.enabled = true;
                        if (!bo_readtime)
                        {
                            bo_readtime = true;
                            InvokeRepeating("ReduceGiftTime", 0f, 1f);
                        }
                    }
                    else
                    {
                        CancelInvoke("ReduceGiftTime");
                        LeftTime.text = "明日领取";
                        shopLeftTime.text = "明日领取";
                        GiftDetailCtrl.leftTime = "明日领取";
                    }
                });
            }

            GameManager.Instance.CloseScene(GameManager.SceneName.GiftDetail);
        }
    }


    /// <summary>
    /// Fills GiftDetailCtrl's coin and tip text for the next gift; the range check keeps coin_list
    /// from being read past index 7.
    /// </summary>
    public void RefreshTips()
    {
        if (GameManager.DailyGiftNum >= 0 && GameManager.DailyGiftNum < 8)
        {
            GiftDetailCtrl.coinNum_text = coin_list[GameManager.DailyGiftNum].ToString();
        }
        else
        {
            GiftDetailCtrl.coinNum_text = "0";
        }
        
        if (GameManager.DailyGiftNum >= 8)
        {
            GiftDetailCtrl.tips_text = GameManager.isConnect ? "明天继续送金币!不见不散哦!" : "联网可领取金币哦!";
            return;
        }
        else
        {
            // A countdown showing 00:00 also counts as claimable here.
            if (LeftTime.text.Equals("免费金币") || LeftTime.text.Equals("00:00"))
            {
                GiftDetailCtrl.tips_text = "点击领取免费金币";
            }
            else
            {
                GiftDetailCtrl.tips_text = LeftTime.text + "分钟之后可领取" + coin_list[GameManager.DailyGiftNum] + "金币";
            }
        }
        GiftDetailCtrl.RefreshTips();
    }


    /// <summary>
    /// Opens the gift detail only when connected and the count is not 8.
    /// </summary>
    private void GetDailyGift()
    {
        if (!GameManager.isConnect)
        {
            GameManager.Instance.Tips.SetText((int)TipName.无互动);
        }
        else
        {
            if (GameManager.DailyGiftNum == 8)
            {
                GameManager.Instance.Tips.SetText((int)TipName.VIDEOFINISH);
            }
            else
            {
                GameManager.Instance.OpenScene(GameManager.SceneName.GiftDetail);
                RefreshTips();
            }
        }
        
    }

    /// <summary>
    /// Plays the button sound only when the icon is shown.
    /// </summary>
    private void BtnDown()
    {
        if (renderer.enabled)
        {
            MusicCtrl.Instance.Play(Music_Type.Btn_Down);
        }
    }

    private void Close()
    {
        GameManager.Instance.CloseScene(GameManager.SceneName.GiftDetail);
    }
}
