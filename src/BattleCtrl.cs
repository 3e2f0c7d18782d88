/*
 * Runs a two-player turn-based battle: it tracks both players' HP and animates their health bars,
 * times each turn, watches the connection, and ends the match. OnEnable builds the map through
 * GameManager and calls Initial, which resets scores and HP. Begin runs half a second later, sets
 * bo_Start and picks the first player at random. Each assignment to bo_MyTurn restarts the
 * ReadTime coroutine, which ends with ChangeTurn, so turns chain until one HP setter reaches zero
 * or a connection timer runs out and calls GameOver. TurnNum and bo_Start are static and are also
 * read by RandomHex.
 */
using UnityEngine;
using System.Collections;
using DedicatedData;
using System;
using ConfigXml;
using NGUISetting;
using UI = UnityEngine.UI;

public class BattleCtrl : MonoBehaviour {
    //单例
    public static BattleCtrl Instance;
    //玩家
    public static int InitHP = 100;
    public Transform Player1;
    public Transform Player2;
    public UI.Image P1HeadIm;
    public TextMesh T_P1hp;
    public TextMesh T_P2hp;
    /// <summary>
    /// Index 0 is the bar set at once by the HP setters; index 1 is the trailing bar that CheckHP
    /// tweens toward it.
    /// </summary>
    public tk2dClippedSprite[] HpClipped1;
    public tk2dClippedSprite[] HpClipped2;
    public int p1hp;
    public int p2hp;
    public int P1Hp
    {
        get { return p1hp; }
        set
        {
            // Clamped so overkill stays at zero: 10 HP minus 20 gives 0, not -10.
            p1hp = Mathf.Max(value,0);
            T_P1hp.text = p1hp.ToString();
            HpClipped1[0].ClipRect = new Rect(0,0,(float)p1hp / (float)InitHP,1);
            // Cancelling first means several hits within 0.3 s start only one trailing tween.
            CancelInvoke("CheckHP");
            Invoke("CheckHP",0.3f);
            // Zero HP ends the match only while bo_Start is set, and GameOver clears bo_Start, so
            // a later zero does not end it twice.
            if(p1hp == 0 && bo_Start)
            {
                GameOver(false);
            }
        }
    }
    public int P2Hp
    {
        get { return p2hp; }
        set
        {
            p2hp = Mathf.Max(value,0);
            T_P2hp.text = p2hp.ToString();
            // The P2 bar empties from its left edge: at 60 HP the rect starts at x = 0.4 and keeps
            // width 1.
            HpClipped2[0].ClipRect = new Rect(1 - (float)p2hp / (float)InitHP, 0, 1, 1);
            CancelInvoke("CheckHP");
            Invoke("CheckHP", 0.3f);
            if (p2hp == 0 && bo_Start)
            {
                GameOver(true);
            }
        }
    }
    //血条的变换进度
    void CheckHP()
    {
        // Each trailing bar tweens from its own value to the front bar's value over 0.5 s, and
        // iTween calls CheckHp1 or CheckHp2 with each step.
        if(HpClipped1[1].ClipRect.width != HpClipped1[0].ClipRect.width)
        {
            iTween.ValueTo(gameObject,iTween.Hash("from", HpClipped1[1].ClipRect.width,"to", HpClipped1[0].ClipRect.width,"time",0.5f,"onupdate","CheckHp1"));
        }
        if (HpClipped2[1].ClipRect.x != HpClipped2[0].ClipRect.x)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", HpClipped2[1].ClipRect.x, "to", HpClipped2[0].ClipRect.x, "time", 0.5f, "onupdate", "CheckHp2"));
        }
    }
    //P1进度
    void CheckHp1(float value)
    {
        HpClipped1[1].ClipRect = new Rect(0, 0, value, 1);
    }
    //P2进度
    void CheckHp2(float value)
    {
        HpClipped2[1].ClipRect = new Rect(value, 0, 1, 1);
    }

    public BattlePlayer BP;
    public RandomHex rh,rh2;
    public GameObject HexCircle, HexCircle2;
    public Transform MapCollection;
    /// <summary>
    /// Reset in Initial and increased by ChangeTurn; RandomHex.Appear uses it to widen the range of
    /// numbers it deals in battle.
    /// </summary>
    public static int TurnNum;
    /// <summary>
    /// Seconds of disconnection allowed for the whole match; Update counts it down only while
    /// disconnected, and only Initial refills it.
    /// </summary>
    public static float LeftConnectTime;
    public TextMesh TLCT;
    public TextMesh NeedGold;
    //该谁回合
    public bool bo_turn = true;
    /// <summary>
    /// Before Begin sets bo_Start the value is only stored; after that every assignment, even of
    /// the same value, restarts the turn timer.
    /// </summary>
    public bool bo_MyTurn
    {
        get { return bo_turn; }
        set
        {
            bo_turn = value;
            if (bo_Start)
            {
                StopCoroutine("ReadTime");
                StartCoroutine("ReadTime");
            }
        }
    }

    public static float InitReadTime = 15;
    public float lefttime;
    /// <summary>
    /// Shows the truncated whole seconds with two digits, so 9.7 displays as "09".
    /// </summary>
    public float LeftTime { get { return lefttime; } set { lefttime = value; T_lefttime.text = ((int)lefttime).ToString("00"); } }
    public TextMesh T_lefttime;
    public static bool bo_Start;
    /// <summary>
    /// Seconds spent connected in the current turn; ChangeTurn resets it, and Update awards the win
    /// if it reaches 20.
    /// </summary>
    float SuccessTime;
    public void StopReadTime()
    {
        StopCoroutine("ReadTime");
    }
    /// <summary>
    /// Hides the player's controls and shrinks the timer, then after 0.6 s refills it to
    /// InitReadTime. It puts the timer on the side of whoever is acting and either shows the
    /// controls or calls BP.Action for the opponent. After a further 1 s the count starts; when it
    /// reaches zero, the side whose turn it was is penalised and the turn passes.
    /// </summary>
    IEnumerator ReadTime()
    {
        rh.BtnCtrl.SetActive(false);
        iTween.ScaleTo(T_lefttime.gameObject, iTween.Hash("y", 0, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
        yield return new WaitForSeconds(0.6f);
        LeftTime = InitReadTime;
        if (bo_MyTurn)
        {
            T_lefttime.transform.position = new Vector3(-2.3f, -3.73f, 0);
            rh.BtnCtrl.SetActive(true);
        }
        else
        {
            T_lefttime.transform.position = new Vector3(2.7f, 3.73f, 0);
            BP.Action();
        }
        iTween.ScaleTo(T_lefttime.gameObject, iTween.Hash("y", 1, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        yield return new WaitForSeconds(1);
        while ( LeftTime>0)
        {
            // The clock freezes while disconnected, so a dropped connection does not use up the
            // turn.
            if(GameManager.isConnect)
            LeftTime -= Time.deltaTime;
            // Yielding a value waits one frame, so the loop subtracts one frame's deltaTime per
            // pass.
            yield return 1;
        }
        if (bo_MyTurn)
        {
            UIEvents.Instance.Cancel();
            UIEvents.UICtrl.CheckStyle(true);
            MusicCtrl.Instance.Play(10, false);
            // InitHP / 5 is 20, so five timed-out turns empty a full bar.
            P1Hp -= InitHP / 5;
            Shake(Player1);
           
        }
        else
        {
            BattlePlayer.Instance.Battlerh.CheckStyle(true);
            MusicCtrl.Instance.Play(10, false);
            P2Hp -= InitHP / 5;
            Shake(Player2);
        }
        GameManager.Instance.Tips.SetText((int)TipName.连接中断已断开, 0);
        // ChangeTurn flips bo_MyTurn, whose setter stops this coroutine by name and starts a fresh
        // one for the other side.
        ChangeTurn();
    }

    void Awake()
    {
        Instance = this;
    }
    void OnEnable()
    {
        LORVOTEC.TJEventsBegin("Mode3");
        // Paired with the removal in OnDisable so the handler is not attached twice on re-enable.
        GameEventManager.GameOver += Finish;
        GameManager.Instance.CreatMap(new Vector3(0, 0, 0), rh, MapCollection, false);
        Initial();
    }

    void OnDisable()
    {
        MusicCtrl.Instance.StopBGM();
        LORVOTEC.TJEventsEnd("Mode3", true, System.String.Empty);
        GameEventManager.GameOver -= Finish;
        DateSetting.SetLocalScaleY(T_lefttime.transform,0);
        SuccessTime = 0;
        // Clearing bo_Start makes the HP setters and ChangeTurn inert until the next Begin.
        bo_Start = false;
    }

    void Initial()
    {
        TurnNum = 0;
        CreatBG();
        // The losing value is stored before play, so it stays in place unless GameOver overwrites
        // it.
        PlayerPrefs.SetInt("PKPunish", -30);
        LeftConnectTime = 60;
        P1HeadIm.color = Color.white;
        GameManager.CurrentScore = 0;
        GameManager.OpponentScore = 0;
        GameManager.BuyRubbishNum = 0;
        // The price is 2 to the power of purchases made, so with none made it reads 1.
        NeedGold.text = "消耗" + Mathf.Pow(2, GameManager.BuyRubbishNum);

        // bo_Start is still false here, so setting full HP cannot trigger GameOver; it does
        // schedule CheckHP to catch the trailing bars up.
        P1Hp = InitHP;
        P2Hp = InitHP;
        BP.Init();
        PlayerInit();
        Invoke("Begin", 0.5f);
    }
    void Begin()
    {
        bo_Start = true;
        // Random.value lies in [0, 1], so each side starts about half the time.
        if (UnityEngine.Random.value < 0.5f)
        {
            bo_MyTurn = true;
            GameManager.Instance.Tips.SetText((int)TipName.己方先手, 0);
        }
        else
        {
            bo_MyTurn = false;
            GameManager.Instance.Tips.SetText((int)TipName.对方先手, 0);
        }
    }

    void PlayerInit()
    {
        rh.BtnCtrl.SetActive(false);
        DateSetting.SetPositionZ(rh.transform, 0);
        rh.gameObject.SetActive(true);
    }
    void Finish()
    {
    }
    public void GameOver(bool success)
    {
        // Cleared first so ChangeTurn, HP changes and the connection checks in Update stop acting
        // on the finished match.
        bo_Start = false;
        rh.BtnCtrl.SetActive(false);
        StopCoroutine("ReadTime");
        BattleBoard.bo_success = success;
        if(success)
        {
            // The integer Random.Range excludes its upper bound, so a win stores 20 to 29.
            UnityEngine.PlayerPrefs.SetInt("PKPunish", UnityEngine.Random.Range(20,30));
        }
        else
        {
            UnityEngine.PlayerPrefs.SetInt("PKPunish", -30);
        }
        // The Finish scene opens one second later.
        StartCoroutine(MyFunction.DelayDo(()=>{
            GameManager.Instance.OpenScene(GameManager.SceneName.Finish);
        },1));
        
    }

    void Update()
    {
        #region Debug
        if (Input.GetKeyDown(KeyCode.S))
        {
            GameOver(true);
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            GameOver(false);
        }
        #endregion
        // If 20 connected seconds pass without a turn change resetting SuccessTime, the opponent
        // is taken to have left and the local player wins.
        if (GameManager.isConnect && bo_Start)
        {
            if (SuccessTime < 20)
            {
                SuccessTime += Time.deltaTime;
            }
            else
            {
                GameManager.Instance.Tips.SetText((int)TipName.对方退出, 0);
                SuccessTime = 0;
                GameOver(true);
            }
        }

        // While disconnected the head image is greyed and the shared connection allowance counts
        // down; at zero the local player loses.
        if (!GameManager.isConnect && bo_Start)
        {
            P1HeadIm.color = new Color32(66,66,66,255);
            if(LeftConnectTime >0)
            {
                LeftConnectTime -= Time.deltaTime;
                TLCT.text = ( (int)LeftConnectTime).ToString("00");
            }
            else
            {
                TLCT.text = "00";
                GameOver(false);
            }
        }
        else if (!string.IsNullOrEmpty(TLCT.text))
        {
            P1HeadIm.color = Color.white;
            TLCT.text = string.Empty;
        }

        // Each ring turns 90 degrees per second clockwise, independent of frame rate.
        HexCircle.transform.Rotate(0, 0, -90 * Time.deltaTime);
        HexCircle2.transform.Rotate(0, 0, -90 * Time.deltaTime);
    }


    public void Shake(Transform p)
    {
        // Skips the shake if any tween is already running on that object, so repeated hits do not
        // stack shakes.
        if (iTween.Count(p.gameObject) == 0)
        {
            iTween.ShakePosition(p.gameObject, new Vector3(0.15f, 0.15f, 0), 0.2f);
        }
    }

    public void ChangeTurn()
    {
        // Ignored once the match has ended, so a late timeout or placement does not restart the
        // timer.
        if (bo_Start)
        {
            TurnNum++;
            SuccessTime = 0;
            bo_MyTurn = !bo_MyTurn;
        }
    }
    void CreatBG()
    {
        // The background prefab is chosen by skin id, e.g. "BG/BG2" for skin 2.
        Instantiate(Resources.Load("BG/BG" + GameManager.SkinID), transform.position, Quaternion.identity);
    }

    /// <summary>
    /// Buys a rubbish use at a price that doubles with each purchase (1, 2, 4, …), checked locally
    /// first and then confirmed by the server.
    /// </summary>
    void Btn_Rubbish()
    {
        if(UIEvents.bo_move)
        {
            return;
        }
        int needgold = (int)Mathf.Pow(2, GameManager.BuyRubbishNum);
        if (GameManager.CoinNum >= needgold)
        {
            HTTPServer.RequestUseGold(needgold, (DataArgs da) =>
            {
                if (da.Data["status"].ToString() == "0")
                {
                    GameEggsCtrl.instance.AddRubbishNum();
                    // BuyRubbishNum is increased only after this line, so the logged amount is the
                    // price just paid.
                    BI.economy(GameManager.LocalAccountID, Mathf.Pow(2, GameManager.BuyRubbishNum).ToString(), "1", "expenditure", "PK对战", "购买垃圾桶", "垃圾桶");
                    LORVOTEC.TJEvents("PKDZ_SYLJT", null);
                    GameManager.BuyRubbishNum++;
                    // The coin count is replaced with the server's value rather than reduced
                    // locally.
                    GameManager.CoinNum = da.dataPlayer.gold;
                    NeedGold.text = "消耗" + Mathf.Pow(2, GameManager.BuyRubbishNum);
                    // Passing true deals a new piece without calling ChangeTurn, so buying does
                    // not end the turn.
                    UIEvents.UICtrl.CheckStyle(true);
                }
            });
        }
        else
        {
            GameManager.Instance.Tips.SetText((int)TipName.金币不足, 0);
        }
    }

    void Btn_Back()
    {
        GameManager.Instance.ChangeTo(GameManager.SceneName.Title);
    }

    void BtnDown()
    {
        MusicCtrl.Instance.Play(Music_Type.Btn_Down, false);
    }
}
