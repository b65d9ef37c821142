// Part of the stand-in for the game's server: the console program. It answers the game's routes on
// http://127.0.0.1:PORT/ (--port N, default 8080, the port of NetworkSetting.json) until it is
// killed, and writes one line per request to standard error. It starts with one account besides the
// users' own (see Main).
using System;
using System.Threading;

public static class Program
{
	public static int Main(string[] args)
	{
		int port = 8080;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port) && port >= 0 && port <= 65535)
			{
				i++;
			}
			else
			{
				Console.Error.WriteLine("usage: GameServer [--port N]");
				return 2;
			}
		}

		GameServer server = new GameServer();
		// One other player from the start, whom the quest offers as a companion: the forced
		// tutorial's quest has the first user choose one.
		server.State.CreateAccount("Companion", Guid.NewGuid().ToString("N"), string.Empty, "android");
		server.Log = line => Console.Error.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + line);
		server.Start(port);
		Console.Error.WriteLine("GameServer listening on " + server.Url);

		ManualResetEvent stop = new ManualResetEvent(false);
		Console.CancelKeyPress += (sender, e) =>
		{
			e.Cancel = true;
			stop.Set();
		};
		stop.WaitOne();
		server.Stop();
		return 0;
	}
}
