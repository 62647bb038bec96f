// Stand-in for Unity's Input: what Engine.SetTouches / PressKey / SetMouse / SetAcceleration fed in.
// Touches and key presses last one frame; mouse and acceleration persist. No device is read.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	/// <summary>
	/// Unity's KeyCode has many more members; these three keep Unity's values.
	/// </summary>
	public enum KeyCode { None = 0, Escape = 27, Menu = 319 }

	public struct Touch
	{
		readonly int m_FingerId, m_TapCount;
		readonly Vector2 m_Position, m_PositionDelta;
		readonly float m_TimeDelta;
		readonly TouchPhase m_Phase;

		internal Touch(int fingerId, Vector2 position, Vector2 deltaPosition, float deltaTime, TouchPhase phase)
		{
			m_FingerId = fingerId;
			m_Position = position;
			m_PositionDelta = deltaPosition;
			m_TimeDelta = deltaTime;
			// Every touch reports one tap, unlike Unity, which counts quick repeated taps.
			m_TapCount = 1;
			m_Phase = phase;
		}

		public int fingerId { get { return m_FingerId; } }
		public Vector2 position { get { return m_Position; } }
		public Vector2 deltaPosition { get { return m_PositionDelta; } }
		public float deltaTime { get { return m_TimeDelta; } }
		public int tapCount { get { return m_TapCount; } }
		public TouchPhase phase { get { return m_Phase; } }
	}

	public static class Input
	{
		static Touch[] touchesNow = new Touch[0];
		internal static Touch[] pendingTouches = new Touch[0];
		static readonly HashSet<KeyCode> keysNow = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		internal static bool mouseWanted;
		static bool mouseNow, mouseBefore;

		public static Vector3 mousePosition { get; internal set; }
		public static Vector3 acceleration { get; internal set; }

		internal static void Reset()
		{
			touchesNow = pendingTouches = new Touch[0];
			keysNow.Clear();
			pendingKeys.Clear();
			mouseWanted = mouseNow = mouseBefore = false;
			mousePosition = Vector3.zero;
			acceleration = Vector3.zero;
		}

		internal static void BeginFrame()
		{
			touchesNow = pendingTouches;
			pendingTouches = new Touch[0];
			keysNow.UnionWith(pendingKeys);
			pendingKeys.Clear();
			mouseNow = mouseWanted;
		}

		internal static void EndFrame()
		{
			touchesNow = new Touch[0];
			keysNow.Clear();
			mouseBefore = mouseNow;
		}

		public static int touchCount { get { return touchesNow.Length; } }
		public static Touch GetTouch(int index) { return touchesNow[index]; }
		public static Touch[] touches { get { return (Touch[])touchesNow.Clone(); } }

		public static bool GetKeyDown(KeyCode key) { return keysNow.Contains(key); }

		/// <summary>
		/// Only button 0 is ever down here; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseNow; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseNow && !mouseBefore; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseNow && mouseBefore; }
	}
}
