using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's start and its shared state. Screens are children of UICamera, Scenes[(int)SceneName].
/// Decisions:
/// - isNew (tutorial pending): the account has no classic record (score 0) and this device keeps no
///   classic round of it (PlayerPrefs "ClassicAccountID" is another account, ClassicCtrl's own test of a
///   new account), so a kept round goes on without the tutorial; and Classic has not opened in this
///   process (ClassicCtrl.Start begins the tutorial once), so a later new account plays without it.
/// - IfLocal(key): the local (offline) guest's keys get "Local" appended; online accounts (guest,
///   QQ, WeChat) use the plain key.
/// - Title video (PlayVideo): at most VideoMax (5) rewarded videos a day, counted in PlayerPrefs.
/// - The Android back key (Escape) opens Exit on Login and Title when nothing is open over them.
/// - ReLogin (log-out confirmation) opens from OpenReLogin, the message of Login/Style2's log-out button.
/// - CreatMap's hidden: true builds the cells hidden (every caller passes false).
/// - The connection (a GET of HTTPServer.ServerUrl) is checked at the start and every 5 s after.
/// - CheckPunish (TitleCtrl.OnEnable, so also after the start's login) sends the stored PKPunish and Classic
///   figures when connected; the Classic ones wait while TitleCtrl uploads a guest's changed record instead.
/// </summary>
public class GameManager : MonoBehaviour
{
	public enum DataID
	{
		CurrentScore, RubbishNum, ClassicRecord, OpponentScore, ClassisStarNum, CurrentStarNum, CoinNum, MyName, MyCity,
		BattleRecord, BattleWin, ClassicRank, BattleRank, HeadImage, MyGender, PKScore, PKWinCount, PKRank, MyAge
	}

	// Classic is 1: Map's PlayerPrefs keys start with it.
	public enum SceneName
	{
		Login, Classic, Title, Battle, Finish, Shop, Rank, Skin, DataScene, ShareUrl, GiftDetail, VersionInfo, SyncTipCtrl, Exit, ReLogin
	}

	public static GameManager Instance;

	public Camera UICamera;
	public GameObject[] Scenes;
	public TipsCtrl Tips;
	public Sprite Icon;
	public Map MapPrefab;
	public tk2dSpriteCollectionData[] Skins;

	public static List<SceneName> SceneList = new List<SceneName>();
	public static SceneName CurrentScene;
	public static SceneName LastScene;

	public static int Length = 5;
	public static float Clearance = 0.7f;
	public static Map[][] MapArray;
	public const int VideoMax = 5;

	public static bool isConnect;
	public static bool isNew;
	public static string LocalAccountID = string.Empty;
	public static string MachineAccountID;
	public static string LocalGuestAccountID;
	public static string UserID = string.Empty;

	public static int DailyGiftNum, DailyGiftTime, SkinTrialID, TrialTime, MySkinList, MySelectSkin;
	public static int RemoteClassicRecord, RemoteStarNum, PicShareCount;
	public static int ShareReward = 30;

	public static int SkinID
	{
		get { int id = 0; while ((MySelectSkin >> id) > 1) id++; return id; }
	}

	public static string LeapPayData
	{
		get { return PlayerPrefs.GetString("LeapPayData", "NULL"); }
		set { PlayerPrefs.SetString("LeapPayData", value); }
	}

	static void Set<T>(ref T field, T value, DataID id)
	{
		field = value;
		GameEventManager.TriggerCheckData((int)id);
	}

	// The Classic round's figures are kept as they change, under the keys ClassicCtrl.Initial reads back.
	static void Keep(string key, int value)
	{
		if (SceneList.Contains(SceneName.Classic)) PlayerPrefs.SetInt(IfLocal(key), value);
	}

	static int buyRubbishNum, maxNum, currentScore, opponentScore, rubbishNum, classicRecord, classisStarNum, currentStarNum, coinNum, battleRecord, battleWin,
		classicRank, battleRank, myGender, pkScore, pkWinCount, pkRank, myAge;
	static string myName = string.Empty, myCity = string.Empty;
	static Sprite headImage;

