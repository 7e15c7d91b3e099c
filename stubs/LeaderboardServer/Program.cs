// Stand-in for the game's online leaderboard server: starts Server (Server.cs) on 127.0.0.1 and runs until stopped.
// Port: the first argument, else PROGRAM_LEADERBOARD_PORT, else 8090. Hash key: PROGRAM_SCORE_HASH_KEY, else the game's KEYS value.
using System;
using System.Threading;

namespace LeaderboardServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PROGRAM_LEADERBOARD_PORT");
			int port = Server.DefaultPort;
			if (!string.IsNullOrEmpty(portText) && !int.TryParse(portText, out port))
			{
				Console.Error.WriteLine("usage: LeaderboardServer [port]");
				return 2;
			}
			string key = Environment.GetEnvironmentVariable("PROGRAM_SCORE_HASH_KEY") ?? Server.DefaultHashKey;
			using (Server server = new Server(port, key))
			{
				server.Start();
				Console.WriteLine("leaderboard: listening on 127.0.0.1:" + server.Port + " (set PROGRAM_SCORE_SERVER=127.0.0.1:" + server.Port + " for the game); Ctrl+C stops");
				ManualResetEvent stop = new ManualResetEvent(false);
				Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
				AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
				stop.WaitOne();
			}
			return 0;
		}
	}
}
