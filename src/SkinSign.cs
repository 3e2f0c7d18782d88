/*
 * Shows a status badge on one skin icon, chosen by the skin id in st: sprite 24 when the skin is
 * owned, 26 when it is the trial skin but not in use, 25 when it is the trial skin in use, and
 * hidden otherwise. It redraws when enabled and on each CheckSkinSign event, and unsubscribes when
 * disabled.
 */
using UnityEngine;

public class SkinSign : MonoBehaviour {
    public SkinCtrl.SkinType st;
    private tk2dSprite SignSprite;

    void Awake()
    {
        SignSprite = GetComponent<tk2dSprite>();
    }

    void OnEnable()
    {
        GameEventManager.CheckSkinSign += CheckSkinSign;
        CheckSkinSign();
    }

    void OnDisable()
    {
        GameEventManager.CheckSkinSign -= CheckSkinSign;
    }

    private void CheckSkinSign()
    {
        // Turned back on first because an earlier call may have hidden it.
        SignSprite.renderer.enabled = true;
        if (SkinCtrl.HaveSkin(st))
        {
            SignSprite.spriteId = 24;
        }
        else
        {
            if ((int)Mathf.Log(GameManager.SkinTrialID, 2) == (int)st)
            {
                if (GameManager.SkinID != (int)st) SignSprite.spriteId = 26;
                else SignSprite.spriteId = 25;
            }
            else
            {
                SignSprite.renderer.enabled = false;
            }
        }
    }
}
