// The start: the game-server stand-in on 127.0.0.1 (none with --offline), the game's settings pointed
// at it, the scene built, then frames in real time (~30 fps) while typed commands come from stdin:
//   tap PATH | type PATH TEXT | place ROW COL | rotate | click LABEL | key K | wait SECONDS | wakeup QQ|WX | log | show | quit
// --data FOLDER keeps the game's data (persistentDataPath) and the server's accounts there between
// starts; without it the start's own data folder is removed at the end. --sample builds the analytics
// sample scene (TDMSample, MyTest) instead of the game.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using StandIn;

public static class Program
{
	static GameServer.Server server;
	static double waited;
	static int androidSeen, trackingSeen, logSeen;

	public static void Main(string[] args)
	{
		int d = Array.IndexOf(args, "--data");
		string data = d >= 0 && d + 1 < args.Length ? Path.GetFullPath(args[d + 1]) : null;
		string url;
		if (args.Contains("--offline"))
		{
			// a free port where nothing answers
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			url = "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/";
			l.Stop();
		}
		else
		{
			server = new GameServer.Server();
			if (data != null) server.SaveFile = Path.Combine(Directory.CreateDirectory(data).FullName, "server-accounts.json");
			server.Start();
			url = server.Url;
		}
		Boot(server, url, data, args.Contains("--sample"));

		var lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		const float dt = 1 / 30f;
		var clock = Stopwatch.StartNew();
		double next = 0;
		while (!Engine.QuitRequested && !lines.IsCompleted)
		{
			if (lines.TryTake(out var line))
			{
				if (!Command(line.Trim())) break;
				next = clock.Elapsed.TotalSeconds;
				continue;
			}
			Engine.Step(dt);
			next += dt;
			double sleep = next - clock.Elapsed.TotalSeconds;
			if (sleep > 0) Thread.Sleep((int)(sleep * 1000));
		}
		UnityEngine.PlayerPrefs.Save();
		if (server != null) server.Stop();
		if (data == null) Directory.Delete(UnityEngine.Application.persistentDataPath, true);
	}

	// The game's settings pointed at the server stand-in (its WeChat account made from the sign-in
	// stand-in's), then a new world with the scene: what the tests start from too.
	public static void Boot(GameServer.Server server, string url, string dataPath = null, bool sample = false)
	{
		StandIn.Android.Reset();
		HTTPServer.ServerUrl = url;
		LoginManager.WXUrl = url + "wx/";
		BI.TrackingUrl = url + "tracking/";
		StandIn.Android.QQFigureUrl = url + "qq/head/40";
		if (server != null)
			server.WXUsers[StandIn.Android.WXCode] = new GameServer.WXUser { openid = StandIn.Android.WXOpenId,
				access_token = StandIn.Android.WXToken, nickname = "微信玩家", sex = 2, headimgurl = url + "wx/head/132" };
		Engine.Reset(dataPath);
		if (sample) Scene.BuildSample(); else Scene.Build();
	}

	// Runs one command and prints its output; false on quit.
	static bool Command(string line)
	{
		var w = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		string rest = w.Length > 1 ? w[1].Trim() : "";
		try
		{
			switch (w[0])
			{
				case "quit": return false;
				case "show": Console.Write(Driver.Show()); break;
				case "tap": Console.WriteLine(Driver.Tap(rest) ? "tapped " + rest : rest + " cannot be tapped now"); break;
				case "type":
					var t = rest.Split(' ', 2);
					Console.WriteLine(Driver.Type(t[0], t.Length > 1 ? t[1] : "") ? "typed" : t[0] + " cannot be edited now");
					break;
				case "place":
					var n = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
					Console.WriteLine(Driver.Place(n[0], n[1]) ? "placed" : "not placed");
					break;
				case "rotate": Console.WriteLine(Driver.Rotate() ? "rotated" : "cannot rotate now"); break;
				case "click": Console.WriteLine(Driver.Click(rest) ? "clicked " + rest : rest + " is not drawn now"); break;
				case "key": Driver.Key(rest); Console.WriteLine("key " + rest); break;
				case "wait":
					float s = float.Parse(rest, CultureInfo.InvariantCulture);
					Driver.Wait(s);
					// the server's clock passes the skipped time too
					if (server != null) server.Shift = (long)(waited += s);
					break;
				case "wakeup": StandIn.Android.WakeUp(rest); Console.WriteLine("woken through " + rest); break;
				case "log":
					// what the outside received since the last log
					Print("android: ", StandIn.Android.Log, ref androidSeen);
					if (server != null) lock (server) Print("BI: ", server.Tracking, ref trackingSeen);
					Print("Debug.Log: ", Engine.Log, ref logSeen);
					break;
				default: Console.WriteLine("commands: tap PATH | type PATH TEXT | place ROW COL | rotate | click LABEL | key K | wait SECONDS | wakeup QQ|WX | log | show | quit"); break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("error: " + e.Message);
		}
		return true;
	}

	static void Print(string label, List<string> lines, ref int seen)
	{
		for (; seen < lines.Count; seen++) Console.WriteLine(label + lines[seen]);
	}
}
