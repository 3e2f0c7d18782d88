/*
 * Builds a hexagonal board of share cells in Awake. On enable it copies cell numbers from
 * GameManager.MapArray, shows the reward badge and, for Classic, the new-record banner. It then
 * renders camera c to a 640x1136 PNG in persistent data, and OnDisable deletes that file. Share
 * passes refreshShare as the platform callback, which credits the reward at most once per opening.
 * Appear moves the panel into view and swaps the QR code for the button, and Initial undoes this.
 */
using UnityEngine;
using System.Collections;

public class ShareCtrl : MonoBehaviour {
	public Map_share MapPrefab;
	private static System.Action<DataArgs> hh;
	private Map_share[][] MapArray;
	public Transform MapBoard;
	public GameObject QRcode;
	public GameObject Btn;
	private Vector3 target;
	private Vector3 target2;
	public GameObject NewRecord;

	public GameObject Reward;
	public UnityEngine.UI.Text ShareGold;
	public static int ScreenshotCount = 0;

	public static bool bo_NewRecord = false;
	private bool bo_reward = true;

	public Camera c;
	public static string filename;
	void Awake () {
		// A board of side Length has 2*Length-1 rows. Row i < Length holds Length+i cells, and
		// later rows hold 3*Length-2-i; for Length 3 the rows are 3,4,5,4,3, which is 19 cells.
		MapArray = new Map_share[GameManager.Length * 2 - 1][];
		// C is the first cell of the top row: it sits half a row width to the left and Length-1
		// row heights (Clearance/2*1.71 each) above the base point.
		Vector3 C = new Vector3 (0, 21.5f, 0) + new Vector3 (-(GameManager.Length - 1) / 2f * GameManager.Clearance, GameManager.Clearance / 2f * 1.71f * (GameManager.Length - 1), 0);
		for (int i = 0; i < GameManager.Length * 2 - 1; i++) {
			if (i < GameManager.Length) {
				MapArray [i] = new Map_share[GameManager.Length + i];
				for (int j = 0; j < GameManager.Length + i; j++) {
					// Each upper row starts half a clearance further left and one row height
					// lower, so the rows widen as they go down to the middle.
					target = new Vector3 (C.x - GameManager.Clearance / 2f * i + GameManager.Clearance * j, C.y - i * GameManager.Clearance / 2f * 1.71f, C.z);
					MapArray [i] [j] = Instantiate (MapPrefab, target, Quaternion.identity) as Map_share;
					MapArray [i] [j].transform.parent = MapBoard;
					DateSetting.SetLocalPositionZ (MapArray [i] [j].transform , 0);
					// Keeps the first cell of the middle row, because the lower rows are laid out
					// from it, shifting right as they go down.
					if (i == GameManager.Length - 1 && j == 0) {
						target2 = target;
					}
				}
			} else {
				MapArray [i] = new Map_share[3 * GameManager.Length - 2 - i];
				for (int j = 0; j < 3 * GameManager.Length - 2 - i; j++) {
					target = new Vector3 (target2.x + GameManager.Clearance / 2f * (i + 1 - GameManager.Length) + GameManager.Clearance * j, target2.y - (i + 1 - GameManager.Length) * GameManager.Clearance / 2f * 1.71f, C.z);
					MapArray [i] [j] = Instantiate (MapPrefab, target, Quaternion.identity) as Map_share;
					MapArray [i] [j].transform.parent = MapBoard;
					DateSetting.SetLocalPositionZ (MapArray [i] [j].transform , 0);
				}
			}
		}
		MapBoard.localScale = new Vector3 (0.75f , 0.75f , 1f);
		Initial ();
	}

	

