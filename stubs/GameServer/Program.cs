// Stand-in for the game's server (not the real server): started on its own (`dotnet run --project stubs/GameServer`).
// Settings: GAME_SERVER_PORT (or --port N; default 8470, 0 = any free port), GAME_DATA_DIR (or --data DIR; default the repo's data/).
// It prints "server http://127.0.0.1:PORT/" and runs until killed, Ctrl+C, a line "quit", or its standard input closes.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	internal static class Program
	{
		public const int DefaultPort = 8470;

		private static int Main(string[] args)
		{
			string portText = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			string data = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
			for (int i = 0; i + 1 < args.Length; i++) {
				if (args[i] == "--port") {
					portText = args[++i];
				} else if (args[i] == "--data") {
					data = args[++i];
				}
			}
			int port = DefaultPort;
			if (!string.IsNullOrEmpty(portText) && (!int.TryParse(portText, out port) || port < 0 || port > 65535)) {
				Console.Error.WriteLine("bad port: " + portText);
				return 2;
			}
			data = string.IsNullOrEmpty(data) ? FindData() : data;
			if (!Directory.Exists(data)) {
				Console.Error.WriteLine("no data folder: " + data);
				return 2;
			}

			var server = new Server(data);
			server.Start(port);
			Console.WriteLine("server " + server.Url);
			Console.WriteLine("data " + Path.GetFullPath(data));
			Console.Out.Flush();

			var stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
			if (!StdinIsNull()) {
				var reader = new Thread(() => {
					string line;
					while ((line = Console.In.ReadLine()) != null) {
						if (line.Trim() == "quit") {
							break;
						}
					}
					stop.Set();
				}) { IsBackground = true, Name = "stdin" };
				reader.Start();
			}
			stop.Wait();
			server.Stop();
			return 0;
		}

		// Started in the background with no input (< /dev/null): wait for a signal only.
		private static bool StdinIsNull()
		{
			try {
				var link = new FileInfo("/proc/self/fd/0").LinkTarget;
				return link == "/dev/null";
			} catch (Exception) {
				return false;
			}
		}

		// The repo's data/ folder: upwards from here or from the program, the folder holding data/ and src/.
		private static string FindData()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory }) {
				for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent) {
					if (Directory.Exists(Path.Combine(dir.FullName, "data")) && Directory.Exists(Path.Combine(dir.FullName, "src"))) {
						return Path.Combine(dir.FullName, "data");
					}
				}
			}
			return Path.GetFullPath("data");
		}
	}
}
