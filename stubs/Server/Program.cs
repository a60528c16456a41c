// Stand-in for the game's web services (the mobile service, the ad file hosts and the level
// server): run it, then point the game's hosts at it with the player's --map.
using System;
using System.Threading;

namespace StandInServer
{
	public static class Program
	{
		/// <summary>Usage: Server [PORT] (default 5123). Listens on 127.0.0.1 until Ctrl+C.</summary>
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 5123;
			using (WebServer server = new WebServer())
			{
				Console.WriteLine("Listening on " + server.Start(port));
				ManualResetEvent stop = new ManualResetEvent(false);
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
				stop.WaitOne();
			}
		}
	}
}
