// Analytics, Function's helpers and the iOS bridges.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using TDM;
using UnityEngine;
using Xunit;

public class AnalyticsTests : GameTest
{
	// TDM_LOG as the process started with it, else tdm.log here
	static string TdmLog => Environment.GetEnvironmentVariable("TDM_LOG") is string p && p != "" ? p : "tdm.log";
	int seen;

	/// <summary>
	/// Reading the log once here moves seen past lines left by earlier tests, so each test's TdmNew
	/// calls return only lines that test caused.
	/// </summary>
	public AnalyticsTests() { TdmNew(); }

	// the lines written since the last call, without the uid
	List<string[]> TdmNew()
	{
		// A missing log file reads as empty, so the result is an empty list and seen stays 0 until
		// the file appears.
		var all = File.Exists(TdmLog) ? File.ReadAllLines(TdmLog) : new string[0];
		// Each line is split on tabs and its second field (the uid) dropped:
		// "task_begin\tU\tMode1" becomes ["task_begin","Mode1"], so f[0] is the call name and
		// later indexes are its arguments.
		var r = all.Skip(seen).Select(l => l.Split('\t')).Select(f => f.Take(1).Concat(f.Skip(2)).ToArray()).ToList();
		// seen takes the file's length after every call, so no line is returned twice.
		seen = all.Length;
		return r;
	}

	// a field of a BI query's jsonString
	static string Json(string q, string key) => System.Text.Json.JsonDocument.Parse(q.Split("jsonString=")[1]).RootElement.GetProperty(key).GetString();

	/// <summary>
	/// Fills the given buffer object from a hex field of the log and returns that same object, so
	/// an assertion can read its fields in one expression.
	/// </summary>
	static T Read<T>(T t, string hex) where T : TBufferBase { t.ReadFrom(new TBufferReader(Convert.FromHexString(hex))); return t; }

	[Fact]
	public void ClassicScreenEventsReachTheDataMasterLogAndReYun()
	{
		// The account gets a recorded score before the guest enters, as the other screen tests do,
		// so the Classic screen opens directly.
		Server.Accounts[GameManager.MachineAccountID] = new GameServer.Account { userid = GameManager.MachineAccountID, score = 50 };
		EnterAsGuest();
		// Lines written during login are dropped here, so the next TdmNew holds only the Classic
		// screen's calls.
		TdmNew();
		Assert.True(Driver.Tap("Title/Btn_Classic"));
		Engine.Run(1);
		Assert.True(Driver.Tap("Classic/Btn_Rubbish"));
		Assert.True(Driver.Tap("Classic/Btn_back"));
		Engine.Run(1);
		// Order matters: the task begins on entering, the bin's event follows, and the task ends
		// on leaving; the trailing space comes from an empty last field joined with spaces.
		Assert.Equal(new[] { "task_begin Mode1", "report_event JDMS_LJTCS 000000010000000000000000", "task_end Mode1 1 " }, TdmNew().Select(f => string.Join(" ", f)));
		Assert.Contains("setNQuest(Mode1,reyun_start,Mode1)", Android.Log);
		Assert.Contains("setEvent(JDMS_LJTCS,null)", Android.Log);
		NoErrors();
	}