	// In Battle the points are the damage: the player's gain lowers P2Hp, the opponent's P1Hp.
	public static int CurrentScore
	{
		get { return currentScore; }
		set { int gain = value - currentScore; Set(ref currentScore, value, DataID.CurrentScore); Keep("ClassicScore", value); if (gain > 0 && SceneList.Contains(SceneName.Battle)) BattleCtrl.Instance.P2Hp -= gain; }
	}
	public static int OpponentScore
	{
		get { return opponentScore; }
		set { int gain = value - opponentScore; Set(ref opponentScore, value, DataID.OpponentScore); if (gain > 0 && SceneList.Contains(SceneName.Battle)) BattleCtrl.Instance.P1Hp -= gain; }
	}
	public static int RubbishNum { get { return rubbishNum; } set { Set(ref rubbishNum, value, DataID.RubbishNum); Keep("ClassicRubbishNum", value); } }
	public static int BuyRubbishNum { get { return buyRubbishNum; } set { buyRubbishNum = value; Keep("ClassicBuyRubbishNum", value); } }
	public static int MaxNum { get { return maxNum; } set { maxNum = value; Keep("ClassicMaxNum", value); } }
	public static int ClassicRecord { get { return classicRecord; } set { Set(ref classicRecord, value, DataID.ClassicRecord); } }
	public static int ClassisStarNum { get { return classisStarNum; } set { Set(ref classisStarNum, value, DataID.ClassisStarNum); } }
	public static int CurrentStarNum { get { return currentStarNum; } set { Set(ref currentStarNum, value, DataID.CurrentStarNum); Keep("CurrentStarNum", value); } }
	public static int CoinNum { get { return coinNum; } set { Set(ref coinNum, value, DataID.CoinNum); } }
	public static string MyName { get { return myName; } set { Set(ref myName, value, DataID.MyName); } }
	public static string MyCity { get { return myCity; } set { Set(ref myCity, value, DataID.MyCity); } }
	public static int BattleRecord { get { return battleRecord; } set { Set(ref battleRecord, value, DataID.BattleRecord); } }
	public static int BattleWin { get { return battleWin; } set { Set(ref battleWin, value, DataID.BattleWin); } }
	public static int ClassicRank { get { return classicRank; } set { Set(ref classicRank, value, DataID.ClassicRank); } }
	public static int BattleRank { get { return battleRank; } set { Set(ref battleRank, value, DataID.BattleRank); } }
	public static Sprite HeadImage { get { return headImage; } set { Set(ref headImage, value, DataID.HeadImage); } }
	public static int MyGender { get { return myGender; } set { Set(ref myGender, value, DataID.MyGender); } }
	public static int PKScore { get { return pkScore; } set { Set(ref pkScore, value, DataID.PKScore); } }
	public static int PKWinCount { get { return pkWinCount; } set { Set(ref pkWinCount, value, DataID.PKWinCount); } }
	public static int PKRank { get { return pkRank; } set { Set(ref pkRank, value, DataID.PKRank); } }
	public static int MyAge { get { return myAge; } set { Set(ref myAge, value, DataID.MyAge); } }

	Player me;

	void Awake()
	{
		Instance = this;
		SceneList = new List<SceneName>();
		isConnect = false;
		isNew = false;
		if (!PlayerPrefs.HasKey("MachineAccountID")) PlayerPrefs.SetString("MachineAccountID", Guid.NewGuid().ToString("N"));
		MachineAccountID = PlayerPrefs.GetString("MachineAccountID");
		LocalGuestAccountID = "Local" + MachineAccountID;
	}

	void Start()
	{
		LORVOTEC.Init();
		MySocial.Init();
		MySocial.loadInterstitial();
		LORVOTEC.InitAdSdk(LORVOTEC.reyunAppVersion, "YOUR_AD_APP_ID");
		LORVOTEC.ShowStartAd();
		Function.SwitchPlatform(UserType.WX.ToString());
		string ratio = Screen.width + "*" + Screen.height;
		BI.Init(MachineAccountID, ratio, SystemInfo.deviceModel, SystemInfo.operatingSystem);
		LORVOTEC.requestBIData(MachineAccountID, ratio, SystemInfo.deviceModel, SystemInfo.operatingSystem);
		StartCoroutine(checkInternet(ok => {
			ChangeTo(SceneName.Login);
			if (PlayerPrefs.HasKey("LoginType")) LoginCtrl.Instance.OpenLogin2();
			else LoginCtrl.Instance.OpenLogin1();
		}));
		InvokeRepeating("Recheck", 5f, 5f);
	}

	void Recheck()
	{
		bool was = isConnect;
		StartCoroutine(checkInternet(ok => {
			if (ok && !was) Tips.SetText((int)TipName.重新连接成功);
		}));
	}

