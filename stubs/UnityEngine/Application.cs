// Stand-in for the Unity engine (UnityEngine.Application): play state, quitting, the data folder
// (environment variable GAME_DATA_DIR) and loading a scene by name (Engine.cs).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static LogCallback logMessageReceived;

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
				{
					dir = Path.Combine(AppContext.BaseDirectory, "GameData");
				}
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static string loadedLevelName
		{
			get { return Engine.s_LoadedScene; }
		}

		public static void LoadLevel(string name)
		{
			Engine.s_PendingScene = name;
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
		}

		public static void Quit()
		{
			Engine.s_Quit = true;
		}
	}
}
