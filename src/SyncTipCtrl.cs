/*
 * Shows an account-sync prompt with its text taken from MyMSdk.syncTip and handles the two
 * answers. Both answers first shrink the board away and then close the scene. Declining logs in
 * again through syncOldChannel if the Login scene is open, while accepting logs out, switches to
 * Login and logs in through syncChannel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SyncTipCtrl : MonoBehaviour {
    public GameObject tipboard;
    public TextMesh tip_t;

    void OnEnable()
    {
        iTween.ScaleTo(tipboard, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));

        tip_t.text = MyMSdk.syncTip;
    }

    private void BtnDown() { MusicCtrl.Instance.Play(Music_Type.Btn_Down, false); }

    private void Yes()
    {
        // Ignored while any tween runs on the board, so the open animation can't be cut short and
        // a close can't be started twice.
        if (iTween.Count(tipboard) == 0) StartCoroutine(CloseAndRelogin());
    }

    private void No()
    {
        if (iTween.Count(tipboard) == 0) StartCoroutine(Close());
    }

    private IEnumerator Close()
    {
        iTween.ScaleTo(tipboard, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
        // Waiting 0.6 s outlasts the 0.5 s shrink, so the scene closes only after the board has
        // disappeared.
        yield return new WaitForSeconds(0.6f);

        GameManager.Instance.CloseScene(GameManager.SceneName.SyncTipCtrl);
        if (GameManager.SceneList.Contains(GameManager.SceneName.Login))
        {
            if (MyMSdk.syncOldChannel == "WX") GameManager.Instance.LoginWX();
            else if (MyMSdk.syncOldChannel == UserType.QQ.ToString()) GameManager.Instance.LoginQQ();
        }
    }

    private IEnumerator CloseAndRelogin()
    {
        iTween.ScaleTo(tipboard, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
        yield return new WaitForSeconds(0.6f);
        
        GameManager.Instance.CloseScene(GameManager.SceneName.SyncTipCtrl);

        //重新登录前先删除这个账号
        LORVOTEC.LoginOut();
        GameManager.Instance.ChangeTo(GameManager.SceneName.Login);
        LoginCtrl.Instance.OpenLogin1();
        LogMgr.Log("异账号重新登录");
        
        // Any channel value other than the two compared here starts no login.
        if (MyMSdk.syncChannel == "WX") GameManager.Instance.LoginWX();
        else if (MyMSdk.syncChannel == UserType.QQ.ToString()) GameManager.Instance.LoginQQ();
    }
}