	[Fact]
	public void InfoAndUserInfoAreEncodedForTheLibraryAndReadBack()
	{
		LORVOTEC.TJEvents("E1", new Dictionary<string, string> { { "level", "3" }, { "皮肤", "美食" } });
		LORVOTEC.TJEvents("E2");
		LORVOTEC.TJEventsLogin("u1", "玩家", "s1", 2, UserGender.Female, 20, 7);
		LORVOTEC.TJEventsPay("o1", "coin600", 1, 700, 3, 6.5, "RMB", "Shop");
		var l = TdmNew();
		// After the uid is dropped, an event line holds its name at 0, the event id at 1 and the
		// encoded map at 2.
		Assert.Equal(new Dictionary<string, string> { { "level", "3" }, { "皮肤", "美食" } }, Read(new CustomInfo(new()), l[0][2]).KVInfo);
		// An event sent with no map is logged as one pair of empty key and empty value, not as an
		// empty map.
		Assert.Equal(new Dictionary<string, string> { { "", "" } }, Read(new CustomInfo(new()), l[1][2]).KVInfo);
		// The login line carries its encoded user info at index 1, right after the call name.
		var u = Read(new UserInfo(), l[2][1]);
		Assert.Equal(("u1", "玩家", "s1", 2, UserGender.Female, 20, 7), (u.UserID, u.NickName, u.Region, u.AccountType, u.Gender, u.Age, u.Level));
		Assert.Equal("report_pay o1 coin600 1 700 3 6.5 RMB Shop", string.Join(" ", l[3]));
		// Only the last four Android calls are compared, one per call above, in the same order.
		Assert.Equal(new[] { "setEvent(E1,{level=3,皮肤=美食})", "setEvent(E2,null)", "setNLoginWithAccountID(u1,7,1.5.3,玩家,reyun_o,20)",
			"setPayment(o1,3,CNY,6.5,6.5,coin,6,0)" }, Android.Log.Skip(Android.Log.Count - 4));

		// a list's float, double, array, list and map elements, laid out as the typed writes lay them out
		var w = new TBufferWriter();
		w.Write(new List<object> { 1.5f, 2.5, new[] { 1, 2 }, new System.Collections.ArrayList { "a" }, new System.Collections.Hashtable { { "k", 3 } } });
		// The expected bytes are written per element and joined, in the upper-case hex that
		// Convert.ToHexString returns.
		Assert.Equal("00000005" + "3FC00000" + "4004000000000000" + "00000002" + "00000001" + "00000002" + "00000001" + "00000001" + "61" +
			"00000001" + "00000001" + "6B" + "00000003", Convert.ToHexString(w.GetBufferData()));
	}

	[Fact]
	public void MyTestKeysSendTheSixReportsToTheCollector()
	{
		new GameObject("MyTest").AddComponent<MyTest>();
		// The count before the keys, so only the six new reports are checked.
		int n = Server.Tracking.Count;
		// Each key is pressed and one frame stepped before the next key.
		foreach (var k in new[] { KeyCode.Q, KeyCode.W, KeyCode.E, KeyCode.R, KeyCode.T, KeyCode.Y }) { Engine.PressKey(k); Engine.Step(); }
		// Reports arrive over the network, so the test waits up to 5 s for all six.
		Assert.True(Engine.RunUntil(() => Server.Tracking.Count >= n + 6, 5));
		var got = Server.Tracking.Skip(n).ToList();
		foreach (var m in new[] { "Install", "Equipment", "Dau", "Economy", "Payment", "Adtracking" })
			Assert.Single(got, q => q.Contains("metric=" + m + "&") && Json(q, "udid") == "0000000000000");
		Assert.Contains(got, q => q.Contains("metric=Economy&") && Json(q, "genus") == "600金币");
		NoErrors();
	}

	[Fact]
	public void ATitleBIReportIsRetriedUntilTheCollectorAnswers()
	{
		EnterAsGuest();
		// Binding port 0 lets the system pick a free port; stopping the listener leaves nothing on
		// it, so reports sent there fail until the collector starts.
		var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		free.Start();
		int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		BI.TrackingUrl = "http://127.0.0.1:" + port + "/tracking/";
		Assert.True(Driver.Tap("Title/Btn_Video"));
		// At least two failed requests naming the port show that the report was retried before any
		// collector listened.
		Assert.True(Engine.RunUntil(() => Engine.Log.Count(s => s.Contains(":" + port + ")")) >= 2, 5));
		var collector = new GameServer.Server();
		collector.Start(port);
		// A later retry must reach the collector; it is stopped before the assertion so a failure
		// does not leave it running.
		bool got = Engine.RunUntil(() => collector.Tracking.Any(q => q.Contains("metric=Economy&") && Json(q, "phylum") == "观看视频"), 5);
		collector.Stop();
		Assert.True(got);
		NoErrors();
	}

