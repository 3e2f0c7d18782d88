// Stand-in for the game's own server, WeChat's OAuth service and the BI tracking collector: one
// HttpListener on 127.0.0.1 keeping accounts in memory (and in SaveFile between runs, when set).
// Game API: GET /<name>?uid=<account>&... answers
// {"status":0|1, "player":{account}, "ranks":[...], figures...} (see HTTPServer in the game).
// WeChat: /wx/oauth2/access_token?code= and /wx/userinfo?access_token=&openid=, answered from WXUsers.
// BI: /tracking/?... is recorded in Tracking and answered "status:SECCESS".
// Any .../head/... path serves a PNG avatar (for QQ/WeChat head image urls).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace GameServer
{
	// One account; its public fields are the "player" object of the answers.
	public class Account
	{
		public string userid, nickname, headimg = "", city = "unknow", logintype = "Guest", targetid = "";
		public int gender, age, gold = 100, score, popstar, PKscore = 1000, PKwincount, wincount, picsharecount;
		public int selectskin = 1, skinlist = 1;          // bit masks 2^skin; skin 0 is owned
		public int scorerank, PKrank, wincountrank;       // recomputed for every answer
		public int invitegold;                            // gold got from players who entered this id
		public string giftday = ""; public int giftnum; public long giftnext;   // daily gift
		public long trialstart;                           // skin trial: 0 not started, -1 ended by the game
		public Dictionary<string, int> prices = new Dictionary<string, int>();
	}

	// A WeChat user as WeChat's sign-in would give it, keyed in Server.WXUsers by its login code;
	// access_token: the one its code gives (null: made at the first exchange).
	public class WXUser { public string openid, access_token, nickname, headimgurl; public int sex; }

	public class Server
	{
		public Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
		public Dictionary<string, WXUser> WXUsers = new Dictionary<string, WXUser>();
		public List<string> Tracking = new List<string>();
		public int Port;
		public long Shift;   // seconds added to the clock: the start's "wait" passes the game's time at once
		public string SaveFile;   // the accounts are read from it at Start and written to it at Stop
		public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }
		public const int TrialSeconds = 21600, GiftWait = 300, TrialMask = 2;
		static readonly int[] GiftGold = { 10, 15, 20, 25, 35, 45, 65, 85 };
		static readonly Dictionary<int, int> SkinPrice = new Dictionary<int, int> { { 2, 600 }, { 4, 800 }, { 8, 800 }, { 16, 800 } };
		static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
		static readonly JsonSerializerOptions Opt = new JsonSerializerOptions { IncludeFields = true };
		HttpListener listener;

		public void Start(int port = 0)
		{
			if (port == 0)
			{
				TcpListener t = new TcpListener(IPAddress.Loopback, 0);
				t.Start();
				port = ((IPEndPoint)t.LocalEndpoint).Port;
				t.Stop();
			}
			Port = port;
			if (SaveFile != null && File.Exists(SaveFile))
				Accounts = JsonSerializer.Deserialize<Dictionary<string, Account>>(File.ReadAllText(SaveFile), Opt);
			listener = new HttpListener();
			listener.Prefixes.Add(Url);
			listener.Start();
			new Thread(Loop) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Close();
			lock (this) if (SaveFile != null) File.WriteAllText(SaveFile, JsonSerializer.Serialize(Accounts, Opt));
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext c;
				try { c = listener.GetContext(); } catch { return; }
				string path = c.Request.Url.AbsolutePath.Trim('/'), query = c.Request.Url.Query.TrimStart('?');
				byte[] body;
				lock (this)
				{
					if (path.Contains("head/")) body = Png;
					else if (path == "tracking")
					{
						Tracking.Add(HttpUtility.UrlDecode(query));
						body = Encoding.UTF8.GetBytes("status:SECCESS");
					}
					else body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(Answer(path, HttpUtility.ParseQueryString(query)), Opt));
				}
				try { c.Response.ContentLength64 = body.Length; c.Response.OutputStream.Write(body, 0, body.Length); c.Response.Close(); } catch { }
			}
		}

		static int Int(string s) { int n; int.TryParse(s, out n); return n; }

		object Answer(string path, NameValueCollection q)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + Shift;
			WXUser u;
			if (path == "wx/oauth2/access_token")
			{
				if (!WXUsers.TryGetValue(q["code"] ?? "", out u)) return new { errcode = 40029, errmsg = "invalid code" };
				if (u.access_token == null) u.access_token = Guid.NewGuid().ToString("N");
				return new { u.access_token, expires_in = 7200, u.openid, scope = "snsapi_userinfo" };
			}
			if (path == "wx/userinfo")
			{
				u = WXUsers.Values.FirstOrDefault(x => x.access_token != null && x.access_token == q["access_token"] && x.openid == q["openid"]);
				if (u != null) return new { u.openid, u.nickname, u.sex, u.headimgurl };
				return new { errcode = 40001, errmsg = "invalid credential" };
			}

			Dictionary<string, object> r = new Dictionary<string, object>();
			Account a;
			if (path == "login" || path == "link")
			{
				// Guests log in by their machine id, QQ/WeChat accounts by their openid: that id is the account id.
				string id = q["id"] ?? "";
				Accounts.TryGetValue(id, out a);
				if (a == null && id != "")
					Accounts[id] = a = new Account { userid = id, logintype = q["logintype"] ?? "Guest",
						nickname = q["nickname"] ?? "游客" + (Accounts.Count + 1), gender = Int(q["gender"]) };
				if (a != null && q["headimg"] != null) a.headimg = q["headimg"];
			}
			else Accounts.TryGetValue(q["uid"] ?? "", out a);

			bool ok = a != null && Do(path, q, a, r, now);
			Rank();
			if (path.EndsWith("rank"))
			{
				Func<Account, int> key = path == "scorerank" ? x => x.scorerank : path == "pkrank" ? x => x.PKrank : x => x.wincountrank;
				IEnumerable<Account> top = Accounts.Values.OrderBy(key).Take(100);
				r["ranks"] = top.ToList<object>();
				ok = true;
			}
			if (path.Contains("dailygift") && a != null)
			{
				r["dailygiftnum"] = a.giftnum;
				r["dailygifttime"] = a.giftnum < 8 ? Math.Max(0, a.giftnext - now) : 0;
			}
			if (path.Contains("skintrial") && a != null)
			{
				r["skintrial"] = a.trialstart >= 0 ? TrialMask : 0;
				// A started trial's running second counts as spent; one over reads its last second, for the game to end it.
				r["trialtime"] = a.trialstart == 0 ? TrialSeconds : a.trialstart > 0 ? Math.Max(1, TrialSeconds - 1 - (now - a.trialstart)) : 0;
			}
			r["status"] = ok ? 0 : 1;
			if (!r.ContainsKey("player"))
				r["player"] = a ?? (object)new { scorerank = -1, PKrank = -1, wincountrank = -1 };
			return r;
		}

		// The request's work on the account; false refuses it (status 1).
		bool Do(string path, NameValueCollection q, Account a, Dictionary<string, object> r, long now)
		{
			int n;
			switch (path)
			{
				case "login": case "link": case "scorerank": case "pkrank": case "winrank": case "skintrial": return true;
				case "editinfo":
					a.nickname = q["name"]; a.gender = Int(q["gender"]); a.age = Int(q["age"]);
					return true;
				case "userinfo":
					// Empty id: a random other account as the opponent.
					List<Account> others = Accounts.Values.Where(x => x != a).ToList();
					Account opponent = string.IsNullOrEmpty(q["id"]) ? (others.Count > 0 ? others[Random.Shared.Next(others.Count)] : null) : Accounts.GetValueOrDefault(q["id"]);
					if (opponent == null) { r["player"] = new object(); return false; }
					r["player"] = opponent;
					return true;
				case "usegold":
					n = Int(q["n"]);
					if (n > a.gold) return false;
					a.gold -= n;
					return true;
				case "refreshscore":
					// score and stars are the player's record and total stars: the best is kept.
					a.score = Math.Max(a.score, Int(q["score"]));
					a.popstar = Math.Max(a.popstar, Int(q["stars"]));
					return true;
				case "pkinfo":
					// A match's new PK score; a negative one is the video correction: |score|, not a match.
					n = Int(q["score"]);
					if (n < 0) a.PKscore = -n;
					else
					{
						if (n > a.PKscore) { a.PKwincount++; a.wincount++; }
						a.PKscore = n;
					}
					return true;
				case "sharecount":
					a.picsharecount++;
					return true;
				case "sharegoldinfo":
					r["sharegold"] = ShareGold(a);
					r["sharetotalgold"] = Accounts.Values.Sum(ShareGold);
					return true;
				case "sharereward":
					// Entering an inviter's id gives both 30 gold, once per player.
					string inviterId = q["targetid"] ?? "";
					r["sharereward"] = a.invitegold;
					if (inviterId == "") return true;
					Account inviter;
					if (a.targetid != "" || inviterId == a.userid || !Accounts.TryGetValue(inviterId, out inviter)) return false;
					a.targetid = inviterId; a.gold += 30;
					inviter.gold += 30; inviter.invitegold += 30;
					r["sharereward"] = a.invitegold;
					return true;
				case "pricecount":
					string type = q["type"] ?? "";
					r["pricecount"] = a.prices[type] = a.prices.GetValueOrDefault(type) + 1;
					return true;
				case "dailygift": case "getdailygift":
					string today = DateTimeOffset.FromUnixTimeSeconds(now).LocalDateTime.ToString("yyyy-MM-dd");
					if (a.giftday != today) { a.giftday = today; a.giftnum = 0; a.giftnext = 0; }
					if (path == "dailygift") return true;
					if (a.giftnum >= 8 || now < a.giftnext) return false;
					a.gold += GiftGold[a.giftnum++];
					a.giftnext = now + GiftWait;
					return true;
				case "setskintrial":
					if (q["arg"] == "0") EndTrial(a);
					else if (a.trialstart == 0) a.trialstart = now;
					return true;
				case "buyskin":
					n = Int(q["mask"]);
					int price;
					if (!SkinPrice.TryGetValue(n, out price) || (a.skinlist & n) != 0 || a.gold < price) return false;
					a.gold -= price; a.skinlist |= n; a.selectskin = n;
					return true;
				case "selectskin":
					n = Int(q["mask"]);
					if ((a.skinlist & n) == 0 && !(n == TrialMask && a.trialstart > 0)) return false;
					a.selectskin = n;
					return true;
				case "battlereward":
					if (a.wincount == 0) return false;
					a.gold += Int(q["gold"]); a.wincount = 0;
					return true;
			}
			return false;
		}

		static int ShareGold(Account a) { return a.invitegold + (a.targetid != "" ? 30 : 0); }

		static void EndTrial(Account a)
		{
			a.trialstart = -1;
			if (a.selectskin == TrialMask && (a.skinlist & TrialMask) == 0) a.selectskin = 1;
		}

		void Rank()
		{
			int i = 0;
			foreach (Account x in Accounts.Values.OrderByDescending(x => x.score)) x.scorerank = ++i;
			i = 0;
			foreach (Account x in Accounts.Values.OrderByDescending(x => x.PKscore)) x.PKrank = ++i;
			i = 0;
			foreach (Account x in Accounts.Values.OrderByDescending(x => x.wincount)) x.wincountrank = ++i;
		}
	}
}
