// Stand-in for Unity's Debug: Log, LogWarning and LogError write to the console and append to
// Engine.log ("Warning: " / "Error: " in front of the last two; a caught exception is logged as
// "Exception: ..."), and go to the handler given to Application.RegisterLogCallback. isDebugBuild
// answers Engine.debugBuild (off: a release build).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild { get { return Engine.debugBuild; } }

		static void Write(string line, string message, LogType type)
		{
			Engine.log.Add(line);
			Console.WriteLine(line);
			if (Application.logCallback != null)
				Application.logCallback(message, "", type);
		}
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Write(Text(message), Text(message), LogType.Log); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Write("Warning: " + Text(message), Text(message), LogType.Warning); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write("Error: " + Text(message), Text(message), LogType.Error); }
		public static void LogError(object message, Object context) { LogError(message); }

		internal static void Exception(Exception e) { Write("Exception: " + e, e.Message, LogType.Exception); }
	}
}
