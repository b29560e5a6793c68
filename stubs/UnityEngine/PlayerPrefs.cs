// Stand-in for the Unity engine: PlayerPrefs, kept in playerprefs.json under the persistent data path (StandIn.Settings).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string loadedPath;
		static Dictionary<string, JsonElement> prefs;

		public static int GetInt(string key, int defaultValue = 0)
		{
			Load();
			return prefs.TryGetValue(key, out var value) && value.ValueKind == JsonValueKind.Number ? value.GetInt32() : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			Load();
			return prefs.TryGetValue(key, out var value) && value.ValueKind == JsonValueKind.String ? value.GetString() : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, JsonSerializer.SerializeToElement(value)); }

		public static void SetString(string key, string value) { Set(key, JsonSerializer.SerializeToElement(value)); }

		static void Set(string key, JsonElement value)
		{
			Load();
			prefs[key] = value;
			Write();
		}

		public static void DeleteAll()
		{
			Load();
			prefs.Clear();
			Write();
		}

		static string FilePath
		{
			get { return Path.Combine(StandIn.Settings.PersistentDataPath, "playerprefs.json"); }
		}

		// loaded on first use, and again when the setting points elsewhere
		static void Load()
		{
			if (prefs != null && loadedPath == FilePath) {
				return;
			}
			loadedPath = FilePath;
			prefs = new Dictionary<string, JsonElement>();
			if (File.Exists(loadedPath)) {
				try {
					prefs = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(loadedPath)) ?? prefs;
				} catch (JsonException) {
					// a broken file counts as empty, as lost prefs would
				}
			}
		}

		static void Write()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(loadedPath));
			File.WriteAllText(loadedPath, JsonSerializer.Serialize(prefs));
		}
	}
}