	public IEnumerator checkInternet(Action<bool> cb)
	{
		WWW www = new WWW(HTTPServer.ServerUrl);
		yield return www;
		isConnect = string.IsNullOrEmpty(www.error);
		if (cb != null) cb(isConnect);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && (CurrentScene == SceneName.Login || CurrentScene == SceneName.Title))
		{
			OpenScene(SceneName.Exit);
		}
	}

	// ---------------- screens ----------------

	public void OpenScene(SceneName name)
	{
		if (CurrentScene != name) LastScene = CurrentScene;
		CurrentScene = name;
		if (!SceneList.Contains(name)) SceneList.Add(name);
		Scenes[(int)name].SetActive(true);
	}

	public void CloseScene(SceneName name)
	{
		SceneList.Remove(name);
		Scenes[(int)name].SetActive(false);
		if (SceneList.Count > 0) CurrentScene = SceneList[SceneList.Count - 1];
	}

	public void ChangeTo(SceneName name)
	{
		GameEventManager.TriggerClearAll();
		foreach (GameObject s in Scenes) s.SetActive(false);
		SceneList.Clear();
		OpenScene(name);
	}

	void OpenReLogin()
	{
		OpenScene(SceneName.ReLogin);
	}

	public tk2dSpriteCollectionData GetSkin()
	{
		return Skins[SkinID];
	}

	/// <summary>
	/// Rows Length .. 2*Length-1 .. Length around centre, as ShareCtrl lays out its copy.
	/// </summary>
	public void CreatMap(Vector3 centre, RandomHex rh, Transform parent, bool hidden)
	{
		MapArray = new Map[Length * 2 - 1][];
		Vector3 C = centre + new Vector3(-(Length - 1) / 2f * Clearance, Clearance / 2f * 1.71f * (Length - 1), 0);
		Vector3 target, target2 = C;
		for (int i = 0; i < Length * 2 - 1; i++)
		{
			MapArray[i] = new Map[i < Length ? Length + i : 3 * Length - 2 - i];
			for (int j = 0; j < MapArray[i].Length; j++)
			{
				if (i < Length)
				{
					target = new Vector3(C.x - Clearance / 2f * i + Clearance * j, C.y - i * Clearance / 2f * 1.71f, C.z);
					if (i == Length - 1 && j == 0) target2 = target;
				}
				else
				{
					target = new Vector3(target2.x + Clearance / 2f * (i + 1 - Length) + Clearance * j, target2.y - (i + 1 - Length) * Clearance / 2f * 1.71f, C.z);
				}
				Map m = Instantiate(MapPrefab, target, Quaternion.identity) as Map;
				m.transform.parent = parent;
				DateSetting.SetLocalPositionZ(m.transform, 0);
				m.Vertical = i;
				m.Horizontal = j;
				m.MapArray = MapArray;
				m.rh = rh;
				m.gameObject.SetActive(!hidden);
				MapArray[i][j] = m;
			}
		}
		foreach (Map[] row in MapArray)
			foreach (Map m in row) m.SetArround();
	}

	public static string IfLocal(string key)
	{
		return LocalAccountID == LocalGuestAccountID ? key + "Local" : key;
	}

	// ---------------- videos ----------------

	public static void PlayVideo(Action todo)
	{
		string day = DateTime.Now.ToString("yyyyMMdd");
		if (PlayerPrefs.GetString("VideoDay") != day)
		{
			PlayerPrefs.SetString("VideoDay", day);
			PlayerPrefs.SetInt("VideoCount", 0);
		}
		if (PlayerPrefs.GetInt("VideoCount") >= VideoMax)
		{
			Instance.Tips.SetText((int)TipName.VIDEOFINISH);
			return;
		}
		PlayVideo2(() => {
			PlayerPrefs.SetInt("VideoCount", PlayerPrefs.GetInt("VideoCount") + 1);
			todo();
		});
	}

	public static void PlayVideo2(Action todo)
	{
		if (LORVOTEC_Android.IsVideoAvaiable()) LORVOTEC_Android.PlayVideo(todo);
		else Instance.Tips.SetText((int)TipName.无可播放的视频);
	}

	// ---------------- login ----------------

	public void LoginLocal()
	{
		string loginType = PlayerPrefs.GetString("LoginType");
		LORVOTEC.AutoLogin(loginType == "QQ" ? Leap.ChannelType.QQ : loginType == "WX" ? Leap.ChannelType.Wechat : Leap.ChannelType.Guest);
	}

	public void LoginWX()
	{
		LORVOTEC.LoginWX();
	}

	public void LoginQQ()
	{
		LORVOTEC.LoginQQ();
	}

	public void LoginOut()
	{
		LORVOTEC.LoginOut();
		LORVOTEC.TJEventsLogout();
		ChangeTo(SceneName.Login);
		LoginCtrl.Instance.OpenLogin1();
	}

	public void PlayerInit(DataArgs da)
	{
		Player p = me = da.dataPlayer;
		string type = p.logintype.ToString();
		PlayerPrefs.SetString("LoginType", type);
		LocalAccountID = p.userid;
		UserID = type == "Guest" ? string.Empty : p.userid;
		MyName = p.nickname;
		MyCity = p.city;
		MyGender = (int)p.gender;
		MyAge = p.age;
		CoinNum = p.gold;
		ClassicRecord = RemoteClassicRecord = p.score;
		ClassisStarNum = RemoteStarNum = p.popstar;
		ClassicRank = p.scorerank;
		PKScore = BattleRecord = p.PKscore;
		PKWinCount = p.PKwincount;
		PKRank = p.PKrank;
		BattleWin = p.wincount;
		BattleRank = p.wincountrank;
		PicShareCount = p.picsharecount;
		MySkinList = p.skinlist;
		MySelectSkin = p.selectskin;
		isNew = ClassicCtrl.Instance == null && p.score == 0 && PlayerPrefs.GetString("ClassicAccountID") != LocalAccountID;
		HeadImage = null;
		if (!string.IsNullOrEmpty(p.headimg))
		{
			p.GetHeadImage();
			StartCoroutine(WaitHeadImage(p));
		}
		LORVOTEC.setLoginData(type, p.userid);
		LORVOTEC.TJEventsLogin(p.userid, p.nickname, string.Empty, (int)p.logintype, (TDM.UserGender)MyGender, MyAge, 0);
		LORVOTEC.GetNetType();
		GameEventManager.TriggerNewPlayer();
	}

	IEnumerator WaitHeadImage(Player p)
	{
		while (p.headImage == null) yield return null;
		if (p == me) HeadImage = p.headImage;
	}

	/// <summary>
	/// Credits a purchase that was paid but not credited (LeapPayData holds its tier).
	/// </summary>
	public void CheckLeapPay()
	{
		string tier = LeapPayData;
		if (tier == "NULL") return;
		HTTPServer.RequestPriceCount(tier, da => {
			if (da.Data["status"].ToString() != "0") return;
			int gold = new int[] { 600, 1500, 2500, 4000, 13500 }[int.Parse(tier)] * (da.pricecount == "1" ? 2 : 1);
			HTTPServer.RequestUseGold(-gold, da2 => {
				if (da2.Data["status"].ToString() != "0") return;
				LeapPayData = "NULL";
				CoinNum = da2.dataPlayer.gold;
				Tips.SetText((int)TipName.获取担惊受怕补偿金币, gold);
			});
		});
	}

	/// <summary>
	/// Sends what was kept until the server confirmed it: a Battle's PK change (a match left early: -30)
	/// and a Classic end's score and stars; each key is deleted once confirmed.
	/// </summary>
	public void CheckPunish()
	{
		if (!isConnect) return;
		if (PlayerPrefs.HasKey("PKPunish"))
			HTTPServer.CheckPKInfo(PKScore + PlayerPrefs.GetInt("PKPunish"), da => {
				if (da.Data["status"].ToString() != "0") return;
				PKScore = da.dataPlayer.PKscore;
				PKWinCount = da.dataPlayer.PKwincount;
				PKRank = da.dataPlayer.PKrank;
				PlayerPrefs.DeleteKey("PKPunish");
			});
		if (PlayerPrefs.HasKey("ClassicPunish") && !(LORVOTEC.IsGuest() && (ClassicRecord > RemoteClassicRecord || ClassisStarNum > RemoteStarNum)))
			HTTPServer.RequestRefreshScore(PlayerPrefs.GetInt("ClassicPunish").ToString(), PlayerPrefs.GetInt("ClassicStarPunish").ToString(), null, da => {
				if (da.Data["status"].ToString() != "0") return;
				PlayerPrefs.DeleteKey("ClassicPunish");
				PlayerPrefs.DeleteKey("ClassicStarPunish");
				ClassicRecord = RemoteClassicRecord = da.dataPlayer.score;
				ClassisStarNum = RemoteStarNum = da.dataPlayer.popstar;
				ClassicRank = da.dataPlayer.scorerank;
			});
	}
}
