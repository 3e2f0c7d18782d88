/*
 * Shows the player's timed-battle rank with its gold reward and claims that reward from the
 * server. The reward is recomputed from GameManager.BattleRank on each enable, and the board
 * scales in from the 0.1 scale set on disable.
 */
using UnityEngine;

public class VersionCtrl : MonoBehaviour{

    public GameObject Board;
    public TextMesh T_Rank;
    public TextMesh T_Glod;

    private int Reward;
    
    void OnEnable()
    {
        T_Rank.text = "您的限时对战排名：" + GameManager.BattleRank;
        CheckReward(GameManager.BattleRank);
        iTween.ScaleTo(Board, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
    }

    void OnDisable()
    {
        // Resets the board to a small scale so the next OnEnable scale-up starts from 0.1.
        Board.transform.localScale = Vector3.one * 0.1f;
    }

    private void Btn_Down()
    {
        MusicCtrl.Instance.Play(Music_Type.Btn_Down, false);
    }

    private void Btn_GetReward()
    {
        // Sends the computed reward; on a failed status nothing changes and the popup stays open.
        HTTPServer.GetBattleReward(Reward, da =>
        {
            if (da.Data["status"].ToString() == "0")
            {
                GameManager.Instance.Tips.SetText((int)TipName.获得金币奖励, Reward);
                GameManager.CoinNum = da.dataPlayer.gold;
                GameManager.BattleWin = da.dataPlayer.wincount;
                GameManager.Instance.CloseScene(GameManager.SceneName.VersionInfo);
            }
        });
    }

    private void Btn_Close()
    {
        GameManager.Instance.CloseScene(GameManager.SceneName.VersionInfo);
    }

    private void CheckReward(int rank)
    {
        // Tiers are checked top-down and the first match wins: rank 120 fails 1 to 3 and ≤ 50, so
        // it gets 600; rank 5000 gets 200; any rank below 1, such as 0, lands in the ≤ 50 tier and
        // gets 700.
        if (rank == 1) Reward = 2000; else
        if (rank == 2) Reward = 1500; else
        if (rank == 3) Reward = 1000; else
        if (rank <= 50) Reward = 700; else
        if (rank <= 200) Reward = 600; else
        if (rank <= 500) Reward = 500; else
        if (rank <= 1000) Reward = 400; else
        if (rank <= 2000) Reward = 300; else
        if (rank <= 9999) Reward = 200; else Reward = 100; 

        T_Glod.text =  "+" + Reward;
    }
}
