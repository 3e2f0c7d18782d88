using UnityEngine;

public class SkinSign : MonoBehaviour {
    public SkinCtrl.SkinType st;
    private tk2dSprite SignType;

    void Awake()
    {
        SignType = GetComponent<tk2dSprite>();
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
        SignType.renderer.enabled = true;
        if (SkinCtrl.HaveSkin(st))
        {
            SignType.spriteId = 24;
        }
        else
        {
            if ((int)Mathf.Log(GameManager.SkinTrialID, 2) == (int)st)
            {
                if (GameManager.SkinID != (int)st) SignType.spriteId = 26;
                else SignType.spriteId = 25;
            }
            else
            {
                SignType.renderer.enabled = false;
            }
        }
    }
}