	[Fact]
	public void TDMSampleButtonsReportThroughTheLibrary()
	{
		new GameObject("TDMSample").AddComponent<TDMSample>();
		// One frame lets the sample draw its GUI buttons before they are clicked.
		Engine.Step();
		Engine.GUIButtons.ToList().ForEach(Engine.ClickGUIButton);
		Engine.Step();
		var l = TdmNew();
		// Each button writes exactly one line, in the order the buttons are clicked.
		Assert.Equal(new[] { "set_log", "set_user", "report_login", "report_logout", "report_pay", "report_buy", "report_consume", "report_reward",
			"task_begin", "task_end", "report_upgrade", "report_event" }, l.Select(f => f[0]));
		Assert.Equal("report_pay orderid itemid 1 1 0 99 RMB GameScene", string.Join(" ", l[4]));
		Assert.Equal("nickname", Read(new UserInfo(), l[1][1]).NickName);
		NoErrors();
	}

	[Fact]
	public void OpenQAAndSwitchPlatformShowThePanelAndPlaceTheButtons()
	{
		var cam = GameObject.Find("UICamera").transform;
		Function.OpenQA(true);
		LogMgr.Log("qa on");
		Assert.True(cam.Find("QA").gameObject.activeSelf);
		Function.OpenQA(false);
		LogMgr.Log("qa off");
		Assert.False(cam.Find("QA").gameObject.activeSelf);
		// Only "qa on" reaches the engine log: LogMgr writes while QA is open and not after it is
		// closed.
		Assert.Equal(1, Engine.Log.Count(s => s.StartsWith("qa o")));

		Function.SwitchPlatform("QQ");
		Assert.Contains("buttons: Style1/Btn_QQ Style1/Btn_Guest", Shown);
		var qq = cam.Find("PlayerData/Board1/Btn_QQ");
		// The QQ button sits at x 0 alone and moves to x 1 once a second login button is added, so
		// the buttons are placed by how many are shown.
		Assert.Equal(new Vector3(0, -1.11f, 0), qq.localPosition);
		Function.SwitchPlatform("WX");
		Assert.Contains("Style1/Btn_QQ Style1/Btn_WX Style1/Btn_Guest", Shown);
		Assert.Equal(new Vector3(1, -1.11f, 0), qq.localPosition);
		NoErrors();
	}

	[Fact]
	public void FileHelpersCopyUpdateReadWriteAndDelete()
	{
		string dir = Application.persistentDataPath, src = dir + "/src", dst = dir + "/dst", xml = dst + "/sub/m.xml";
		Directory.CreateDirectory(src + "/sub");
		Function.CreateFile(src, "a.txt", "one");
		// A second CreateFile on the same name appends a line instead of replacing the file,
		// giving "one" and "two".
		Function.CreateFile(src, "a.txt", "two");
		File.WriteAllText(src + "/sub/m.xml", "<manifest xmlns:android=\"http://schemas.android.com/apk/res/android\"><application>" +
			"<meta-data android:name=\"C\" android:value=\"old\" /><meta-data android:name=\"K\" android:value=\"keep\" /></application></manifest>");
		Directory.CreateDirectory(src + "/.svn");
		File.WriteAllText(src + "/sub/x.svn", "");
		Function.CopyDirectory(src, dst);
		// CopyDirectory skips both the .svn folder and any file ending in .svn.
		Assert.False(Directory.Exists(dst + "/.svn") || File.Exists(dst + "/sub/x.svn"));
		Assert.Equal(new[] { "one", "two" }, Function.LoadFile(dst, "a.txt").Cast<string>());
		Assert.Null(Function.LoadFile(dst, "none.txt"));

		Function.UpdateXML(xml, "C", "qq");
		string updated = File.ReadAllText(xml);
		Assert.Contains("android:name=\"C\" android:value=\"qq\"", updated);
		Assert.Contains("android:name=\"K\" android:value=\"keep\"", updated);
		// A name with no matching meta-data leaves the file unchanged.
		Function.UpdateXML(xml, "NONE", "x");
		Assert.Equal(updated, File.ReadAllText(xml));

		Function.CopyFile(dst + "/a.txt", dir + "/b.txt");
		// Read-only, so the assertion below shows that DeleteFile removes such a file too.
		File.SetAttributes(dst + "/a.txt", FileAttributes.ReadOnly);
		Function.DeleteFile(dst + "/a.txt");
		Assert.False(File.Exists(dst + "/a.txt"));
		Directory.CreateDirectory(dst + "/sub/.svn");
		Function.DeleteFolder(dst);
		// DeleteFolder deletes the files under dst but keeps its folders, including .svn ones.
		Assert.Equal(new[] { dst + "/sub", dst + "/sub/.svn" }, Directory.GetFileSystemEntries(dst, "*", SearchOption.AllDirectories).Order());
		Assert.Equal("one\ntwo\n", File.ReadAllText(dir + "/b.txt"));
		Assert.True(File.Exists(src + "/sub/m.xml"));
	}

