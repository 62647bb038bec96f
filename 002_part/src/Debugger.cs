using UnityEngine;

/// <summary>
/// The developer's log. Log goes to the console; in a debug build activateLogCallback also shows
/// the last lines of every log message at the top of the screen.
/// </summary>
public static class Debugger
{
	public enum CallbackFilter { ALL_MESSAGES }
	public enum Position { TOP }

	const int SHOWN_LINES = 8;
	static GUIText logText;

	public static void Log(object message) {
		Debug.Log(message);
	}

	/// <summary>
	/// Release builds show nothing; players never see the log.
	/// </summary>
	public static void activateLogCallback(CallbackFilter filter, Position position) {
		if (!Debug.isDebugBuild || logText != null)
			return;
		GameObject holder = new GameObject("Debugger");
		// Viewport top left; the text hangs down from there.
		holder.transform.position = new Vector3(0f, 1f, 1000f);
		logText = holder.AddComponent(typeof(GUIText)) as GUIText;
		logText.anchor = TextAnchor.UpperLeft;
		Application.RegisterLogCallback(onLogMessage);
	}

	public static void dontDestroyOnLoad() {
		if (logText != null)
			Object.DontDestroyOnLoad(logText.gameObject);
	}

	static void onLogMessage(string condition, string stackTrace, LogType type) {
		if (logText == null)
			return;
		string text = logText.text.Length == 0 ? condition : logText.text + "\n" + condition;
		string[] lines = text.Split('\n');
		if (lines.Length > SHOWN_LINES)
			text = string.Join("\n", lines, lines.Length - SHOWN_LINES, SHOWN_LINES);
		logText.text = text;
	}
}
