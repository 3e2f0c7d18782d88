// The game's client of its own server. Every request is a GET on ServerUrl + its name with the current
// account (uid = GameManager.LocalAccountID) and its arguments as query parameters, run as a coroutine on
// GameManager; the JSON answer becomes a DataArgs given to the callback: status 0 = done, "player" = the
// account afterwards, "ranks" = a ranking, plus the figures some requests give. A failed request (no
// answer) calls no callback: it marks the game offline and shows the tip 无互联网连接.
// RequestRefreshScore's third argument (the game always passes null) is an extra figure sent as "x" only
// when given; the server does not read it.
using System;
using System.Collections;
using UnityEngine;

public static class HTTPServer {
	public static string ServerUrl = "http://127.0.0.1:8080/";
	/// <summary> Called once when the next request ends (answered or failed), then cleared. </summary>
	public static Action LsCallBack;

	/// <summary> Guest login by machine id; the account is created on first sight. </summary>
	public static void RequestLogin(string accountId, Action<DataArgs> cb) { Request("login", cb, "id", accountId); }
	public static void RequestEditInfo(string name, string gender, string age, Action<DataArgs> cb) { Request("editinfo", cb, "name", name, "gender", gender, "age", age); }
	/// <summary> An account's profile; empty id: a random opponent's. </summary>
	public static void GetUserInfo(string id, Action<DataArgs> cb) { Request("userinfo", cb, "id", id); }
	/// <summary> Spends n gold (n &lt; 0 adds -n); refused without enough gold. </summary>
	public static void RequestUseGold(int n, Action<DataArgs> cb) { Request("usegold", cb, "n", n.ToString()); }
	/// <summary> The classic record and the total stars; the server keeps the best. </summary>
	public static void RequestRefreshScore(string score, string stars, string x, Action<DataArgs> cb) { Request("refreshscore", cb, "score", score, "stars", stars, "x", x); }
	/// <summary> The new PK score after a match; a negative one is the video's correction to -score (no match counted). </summary>
	public static void CheckPKInfo(int score, Action<DataArgs> cb) { Request("pkinfo", cb, "score", score.ToString()); }
	public static void RequestScoreRank(Action<DataArgs> cb) { Request("scorerank", cb); }
	public static void RequestPKRank(Action<DataArgs> cb) { Request("pkrank", cb); }
	public static void RequestWinRank(Action<DataArgs> cb) { Request("winrank", cb); }
	public static void RequestShareCount(Action<DataArgs> cb) { Request("sharecount", cb); }
	public static void RequestShareGoldInfo(Action<DataArgs> cb) { Request("sharegoldinfo", cb); }
	/// <summary> Claims the inviter's reward (empty id: only the figures). </summary>
	public static void GetShareRward(string targetid, Action<DataArgs> cb) { Request("sharereward", cb, "targetid", targetid); }
	/// <summary> Counts a purchase of that tier; pricecount "1" = its first. </summary>
	public static void RequestPriceCount(string type, Action<DataArgs> cb) { Request("pricecount", cb, "type", type); }
	public static void DailyGift(Action<DataArgs> cb) { Request("dailygift", cb); }
	public static void GetDailyGift(Action<DataArgs> cb) { Request("getdailygift", cb); }
	public static void GetSkinTrial(Action<DataArgs> cb) { Request("skintrial", cb); }
	/// <summary> "" starts the trial, "0" ends it. </summary>
	public static void SetSkinTrial(string arg, Action<DataArgs> cb) { Request("setskintrial", cb, "arg", arg); }
	public static void RequestBuySkin(string mask, string price, Action<DataArgs> cb) { Request("buyskin", cb, "mask", mask, "price", price); }
	public static void RequestSelectSkin(string mask, Action<DataArgs> cb) { Request("selectskin", cb, "mask", mask); }
	/// <summary> The battle-rank reward: adds the gold and starts the win count again. </summary>
	public static void GetBattleReward(int gold, Action<DataArgs> cb) { Request("battlereward", cb, "gold", gold.ToString()); }

	/// <summary> args: name, value, name, value ... (null values are left out) </summary>
	public static void Request(string name, Action<DataArgs> cb, params string[] args) {
		string url = ServerUrl + name + "?uid=" + WWW.EscapeURL(GameManager.LocalAccountID ?? string.Empty);
		for (int i = 0; i < args.Length; i += 2)
			if (args[i + 1] != null) url += "&" + args[i] + "=" + WWW.EscapeURL(args[i + 1]);
		Get(url, cb);
	}

	public static void Get(string url, Action<DataArgs> cb) {
		GameManager.Instance.StartCoroutine(Send(url, cb));
	}

	static IEnumerator Send(string url, Action<DataArgs> cb) {
		WWW www = new WWW(url);
		yield return www;
		Action ls = LsCallBack;
		LsCallBack = null;
		if (www.error != null) {
			Debug.Log(www.error);
			GameManager.isConnect = false;
			GameManager.Instance.Tips.SetText((int)TipName.无互联网连接);
		}
		else cb(new DataArgs(www.text));
		if (ls != null) ls();
	}
}
