// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): string preferences kept in a JSON file in
// Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		static Dictionary<string, string> Read()
		{
			string file = FilePath;
			return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
		}

		static void Write(Dictionary<string, string> prefs)
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
		}

		public static bool HasKey(string key)
		{
			return Read().ContainsKey(key);
		}

		public static string GetString(string key)
		{
			string value;
			return Read().TryGetValue(key, out value) ? value : string.Empty;
		}

		public static void SetString(string key, string value)
		{
			Dictionary<string, string> prefs = Read();
			prefs[key] = value;
			Write(prefs);
		}

		public static void DeleteKey(string key)
		{
			Dictionary<string, string> prefs = Read();
			prefs.Remove(key);
			Write(prefs);
		}

		public static void DeleteAll()
		{
			Write(new Dictionary<string, string>());
		}

		/// <summary>
		/// Empty: each change already writes the file; Unity writes pending changes here.
		/// </summary>
		public static void Save()
		{
		}
	}
}
