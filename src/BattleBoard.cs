/*
 * Runs the result board shown after a PK match. On each enable it picks a random rating change
 * from the outcome and current rank, displays it, and asks the server to apply it. A status "0"
 * reply copies score, win count and rank back into GameManager. Sharing captures the board to a
 * PNG, pays the share reward once per showing, and OnDisable deletes the file. After a loss below
 * 970 points, a video button can be shown.
 */
using UnityEngine;
using System;
using  System.IO;
using UnityEngine.UI;

public class BattleBoard : MonoBehaviour {
	public GameObject Success, Fail;
    public tk2dSprite Arrow;
	public TextMesh Trsocre;
	public Text ShareGold;
	public GameObject Board1;
	public GameObject Board2;
	public GameObject Btn_WatchAdv;
	public TextMesh TWatchAdv;
	public Transform EFSuccess;
	public Transform EFFail;
	public static bool bo_success;
	/// <summary>
	/// This is the rating change for this showing. Integer Random.Range excludes its upper bound,
	/// so a win gives 15 to 24 at rank 200 or better and 20 to 29 otherwise.
	/// </summary>
	int Rscore;
	private string[] TipContent = new string[] {"挑战无极限，高分精彩由你创造！", "撩妹必备神器，今天你约了么？", "烧脑pk对战，挑战智力极限！", "超有创意的游戏，给你初恋般的感觉！", "畅享快乐,和无聊说拜拜！", "高分无极限，别对自己说不行！", "简约而不简单，小游戏也有大智慧！", "女神都在玩的游戏，还不快来邂逅你的心中的她！"};
	public TextMesh Tips;
	public GameObject Reward;
	bool bo_reward = true;

    void OnEnable()
    {
		Tips.text = TipContent[UnityEngine.Random.Range(0, TipContent.Length)];
		Btn_WatchAdv.SetActive(false);
		bo_reward = true;
		Reward.SetActive(true);
		Board1.SetActive(true);
		Board2.SetActive(false);
		// The count rises with each showing, so CaptureCamera writes a new file name each time.
		ShareCtrl.ScreenshotCount++;
		Success.SetActive(false);
		Fail.SetActive(false);
		ShareGold.text = "金币\n+" + GameManager.ShareReward.ToString();
 		if (bo_success)
		{
			DateSetting.SetLocalPositionX(EFSuccess, 157);
			DateSetting.SetLocalPositionX(EFFail, -157);

			MusicCtrl.Instance.Play(11, false);
			Arrow.spriteId = 2;
			Trsocre.color = new Color32(33, 238, 77, 255);
			if(GameManager.PKRank <= 200)
            {
				Rscore = UnityEngine.Random.Range(15, 25);
            }
            else
            {
				Rscore = UnityEngine.Random.Range(20, 30);
            }
			Success.SetActive(true);
			CheckAdv();
		}
		else
		{
			DateSetting.SetLocalPositionX(EFSuccess, -157);
			DateSetting.SetLocalPositionX(EFFail, 157);

			MusicCtrl.Instance.Play(0, false);
			Arrow.spriteId = 3;
			Trsocre.color = new Color32(238, 67, 33, 255);
			if(GameManager.PKRank <= 200)
            {
				// A loss gives -30 to -21 at rank 200 or better and -25 to -16 otherwise.
				Rscore = UnityEngine.Random.Range(-30, -20);
            }
            else
            {
				Rscore = UnityEngine.Random.Range(-25, -15);
            }
			Fail.SetActive(true);
			if(GameManager.PKScore < 970)
            {
				TWatchAdv.text = "点击回到1000积分";
				// Shows the button only if the callback reports true.
				LORVOTEC.PrepareVideo((bool yes) => {
					if (yes)
						Btn_WatchAdv.SetActive(true);
					else
						Btn_WatchAdv.SetActive(false);
				},
				() => {
				});
            }
		}
		// The change is saved before the request, and the key is deleted only on a status "0"
		// reply, so it remains stored if the call fails.
		PlayerPrefs.SetInt("PKPunish", Rscore);
		Trsocre.text = Rscore.ToString();
		HTTPServer.CheckPKInfo(GameManager.PKScore + Rscore, (DataArgs da) =>
		{
			if (da.Data["status"].ToString() == "0")
			{
				GameManager.PKScore = da.dataPlayer.PKscore;
				GameManager.PKWinCount = da.dataPlayer.PKwincount;
				GameManager.PKRank = da.dataPlayer.PKrank;
				PlayerPrefs.DeleteKey("PKPunish");
			}
		});
		
	}



