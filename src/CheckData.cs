/*
 * Binds one UI element to a GameManager value chosen by id. Awake fetches the Image, tk2dSprite or
 * TextMesh that id needs. OnEnable writes the current value and subscribes Check to
 * GameEventManager.CheckData, and OnDisable unsubscribes. Check reacts only to events whose number
 * equals id. The current and opponent scores count up from the shown number with a brief enlarge,
 * while other ids are rewritten at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckData : MonoBehaviour
{
    /// <summary>
    /// 读取数据id。
    /// </summary>
    public GameManager.DataID id;

    private TextMesh mText;
    private Image HeadIM;
    private tk2dSprite tk2dsp;
    /// <summary>
    /// Only the component the id uses is fetched and the other two stay null, so each case in
    /// OnEnable and Check must use the matching field.
    /// </summary>
    void Awake()
    {
        if (id == GameManager.DataID.HeadImage)
        {
            HeadIM = GetComponent<Image>();
        }
        else if (id == GameManager.DataID.MyGender)
        {
            tk2dsp = GetComponent<tk2dSprite>();
        }
        else
        {
            mText = GetComponent<TextMesh>();            
        }
    }
    /// <summary>
    /// Subscribing here and removing in OnDisable keeps events away from a disabled element. The
    /// switch then shows the value at once instead of waiting for an event.
    /// </summary>
    void OnEnable()
    {
        GameEventManager.CheckData += Check;

        switch (id)
        {
            case GameManager.DataID.CurrentScore:
                mText.text = GameManager.CurrentScore.ToString();
                break;
            case GameManager.DataID.RubbishNum:
                mText.text = GameManager.RubbishNum.ToString();
                break;
            case GameManager.DataID.ClassicRecord:
                mText.text = GameManager.ClassicRecord.ToString();
                break;
            case GameManager.DataID.OpponentScore:
                mText.text = GameManager.OpponentScore.ToString();
                break;
            case GameManager.DataID.ClassisStarNum:
                mText.text = GameManager.ClassisStarNum.ToString();
                break;
            case GameManager.DataID.CurrentStarNum:
                mText.text = GameManager.CurrentStarNum.ToString();
                break;
            case GameManager.DataID.CoinNum:
                mText.text = GameManager.CoinNum.ToString();
                break;
            case GameManager.DataID.MyName:
                mText.text = GameManager.MyName;
                break;
            case GameManager.DataID.MyCity:
                mText.text = GameManager.MyCity;
                break;
            case GameManager.DataID.BattleRecord:
                mText.text = GameManager.BattleRecord.ToString();
                break;
            case GameManager.DataID.BattleWin:
                mText.text = GameManager.BattleWin.ToString();
                break;
            case GameManager.DataID.ClassicRank:
                mText.text = GameManager.ClassicRank.ToString();
                break;
            case GameManager.DataID.BattleRank:
                mText.text = GameManager.BattleRank.ToString();
                break;
            case GameManager.DataID.HeadImage:
                HeadIM.overrideSprite = GameManager.HeadImage;
                break;
            case GameManager.DataID.MyGender:
                tk2dsp.spriteId = GameManager.MyGender + 6;
                break;
            case GameManager.DataID.PKScore:
                mText.text = GameManager.PKScore.ToString();
                break;
            case GameManager.DataID.PKWinCount:
                mText.text = GameManager.PKWinCount.ToString();
                break;
            case GameManager.DataID.PKRank:
                mText.text = GameManager.PKRank.ToString();
                break;
            // MyAge is written only on enable; Check has no MyAge case, so a later change shows
            // after the element is enabled again.
            case GameManager.DataID.MyAge:
                mText.text = GameManager.MyAge.ToString();
                break;
        }
    }
    void OnDisable()
    {
        GameEventManager.CheckData -= Check;
    }

    /// <summary>
    /// The raised number is compared with the enum's int value, so senders must pass the DataID
    /// numbering.
    /// </summary>
    private void Check(int DataId)
    {
        if ((int)id == DataId)
        {            
            switch (id)
            {
                case GameManager.DataID.CurrentScore:
                    // Stopping earlier tweens lets a second change restart from whatever number is
                    // on screen. ValueTo runs from the shown text, parsed as int, to the new score
                    // over 0.15 s and calls ChangeData each step, so 120 to 150 passes the values
                    // in between. int.Parse throws if the text is not a plain integer.
                    iTween.Stop(gameObject);
                    iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.5f, 1.5f, 1f), "time", 0.15f, "easetype", iTween.EaseType.easeOutBack));
                    iTween.ValueTo(gameObject, iTween.Hash("from", int.Parse(mText.text), "to", GameManager.CurrentScore, "time", 0.15f, "easetype", iTween.EaseType.linear,
                        "onupdate", "ChangeData", "oncomplete", "ChangeDataComplete"));
                    break;
                case GameManager.DataID.RubbishNum:
                    mText.text = GameManager.RubbishNum.ToString();
                    break;
                case GameManager.DataID.ClassicRecord:
                    mText.text = GameManager.ClassicRecord.ToString();
                    break;
                case GameManager.DataID.OpponentScore:
                    // Same count-up for the opponent but with no oncomplete; OpChangeData scales
                    // the text back itself once the value reaches OpponentScore.
                    iTween.Stop(gameObject);
                    iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.5f, 1.5f, 1f), "time", 0.15f, "easetype", iTween.EaseType.easeOutBack));
                    iTween.ValueTo(gameObject, iTween.Hash("from", int.Parse(mText.text), "to", GameManager.OpponentScore, "time", 0.15f, "easetype", iTween.EaseType.linear,
                        "onupdate", "OpChangeData"));
                    break;
                case GameManager.DataID.ClassisStarNum:
                    mText.text = GameManager.ClassisStarNum.ToString();
                    break;
                case GameManager.DataID.CurrentStarNum:
                    mText.text = GameManager.CurrentStarNum.ToString();
                    break;
                case GameManager.DataID.CoinNum:
                    mText.text = GameManager.CoinNum.ToString();
                    break;
                case GameManager.DataID.MyName:
                    mText.text = GameManager.MyName;
                    break;
                case GameManager.DataID.MyCity:
                    mText.text = GameManager.MyCity;
                    break;
                case GameManager.DataID.BattleRecord:
                    mText.text = GameManager.BattleRecord.ToString();
                    break;
                case GameManager.DataID.BattleWin:
                    mText.text = GameManager.BattleWin.ToString();
                    break;
                case GameManager.DataID.ClassicRank:
                    mText.text = GameManager.ClassicRank.ToString();
                    break;
                case GameManager.DataID.BattleRank:
                    mText.text = GameManager.BattleRank.ToString();
                    break;
                case GameManager.DataID.HeadImage:
                    HeadIM.overrideSprite = GameManager.HeadImage;
                    break;
                case GameManager.DataID.MyGender:
                    tk2dsp.spriteId = GameManager.MyGender + 6;
                    break;
                case GameManager.DataID.PKScore:
                    mText.text = GameManager.PKScore.ToString();
                    break;
                case GameManager.DataID.PKWinCount:
                    mText.text = GameManager.PKWinCount.ToString();
                    break;
                case GameManager.DataID.PKRank:
                    mText.text = GameManager.PKRank.ToString();
                    break;
            }
        }        
    }

    /// <summary>
    /// iTween passes floats; truncating to int keeps the text parseable for the next count-up.
    /// </summary>
    void ChangeData(float value)
    {
        mText.text = ((int)value).ToString();
    }

    /// <summary>
    /// Returns the scale to 1 after the enlarge started in Check.
    /// </summary>
    void ChangeDataComplete()
    {
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.15f, "easetype", iTween.EaseType.easeOutBack));
    }

    void OpChangeData(float value)
    {
        // Stopping at the final value also ends the running ValueTo before the scale goes back to
        // 1.
        if ((int)value == GameManager.OpponentScore)
        {
            iTween.Stop(gameObject);
            iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.15f, "easetype", iTween.EaseType.easeOutBack));
        }
        mText.text = ((int)value).ToString();
    }
}
