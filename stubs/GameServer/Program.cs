// Stand-in for the game's own server, WeChat's OAuth and the BI collector, run alone:
// `dotnet run --project stubs/GameServer [port]` (default 8080) until Enter or Ctrl-C.
using System;
using System.Threading;

namespace GameServer
{
	static class Program
	{
		static void Main(string[] args)
		{
			Server s = new Server();
			s.Start(args.Length > 0 ? int.Parse(args[0]) : 8080);
			Console.WriteLine("Game server stand-in on " + s.Url + " (Enter or Ctrl-C stops it)");
			if (Console.ReadLine() == null) Thread.Sleep(Timeout.Infinite);
			s.Stop();
		}
	}
}
