/*
 * Runs one classic-mode session. OnEnable subscribes to the GameOver, GameRestart and Resurrection
 * events, which OnDisable removes. It resets or keeps saved progress depending on whether the
 * stored ClassicAccountID matches, builds the map and background, and then loads bin counts, stars
 * and score from PlayerPrefs. GameOver works out the star total to upload, stores penalty values
 * and sends the score. It then shows either the revive board with a five-second countdown or the
 * Finish scene, and writes fresh-run defaults back to PlayerPrefs. Resurrection saves the current
 * progress again and marks the revive as used for this run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ClassicCtrl : MonoBehaviour {
	public static ClassicCtrl Instance;

	public RandomHex rh;
	public GameObject HexCircle;
	public Transform MapCollection;
	public TeachCtrl Teach;

	public GameObject StarEx;
	public GameObject RBAnim;
	public tk2dSprite RBicon;
	public GameObject[] RBObj;

	public static bool bo_readRecord = false; // 是否读取记录

	/// <summary>
	/// Read from the "Resurrection" key at each GameOver: 1 means the revive board is offered, and
	/// 0 (written by Resurrection) means this run has already revived.
	/// </summary>
	public static bool bo_Resurrection = false; // 是否复活
	public GameObject ResurrectionBoard;
	public TextMesh TRt;
	public TextMesh TRB;
	public Image Circle;
	/// <summary>
	/// Seconds left on the revive countdown, counting from 5 down to 0.
	/// </summary>
	float Rt;

	void Awake () {
		Instance = this;
	}

	/// <summary>
	/// Scratch list that Btn_Resurrection refills with every map cell before picking cells to
	/// clear.
	/// </summary>
	List<Map> MapList = new List<Map>();

	void OnEnable () {
		StartCoroutine(MyFunction.DelayDo(() => {
			LORVOTEC.PlayBanner(true);
		}, 1f));


        MusicCtrl.Instance.PlayBGM(0);
		LORVOTEC.TJEventsBegin("Mode1");
		GameEventManager.GameOver += GameOver; // 监听未操作
		GameEventManager.GameRestart += GameRestart;
		GameEventManager.Resurrection += Resurrection;

		// A fresh start happens for a new player or when the signed-in account differs from the
		// one that last played classic mode; otherwise the saved run continues.
		if(GameManager.LocalAccountID != PlayerPrefs.GetString("ClassicAccountID") || GameManager.isNew) {
			// 新账号
			if(GameManager.isNew) {
				GameManager.RubbishNum = 1;
				GameManager.MaxNum = 4;
			}
			else {
				// 送三个垃圾桶
				GameManager.RubbishNum = DataManager.ClassicRubbishNumMax;
				GameManager.MaxNum = DataManager.ClassicRubbishNumMax;
			}

			// A fresh account gets the revive board at its first game over.
			PlayerPrefs.SetInt(GameManager.IfLocal("Resurrection"), 1);
			bo_readRecord = false;

			GameManager.BuyRubbishNum = 0;
			GameManager.CurrentStarNum = 0;
			GameManager.CurrentScore = 0;

			PlayerPrefs.SetString("ClassicAccountID", GameManager.LocalAccountID);
		}
		else {
			// 读继续
			bo_readRecord = true; 
		}

		// 生成地图
		GameManager.Instance.CreatMap(new Vector3(0, 1.5f, 0), rh, MapCollection, false);
		CreatBG();
		// Initial reads back the values set above: GameManager keeps them in PlayerPrefs as they change.
		Initial(); // 初始化垃圾桶数据

		// 开场动画
		DateSetting.SetPositionZ(rh.transform, 0f);
		rh.gameObject.SetActive(true);
	}

	void OnDisable () {
		LORVOTEC.PlayBanner(false);
		MusicCtrl.Instance.StopBGM();

		LORVOTEC.TJEventsEnd("Mode1", true, string.Empty);
		GameEventManager.GameOver -= GameOver;
		GameEventManager.GameRestart -= GameRestart;
		GameEventManager.Resurrection -= Resurrection;
	}

	// 新手引导
	void Start() {
		if(GameManager.isNew) {
			// StartTeach is invoked by name, so renaming that method also needs this string
			// changed.
			Invoke("StartTeach", 0.1f);
		}
	}

	void StartTeach() {
		Teach.gameObject.SetActive(true);
		GameEventManager.TriggerCheckTeach();
	}

	// 初始化
	void Initial () {
		// 读缓存
		GameManager.BuyRubbishNum = PlayerPrefs.GetInt(GameManager.IfLocal("ClassicBuyRubbishNum"), 0);
		// Each default here equals the value GameOver writes, so a first run and a run after a
		// game over start with the same counts.
		GameManager.MaxNum = PlayerPrefs.GetInt(GameManager.IfLocal("ClassicMaxNum"), 3);
		GameManager.CurrentStarNum = PlayerPrefs.GetInt(GameManager.IfLocal("CurrentStarNum"), 0);
		GameManager.CurrentScore = PlayerPrefs.GetInt(GameManager.IfLocal("ClassicScore"), 0);
		GameManager.RubbishNum = PlayerPrefs.GetInt(GameManager.IfLocal("ClassicRubbishNum"), DataManager.ClassicRubbishNumMax);

		// 检查图标
		CheckRBicon();
	}

	// 游戏结束
	void GameFinish() {
		if(bo_Resurrection) {
			// An offline guest gets the countdown at once; otherwise the countdown waits until
			// HTTPServer calls LsCallBack.
			if(LORVOTEC.IsGuest() && !GameManager.isConnect) {
				StartCoroutine("ResurrectionReadTime");
			}
			else {
				HTTPServer.LsCallBack = LsCallBack;
			}

			// 文本
			if(GameManager.ClassicRecord > GameManager.CurrentScore) {
				TRB.text = "距离最佳得分还差" + (GameManager.ClassicRecord - GameManager.CurrentScore).ToString() + "分";
			}
			else {
				TRB.text = "想要获得更高的分数吗？";
			}


			// Scale is reset first, so ScaleFrom always pops the board up from 0.1 of full size.
			ResurrectionBoard.transform.localScale = Vector3.one;
			ResurrectionBoard.SetActive(true);

			iTween.ScaleFrom(ResurrectionBoard, iTween.Hash(
				"scale", Vector3.one * 0.1f,
				"time", 0.5f,
				"easetype", iTween.EaseType.easeOutBack
			));
		}
		else {
			LORVOTEC.PlayBanner(false);
			GameManager.Instance.OpenScene(GameManager.SceneName.Finish);
		}
	}

	void LsCallBack() {
		// The countdown starts only if the board is still showing; a paid revive hides it.
		if(ResurrectionBoard.activeSelf) {
			StartCoroutine("ResurrectionReadTime");
		}
	}

	// 等待5秒复活倒计时
	IEnumerator ResurrectionReadTime() {
		Rt = 5f;

		while(Rt > 0f) {
			// The clamp lets the last frame land exactly on 0. For example, Rt 2.3 gives fill 0.46
			// and the text "3".
			Rt = Mathf.Clamp(Rt - Time.deltaTime, 0, 5);
			Circle.fillAmount = Rt / 5;

			TRt.text = Mathf.Ceil(Rt).ToString();
			yield return 1;
		}

		LORVOTEC.PlayBanner(false);
		GameManager.Instance.OpenScene(GameManager.SceneName.Finish);

		// The board stays up for 1.5 s after Finish opens, then it hides and resets to a full
		// circle and "5" for the next countdown.
		yield return new WaitForSeconds(1.5f);
		ResurrectionBoard.SetActive(false);

		Circle.fillAmount = 1;
		TRt.text = "5";
	}

	// 游戏结束
	public void GameOver () {
		bo_Resurrection = PlayerPrefs.GetInt(GameManager.IfLocal("Resurrection")) == 1;
		// The record before this round, for the new-record image and the first-record praise.
		int record = GameManager.ClassicRecord;

		// 返回上次上传分数前星星的数量，
		int StarNum; // 应该上传的分数
		// The first game over of a run adds all stars, for example 100 stored plus 12 gives 112.
		// After a revive, LastStarNum (12) is subtracted so those stars are not counted twice:
		// reaching 20 gives 112 + 20 − 12 = 120, provided ClassisStarNum became 112.
		if(bo_Resurrection) {
			StarNum = GameManager.ClassisStarNum + GameManager.CurrentStarNum;
		}
		else {
			StarNum = GameManager.ClassisStarNum + GameManager.CurrentStarNum - PlayerPrefs.GetInt(GameManager.IfLocal("LastStarNum"));
		}

		// 记录复活前的惩罚数值
		PlayerPrefs.SetInt(GameManager.IfLocal("ClassicPunish"), GameManager.CurrentScore);
		PlayerPrefs.SetInt(GameManager.IfLocal("ClassicStarPunish"), StarNum);

		// GameFinish runs before the record changes below, so the board text uses the previous
		// best.
		GameFinish();

		if(LORVOTEC.IsGuest() && !GameManager.isConnect) {
			GameManager.ClassicRecord = Mathf.Max(GameManager.ClassicRecord, GameManager.CurrentScore);
			GameManager.ClassisStarNum = StarNum;
		}

		HTTPServer.RequestRefreshScore(GameManager.CurrentScore.ToString(), StarNum.ToString(), null, (DataArgs da) => {
			if(da.Data["status"].ToString() == "0") {
				// 提交成功，复活前惩罚无效化
				if(record == 0) { 
					LORVOTEC.GoPrise();
				}
				PlayerPrefs.DeleteKey(GameManager.IfLocal("ClassicPunish"));
				PlayerPrefs.DeleteKey(GameManager.IfLocal("ClassicStarPunish"));
				// Server values replace the locally set record, star total and rank.
				GameManager.ClassicRecord = da.dataPlayer.score;
				GameManager.ClassisStarNum = da.dataPlayer.popstar;
				GameManager.ClassicRank = da.dataPlayer.scorerank;
			}
		});
		// 显示新纪录贴图
		if(GameManager.CurrentScore > record) {
			GameManager.ClassicRecord = GameManager.CurrentScore;
			// 显示
			ShareCtrl.bo_NewRecord = true;
		}
		else {
			ShareCtrl.bo_NewRecord = false;
		}

		// 保存数据
		PlayerPrefs.SetInt(GameManager.IfLocal("ClassicBuyRubbishNum"), 0);
		PlayerPrefs.SetInt(GameManager.IfLocal("ClassicMaxNum"), 3);
		PlayerPrefs.SetInt(GameManager.IfLocal("CurrentStarNum"), 0);
		PlayerPrefs.SetInt(GameManager.IfLocal("ClassicScore"), 0);
		PlayerPrefs.SetInt(GameManager.IfLocal("ClassicRubbishNum"), DataManager.ClassicRubbishNumMax);
		PlayerPrefs.SetInt(GameManager.IfLocal("Resurrection"), 1);
		PlayerPrefs.SetInt(GameManager.IfLocal("LastStarNum"), 0);
	}

	// 重新开始
	void GameRestart() {
		LORVOTEC.PlayBanner(true);

		GameManager.BuyRubbishNum = 0;
		// These match the values GameOver saved, keeping memory and PlayerPrefs in step.
		GameManager.MaxNum = 3;
		GameManager.CurrentStarNum = 0;
		GameManager.CurrentScore = 0;
		GameManager.RubbishNum = DataManager.ClassicRubbishNumMax;

		CheckRBicon();

		StartCoroutine(MyFunction.DelayDo(() => {
			rh.CheckStyle(false);
		}, 0.1f));
	}

	void Update () {
		// Pressing S ends the game through the same GameOver path.
		if(Input.GetKeyDown(KeyCode.S)) {
			GameOver();
		}

		// Spins the hex circle at 90 degrees per second.
		HexCircle.transform.Rotate(0, 0, -90 * Time.deltaTime);
	}

	// 生成背景
	void CreatBG() {
		// The prefab path depends on the skin; for example, SkinID 2 loads "BG/BG2".
		Instantiate(Resources.Load("BG/BG" + GameManager.SkinID), transform.position, Quaternion.identity);
	}

	// 复活
	void Resurrection() {
		// Writing 0 makes the next GameOver skip the board. The keys after it save progress so
		// Initial can resume the run, and LastStarNum records the stars already uploaded.
		PlayerPrefs.SetInt(GameManager.IfLocal("Resurrection"), 0);
		PlayerPrefs.SetInt(GameManager.IfLocal("ClassicBuyRubbishNum"), GameManager.BuyRubbishNum);
		PlayerPrefs.SetInt(GameManager.IfLocal("ClassicMaxNum"), GameManager.MaxNum);
		PlayerPrefs.SetInt(GameManager.IfLocal("LastStarNum"), GameManager.CurrentStarNum);
		PlayerPrefs.SetInt(GameManager.IfLocal("CurrentStarNum"), GameManager.CurrentStarNum);
		PlayerPrefs.SetInt(GameManager.IfLocal("ClassicScore"), GameManager.CurrentScore);
		PlayerPrefs.SetInt(GameManager.IfLocal("ClassicRubbishNum"), GameManager.RubbishNum);

		StartCoroutine(MyFunction.DelayDo(() => {
			rh.CheckStyle(false);
		}, 0.2f));
	}

	void Btn_Resurrection() {
		if(GameManager.CoinNum >= 30) {
			// The server deducts the 30 coins and returns the new gold balance.
			HTTPServer.RequestUseGold(30, (DataArgs da) => {
				
				if(da.Data["status"].ToString() == "0") {
					GameManager.CoinNum = da.dataPlayer.gold;

					MapList.Clear();
					
					// Gathers every cell from the Length * 2 − 1 rows of MapArray.
					for(int i = 0; i < GameManager.Length * 2 - 1; i ++) {
						for(int j = 0; j < GameManager.MapArray[i].Length; j ++) {
							MapList.Add(GameManager.MapArray[i][j]);
						}
					}

					// Each pick is removed from the list, so 19 distinct cells are cleared; this
					// needs at least 19 cells on the map.
					for(int j = 0; j < 19; j ++) {
						int index = Random.Range(0, MapList.Count);
						MapList[index].Clear();
						MapList.RemoveAt(index);
					}

					// Stopping by name works because both starts of this coroutine use the string
					// overload.
					StopCoroutine("ResurrectionReadTime");

					ResurrectionBoard.SetActive(false);

					Circle.fillAmount = 1;
					TRt.text = "5";

					// Raises the revive event; this class's Resurrection() is subscribed to it
					// while enabled.
					GameEventManager.TriggerResurrection();
				}
			});
		}
		else {
			GameManager.Instance.Tips.SetText((int)TipName.金币不足);
		}
	}

	void BtnDown() {
		MusicCtrl.Instance.Play(Music_Type.Btn_Down);
	}

	// 垃圾桶
	void Btn_Rubbish() {
		// Presses are ignored while UIEvents.bo_move is set.
		if(UIEvents.bo_move) {
			return;
		}
		// 新手教学中
		if(GameManager.isNew) {
			if(GameManager.RubbishNum > 0) {
				GameManager.RubbishNum --;
				UIEvents.UICtrl.CheckStyle(false);
			}
		}
		// 满三个时垃圾桶数量自动加一个
		else if(GameManager.BuyRubbishNum >= 2 && GameManager.RubbishNum == 0) {
			GameEggsCtrl.instance.AddRubbishNum();
            GameManager.Instance.Tips.SetText((int)TipName.本次游戏已全部使用完);
		}
		else {
			if(GameManager.RubbishNum > 0) {
				LORVOTEC.TJEvents("JDMS_LJTCS");

				GameManager.RubbishNum --;
				UIEvents.UICtrl.CheckStyle(false);
			}
			else {
				if(!GameManager.isConnect) { // 离线
					GameManager.Instance.Tips.SetText((int)TipName.无互联网连接);
				}
				else {
					if(GameManager.CoinNum >= 30) {
						HTTPServer.RequestUseGold(30, (DataArgs da) => {
							
							if(da.Data["status"].ToString() == "0") {
                                // 漩涡统计
                                BI.economy(GameManager.LocalAccountID, "30", "8", "expenditure", "经典模式", "购买垃圾桶", "垃圾桶");

								LORVOTEC.TJEvents("JDMS_GMLJT");

								GameManager.BuyRubbishNum ++;
								// A purchase sets the count to 8 rather than adding 8.
								GameManager.RubbishNum = 8;
								GameManager.CoinNum = da.dataPlayer.gold;
								UIEvents.UICtrl.CheckStyle(false);
								
								CheckRBicon();
							}
						});
					}
					else {
						// With too few coins, the daily-gift screen opens while fewer than 8
						// claims are used; otherwise the shop opens.
						if(GameManager.DailyGiftNum < 8) {
							GameManager.Instance.OpenScene(GameManager.SceneName.GiftDetail); // 每日金币机会
						}
						else {
							GameManager.Instance.OpenScene(GameManager.SceneName.Shop); // 商店
						}
					}
				}
			}

			// This runs before any purchase reply arrives; the callback calls CheckRBicon again.
			CheckRBicon();
		}
	}

	// 检查垃圾桶图标
	void CheckRBicon() {
		RBAnim.SetActive(true);
		RBicon.gameObject.SetActive(false);

		foreach(GameObject g in RBObj) {
			g.SetActive(false);
		}

		// RBObj[1] shows only with fewer than 2 purchases and no bins left; every other case shows
		// RBObj[0] with sprite 1. RBObj needs at least two entries.
		if(GameManager.BuyRubbishNum < 2) {
			if(GameManager.RubbishNum == 0) {
				RBObj[1].SetActive(true);
			}
			else {
				RBObj[0].SetActive(true);
				RBicon.spriteId = 1;
			}
		}
		else {	
			RBObj[0].SetActive(true);
			RBicon.spriteId = 1;
		}
	}

	void Btn_Back() {
		GameManager.Instance.ChangeTo(GameManager.SceneName.Title);
	}

	//////////////////////////////////////////////////////////特殊模块或效果///////////////////////////////
	public void OpenStarE() {
		StarEx.SetActive(true);
	}

	void CloseStarE() {
		StarEx.SetActive(false);
	}
}