	void OnEnable () {
		bo_reward = true;
		ShareGold.text = "金币\n+" + GameManager.ShareReward;
		Reward.gameObject.SetActive (true);
		// The count rises on each opening, so each capture gets a new name; the third opening
		// writes Screenshot3.png.
		ScreenshotCount++;
		if (GameManager.SceneList.Contains (GameManager.SceneName.Classic)) {
			if (bo_NewRecord) {
				NewRecord.SetActive (true);
			} else {
				NewRecord.SetActive (false);
			}
		} else {
			NewRecord.SetActive(false);
		}


		SetMapData ();
		StartCoroutine (CaptureCamera (c, new Rect (.5f , .5f ,640 , 1136)));
	}
	/// <summary>
	/// Deletes the screenshot written by CaptureCamera, using the static filename, then restores
	/// the hidden layout.
	/// </summary>
	void OnDisable (){
		if (!string.IsNullOrEmpty (filename)) {
			System.IO.File.Delete (filename);
			filename = null;
		}
		Initial ();
		gameObject.SetActive (false);
	}
	void Initial () {
		DateSetting.SetLocalPositionY (MapBoard , 1f);
		DateSetting.SetLocalPositionY (transform , 20f);
		QRcode.SetActive (true);
		Btn.SetActive (false);
	}
	void SetMapData () {
		for (int i = 0; i < GameManager.Length * 2 - 1; i++) {
			// The inner bound is taken from GameManager.MapArray, so that array must have the same
			// row lengths as the local board.
			for (int j = 0; j < GameManager.MapArray[i].Length; j++) {
				MapArray [i] [j].Num = GameManager.MapArray [i] [j].Num;
			}
		}
	}

	void Share () {
		LORVOTEC.instance.Share (refreshShare);
	}
	public void refreshShare () {
		LORVOTEC.TJEvents ("JDMS_FXAN");
		// Only the first share in each opening pays. The flag is cleared right after the request
		// is sent, whatever the reply, and OnEnable sets it again.
		if (bo_reward) {
			// The reward is passed negated and logged as earning, and the gold in the reply
			// replaces the local coin count.
			HTTPServer.RequestUseGold (-GameManager.ShareReward, da => {
				BI.economy(GameManager.LocalAccountID,GameManager.ShareReward.ToString(),string.Empty,"earning","经典模式","分享奖励","金币");
				GameManager.CoinNum = da.dataPlayer.gold;
				GameManager.Instance.Tips.SetText (Tip_type.GetGold, GameManager.ShareReward);
				Reward.gameObject.SetActive (false);
				HTTPServer.RequestShareCount (da2 => {
					GameManager.PicShareCount = da2.dataPlayer.picsharecount;
				});
			});
		}
		
		bo_reward = false;
	}
	
	public void Appear () {
		DateSetting.SetLocalPositionY (transform , 0f);
		DateSetting.SetLocalPositionY (MapBoard , 1.2f);
		QRcode.SetActive (false);
		Btn.SetActive (true);
	}
	IEnumerator CaptureCamera(Camera camera, Rect rect){
		camera.gameObject.SetActive (true);
		// Waits a frame after activating the camera and before rendering through it.
		yield return 2;
		RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 0);
		// 临时设置相关相机的targetTexture为rt, 并手动渲染相关相机
		camera.targetTexture = rt;
		camera.Render();
		// 激活这个rt, 并从中中读取像素。
		RenderTexture.active = rt;
		Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
		screenShot.ReadPixels(rect, 0, 0);// 注：这个时候，它是从RenderTexture.active中读取像素
		screenShot.Apply();
		// 重置相关参数，以使用camera继续在屏幕上显示
		camera.targetTexture = null;
		RenderTexture.active = null;
		GameObject.Destroy(rt);
		// 最后将这些纹理数据，成一个png图片文件
		byte[] bytes = screenShot.EncodeToPNG();
		GameObject.Destroy(screenShot);
		// The path is kept in the static filename so OnDisable can delete the file later.
		filename = Application.persistentDataPath + "/Screenshot" + ScreenshotCount.ToString () + ".png";
		System.IO.File.WriteAllBytes(filename, bytes);
	}
	void BtnDown (){
		MusicCtrl.Instance.Play (Music_Type.Btn_Down, false);
	}
}
