// Stand-in for Unity's Application: LoadLevel is kept pending until the end of the frame, when every
// scene object not kept by DontDestroyOnLoad is destroyed (scenes have no content here) and
// loadedLevelName is set. Quit only sets Engine.quitRequested. This is an Android player, not the
// editor. RegisterLogCallback keeps one handler, which Debug calls with each message.
namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public static class Application
	{
		internal static string pendingLevel;
		internal static LogCallback logCallback;

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

		public static string loadedLevelName { get; internal set; } = "";
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static void LoadLevel(string name) { pendingLevel = name; }
		public static void Quit() { Engine.quitRequested = true; }
	}
}