	[Fact]
	public void IOSQQSignInLogsTheAccountInWithItsGender()
	{
		// Each gender string must become its number on the server; every pass uses a new open id,
		// so each pass makes a new account.
		foreach (var (g, n) in new[] { ("男", 1), ("女", 2), ("保密", 0) })
		{
			Android.QQOpenId = "IOS_QQ_" + Guid.NewGuid().ToString("N");
			Android.QQGender = g;
			ReceiveDataFromiOS.GetAuthorize();
			Assert.True(Engine.RunUntil(() => GameManager.LocalAccountID == Android.QQOpenId && Shown.Contains("[Title]"), 5));
			Assert.Contains("Name: QQ玩家", Shown);
			var a = Server.Accounts[Android.QQOpenId];
			Assert.Equal(("QQ", n, Server.Url + "qq/head/0"), (a.logintype, a.gender, a.headimg));
		}
		// a quote in the nickname, escaped in the profile's JSON
		Android.QQOpenId = "IOS_QQ_" + Guid.NewGuid().ToString("N");
		// A quote in the nickname must reach the account unchanged after going through the
		// profile's JSON.
		Android.QQNick = "Q\"Q";
		ReceiveDataFromiOS.GetAuthorize();
		Until(() => GameManager.LocalAccountID == Android.QQOpenId);
		Assert.Equal("Q\"Q", Server.Accounts[Android.QQOpenId].nickname);
		NoErrors();
	}

	[Fact]
	public void IOSShareAndVideoCallbacksRunTheirActionsOnSuccess()
	{
		var go = new GameObject("IOS");
		var ios = go.AddComponent<LORVOTEC_IOS>();
		var rd = go.AddComponent<ReceiveDataFromiOS>();
		// Both components sit on one object so SendMessage on it reaches ReceiveDataFromiOS; one
		// frame is stepped before any call.
		Engine.Step();
		int shared = 0, played = 0;
		LORVOTEC_IOS.Share3("六角拼拼", "text", new Texture2D(2, 2), "http://127.0.0.1/", () => shared++);
		Engine.Run(0.2f);
		Assert.Equal(1, shared);
		// the plain share: the result picture on every platform
		ShareCtrl.filename = Application.persistentDataPath + "/Screenshot1.png";
		LORVOTEC_IOS.Share("text", "http://127.0.0.1/", () => shared++);
		Engine.Run(0.2f);
		Assert.Equal(2, shared);
		Assert.All(Android.Log.Where(l => l.StartsWith("Social.")).TakeLast(6), l => Assert.Contains(ShareCtrl.filename, l));

		LORVOTEC_IOS.ShowHZVideo(() => played++);
		// as the ad SDK's listener calls it
		var hz = typeof(LORVOTEC_IOS).GetMethod("ReceiveHZ", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		hz.Invoke(ios, new object[] { "incentivized_result_incomplete", "" });
		// The incomplete result runs nothing; only the complete one runs the action, once.
		hz.Invoke(ios, new object[] { "incentivized_result_complete", "" });
		Assert.Equal(1, played);
		rd.YumiVideoPlay(() => played++);
		// The finish message reaches the component through SendMessage on its object and runs the
		// stored action once.
		go.SendMessage("FinishYumiVideoCallBack");
		Assert.Equal(2, played);
		NoErrors();
	}
}
