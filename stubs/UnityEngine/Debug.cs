// Stand-in for Unity's Debug: Log, LogWarning and LogError write to the console and append to
// Engine.log ("Warning: " / "Error: " in front of the last two; a caught exception is logged as
// "Exception: ..."). This is not a debug build.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }

		static void Write(string line)
		{
			Engine.log.Add(line);
			Console.WriteLine(line);
		}
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Write(Text(message)); }
		public static void Log(object message, Object context) { Write(Text(message)); }
		public static void LogWarning(object message) { Write("Warning: " + Text(message)); }
		public static void LogWarning(object message, Object context) { Write("Warning: " + Text(message)); }
		public static void LogError(object message) { Write("Error: " + Text(message)); }
		public static void LogError(object message, Object context) { Write("Error: " + Text(message)); }

		internal static void Exception(Exception e) { Write("Exception: " + e); }
	}
}