    private void OnDisable()
    {
		// Removes this showing's screenshot, so the next Share call captures again.
		if(!String.IsNullOrEmpty(ShareCtrl.filename))
        {
			File.Delete(ShareCtrl.filename);
			ShareCtrl.filename = null;
		}
		
		iTween.Stop(this.gameObject, true);
		gameObject.SetActive(false);
	}
	
	void CheckAdv()
	{
		Btn_WatchAdv.SetActive(false);
	}

	void Share()
	{
		// Captures only when no screenshot file exists, so repeated shares reuse one file.
		if(String.IsNullOrEmpty(ShareCtrl.filename) || !File.Exists(ShareCtrl.filename))
        {
			CaptureCamera(GameManager.Instance.UICamera, new Rect(0.5f, 0.5f, 640, 1136));
        }
		
		LORVOTEC.instance.Share(refreshShare);
	}

	public void refreshShare()
	{
		LORVOTEC.TJEvents("PKDZ_FXCG", null);
		// bo_reward is cleared after the first call, so later shares in the same showing pay
		// nothing until OnEnable sets it again.
		if (bo_reward)
		{
			HTTPServer.RequestUseGold(-GameManager.ShareReward,
			(DataArgs da) =>
			{
				BI.economy(GameManager.LocalAccountID, GameManager.ShareReward.ToString(), string.Empty, "earning", "PK对战", "分享奖励", "金币");
				GameManager.CoinNum = da.dataPlayer.gold;
				GameManager.Instance.Tips.SetText((int)TipName.获得金币奖励, GameManager.ShareReward);
				Reward.SetActive(false);
				HTTPServer.RequestShareCount((DataArgs da2) =>
				{
					GameManager.PicShareCount = da2.dataPlayer.picsharecount;
				});
			});
		}
		bo_reward = false;
	}

	void WatchAdv()
    {
		GameManager.PlayVideo2(() => {
			BI.count_adtracking(GameManager.LocalAccountID, string.Empty, "视频");
			LORVOTEC.TJEvents("PKDZ_GKGG", null);
			// Below 1000 the server is sent -1000. Otherwise it gets the negated sum of score and
			// Rscore, and on success the doubled change is shown and DoubleScore is incremented.
			if (GameManager.PKScore < 1000)
			{
				HTTPServer.CheckPKInfo(-1000, (DataArgs da) =>
				{
					if (da.Data["status"].ToString() == "0")
					{
						GameManager.PKScore = da.dataPlayer.PKscore;
						GameManager.PKWinCount = da.dataPlayer.PKwincount;
						GameManager.PKRank = da.dataPlayer.PKrank;
						PlayerPrefs.DeleteKey("PKPunish");
					}
				});
			}
			else
			{
				HTTPServer.CheckPKInfo(-(GameManager.PKScore + Rscore), (DataArgs da) =>
				{
					if (da.Data["status"].ToString() == "0")
					{
						PlayerPrefs.SetInt("DoubleScore", PlayerPrefs.GetInt("DoubleScore", 0) + 1);
						Trsocre.text = (Rscore*2).ToString();
						GameManager.PKScore = da.dataPlayer.PKscore;
						GameManager.PKWinCount = da.dataPlayer.PKwincount;
						GameManager.PKRank = da.dataPlayer.PKrank;
						PlayerPrefs.DeleteKey("PKPunish");
					}
				});
			}
			Btn_WatchAdv.SetActive(false);
		});
	}

	void BtnDown()
	{
		MusicCtrl.Instance.Play(Music_Type.Btn_Down, false);
	}
	
	void CaptureCamera(Camera camera, Rect rect)
    {
		// Board2 replaces Board1 during the render so the capture shows that layout, then the two
		// are swapped back.
		Board1.SetActive(false);
		Board2.SetActive(true);
		// The texture matches the rect size, and ReadPixels copies a 640 by 1136 region starting
		// at (0.5, 0.5).
		RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 0);
  		camera.targetTexture = rt;
   		camera.Render();  

   		RenderTexture.active = rt;  
   		Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);  
   		screenShot.ReadPixels(rect, 0, 0);  
   		screenShot.Apply();  

   		camera.targetTexture = null;  
   		RenderTexture.active = null; 
  		GameObject.Destroy(rt);  

   		byte[] bytes = screenShot.EncodeToPNG();  
   		GameObject.Destroy(screenShot);
  		// For example, ScreenshotCount 3 gives Screenshot3.png in persistentDataPath.
  		ShareCtrl.filename = Application.persistentDataPath + "/Screenshot" + ShareCtrl.ScreenshotCount.ToString() + ".png";
  		System.IO.File.WriteAllBytes(ShareCtrl.filename, bytes); 
		Board1.SetActive(true);
		Board2.SetActive(false);
	}


}
