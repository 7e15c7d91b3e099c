// Stand-in for the SmartFox server the game connects to: starts Server (Server.cs) on 127.0.0.1 and runs until stopped.
// Port: the first argument, else PROGRAM_SMARTFOX_PORT, else 9933.
using System;
using System.IO;
using System.Threading;

namespace SmartFoxServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PROGRAM_SMARTFOX_PORT");
			int port = Server.DefaultPort;
			if (!string.IsNullOrEmpty(portText) && !int.TryParse(portText, out port))
			{
				Console.Error.WriteLine("usage: SmartFoxServer [port]");
				return 2;
			}
			using (Server server = new Server(port, TextWriter.Synchronized(Console.Out)))
			{
				server.Start();
				Console.WriteLine("smartfox: listening on 127.0.0.1:" + server.Port + " (set PROGRAM_SMARTFOX=127.0.0.1:" + server.Port + " for the game); Ctrl+C stops");
				ManualResetEvent stop = new ManualResetEvent(false);
				Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
				AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
				stop.WaitOne();
			}
			return 0;
		}
	}
}
