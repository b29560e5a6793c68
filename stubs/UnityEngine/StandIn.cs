// Stand-in for the Unity engine: its settings, read from the environment (not a Unity API).
using System;
using System.IO;

namespace UnityEngine.StandIn
{
	// where the pointer is on the screen: Input.mousePosition
	public static class Pointer
	{
		public static Vector3 position;
	}

	public static class Settings
	{
		// GAME_SERVER_URL: the stand-in server that takes every http(s) address the game names
		public static string ServerUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		// GAME_DATA_DIR: the data folder (asset bundles' text assets, stage files)
		public static string DataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? FindData();
		// GAME_SAVE_DIR: Application.persistentDataPath, where PlayerPrefs are kept
		public static string PersistentDataPath = Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? Path.Combine(Path.GetTempPath(), "game-save");

		static string FindData()
		{
			for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent) {
				if (Directory.Exists(Path.Combine(dir.FullName, "data")) && Directory.Exists(Path.Combine(dir.FullName, "src"))) {
					return Path.Combine(dir.FullName, "data");
				}
			}
			return Path.GetFullPath("data");
		}

		// every absolute http(s) address goes to the stand-in server, keeping its path
		public static string Redirect(string url)
		{
			if (string.IsNullOrEmpty(ServerUrl) || url == null || url.StartsWith(ServerUrl)) {
				return url;
			}
			var uri = new Uri(url);
			return ServerUrl.TrimEnd('/') + uri.PathAndQuery;
		}
	}
}
