// Stand-in for the Unity engine (UnityEngine.Debug): each log is one line on standard error, and is
// handed to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild
		{
			// Always true in this stub; Unity gives false in non-development player builds.
			get { return true; }
		}

		public static void Log(object message)
		{
			Write(message, LogType.Log, string.Empty);
		}

		public static void LogWarning(object message)
		{
			Write(message, LogType.Warning, string.Empty);
		}

		public static void LogError(object message)
		{
			Write(message, LogType.Error, string.Empty);
		}

		public static void LogException(Exception exception)
		{
			Write(exception.GetType().Name + ": " + exception.Message + " | " + (exception.StackTrace ?? string.Empty).Trim().Replace(Environment.NewLine, " | "), LogType.Exception, exception.StackTrace);
		}

		static void Write(object message, LogType type, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Error.WriteLine("[" + type + "] " + text);
			Application.logMessageReceived?.Invoke(text, stackTrace, type);
		}
	}
}
