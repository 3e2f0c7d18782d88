/*
 * Runs the opponent-matching screen. On enable it fades in, picks a random wait of 3 to 8 s and
 * requests user info from HTTPServer. The reply fills the opponent cards with a random name, an
 * age of 15 to 25, and the reply's head image, city and gender. Update counts time only after that
 * reply and while connected. Once the wait has passed and fade-in has enabled Btn_Cancel,
 * EnterToBattle shows MatchSuccess and loads Battle 4 s later; losing the connection fades the
 * screen out instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Matching : MonoBehaviour {
    public GameObject MatchSuccess;
    public BoxCollider Btn_Cancel;
    public CanvasGroup CG2;
    public Image ColorBoard;

    public Text MatchingTime, MatchingTime2;
    float Matchingt, MatchingDuration, waitTime;
    private CanvasGroup CG;

    public Image BPHeadIm;
    public TextMesh[] BPInfo;
    public tk2dSprite BPGender;
    public Image BPHeadIm2;
    public TextMesh[] BPInfo2;
    public tk2dSprite BPGender2;
    public Image BPHeadIm3;
    public TextMesh BPInfo3;

    bool bo_Match;
    bool bo_start;
    string LastHeadIM;

    float H;
    float S;

    private void OnEnable()
    {
        bo_start = false;
        BPHeadIm.overrideSprite = null;
        BPHeadIm2.overrideSprite = null;
        BPHeadIm3.overrideSprite = null;
        LastHeadIM = null;
        Btn_Cancel.enabled = false;
        Matchingt = 0;
        MatchingDuration = UnityEngine.Random.Range(3f,8f);
        bo_Match = true;
        MatchingTime.text = "00:00";
        MatchingTime2.text = "预计时间00:" + UnityEngine.Random.Range(5, 15).ToString("00");
        CG = GetComponent<CanvasGroup>();
        iTween.ValueTo(gameObject,
                iTween.Hash(
                    "from", 0,
                    "to", 1f,
                    "time", .6f,
                    "easetype", iTween.EaseType.linear,
                    "onupdate", "Fade"
                    )
                    );
        // bo_start becomes true only in this callback, so the timer in Update waits for the reply.
        HTTPServer.GetUserInfo(string.Empty, delegate(DataArgs da) {
            bo_start = true;
            string _Name = DataManager.GetRandomName();
            int _age = UnityEngine.Random.Range(15, 26);
            int _g = UnityEngine.Random.Range(0, 3);
            
            // A repeated head image clears the override sprites instead of reloading it.
            if (LastHeadIM == da.dataPlayer.headimg)
            {
                BPHeadIm.overrideSprite = null;
                BPHeadIm2.overrideSprite = null;
                BPHeadIm3.overrideSprite = null;
            }
            else
            {
                LastHeadIM = da.dataPlayer.headimg;
                da.dataPlayer.GetHeadImage();
                StartCoroutine(SetHeadIm(da.dataPlayer));
            }
            BPInfo[0].text = _age.ToString() + "岁";
            BPInfo[1].text = _Name;
            if (string.IsNullOrEmpty(da.dataPlayer.city))
            {
                BPInfo[2].text = GameManager.MyCity;
            }else if (da.dataPlayer.city == "unknow"){
                BPInfo[2].text = "未知";
            }
            else
            {
                BPInfo[2].text = da.dataPlayer.city;
            }

            BPInfo2[0].text = _age.ToString();
            BPInfo2[1].text = _Name;

            BPInfo3.text = _Name;
            // The sprite id is the gender value offset by 6.
            BPGender.spriteId = (int)da.dataPlayer.gender + 6;
            BPGender2.spriteId = (int)da.dataPlayer.gender + 6;
        });
    }

    /// <summary>
    /// Resets the alphas and hides MatchSuccess so the next enable starts from the faded-out state.
    /// </summary>
    private void OnDisable()
    {
        iTween.Stop(gameObject);
        gameObject.SetActive(false);
        MatchSuccess.SetActive(false);
        CG.alpha = 0;
        CG2.alpha = 1;
    }
    
    private void Update()
    {
        // The hue cycles through 360 degrees every 7.2 s.
        H = Mathf.Repeat(Time.time * 50f, 360f);
        S = (Mathf.Repeat(Time.time * 8f, 40f) / 255f) + 20;
        ColorBoard.transform.Rotate(0, 0, -40f * Time.deltaTime);
        ColorBoard.color = MyFunction.HSVtoRGB(H, S / 255f, 1);

        if (bo_start && GameManager.isConnect)
        {
            if (bo_Match)
            {
                if (Matchingt < MatchingDuration)
                {
                    Matchingt += Time.deltaTime;
                }
                else
                {
                    bo_Match = false;
                }
                // Example: Matchingt 65.4 gives 01:05.
                MatchingTime.text = ((int)Matchingt / 60).ToString("00") + ":" + ((int)Matchingt % 60).ToString("00");
            }
            else if (Btn_Cancel.enabled)
            {
                Btn_Cancel.enabled = false;
                //开始等待
                StartCoroutine(EnterToBattle());
            }
        }else if (bo_start && !GameManager.isConnect && Btn_Cancel.enabled)
        {
            bo_start = false;
            iTween.Stop(gameObject);
            StopCoroutine("EnterToBattle");
            StopCoroutine("SetHeadIm");
            Btn_Close();
        }
    }

    IEnumerator EnterToBattle()
    {
        MusicCtrl.Instance.PlayBGM(1);
        iTween.ValueTo(gameObject,
                iTween.Hash(
                    "from", 1,
                    "to", 0f,
                    "time", .5f,
                    "easetype", iTween.EaseType.linear,
                    "onupdate", "Fade2"
                    )
                    );
        MatchSuccess.SetActive(true);
        yield return new WaitForSeconds(4f);
        GameManager.Instance.ChangeTo(GameManager.SceneName.Battle);
    }

    private void Btn_Close()
    {
        // Starts the fade-out only when no tween is running on this object; Close then hides the
        // screen.
        if (iTween.Count(gameObject) == 0)
        {
            iTween.ValueTo(gameObject,
                iTween.Hash(
                    "from", 1,
                    "to", 0f,
                    "time", .6f,
                    "easetype", iTween.EaseType.linear,
                    "onupdate", "Fade",
        			"oncomplete","Close"
                    )
                    );
        }
    }

    IEnumerator SetHeadIm (Player p)
    {
        // Polls each frame until GetHeadImage has filled headImage.
        while (p.headImage == null)
        {
            yield return 1;
        }
        BPHeadIm.overrideSprite = p.headImage;
        BPHeadIm2.overrideSprite = p.headImage;
        BPHeadIm3.overrideSprite = p.headImage;
    }

    private void Close()
    {
        Btn_Cancel.enabled = false;
        bo_Match = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Reaching exactly 1 marks the fade-in as finished.
    /// </summary>
    private void Fade(float value)
    {
        CG.alpha = value;
        if(value == 1)
        {
            Btn_Cancel.enabled = true;
        }
    }

    private void Fade2(float value)
    {
        CG2.alpha = value;
    }

    private void BtnDown()
    {
        MusicCtrl.Instance.Play(Music_Type.Btn_Down);
    }
}
