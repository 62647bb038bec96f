// Stand-in only, no Unity counterpart: the driver of the engine stand-in, for the tests and the
// start program (nothing in the game calls it). It runs frames, feeds input, makes prefabs, sends
// application messages and starts a fresh world.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Engine
	{
		public static float frameDeltaTime = 1f / 30f;
		public static string playerPrefsPath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		public static List<string> log = new List<string>();
		public static bool quitRequested;
		public static bool debugBuild;

		// A fresh world: every object gone without messages, clocks, screen, input, application
		// state, log and random back to their start, PlayerPrefs emptied and its file deleted, and no
		// SDK stand-in's payment set to succeed (nor billing events subscribed).
		public static void Reset()
		{
			World.Clear();
			Time.Reset();
			Screen.width = 480;
			Screen.height = 320;
			Screen.orientation = ScreenOrientation.LandscapeLeft;
			Input.Reset();
			Application.loadedLevelName = "";
			Application.pendingLevel = null;
			Application.logCallback = null;
			AudioListener.volume = 1f;
			log.Clear();
			quitRequested = false;
			debugBuild = false;
			Random.Reseed();
			PlayerPrefs.Reset();
			global::PPY.succeedNextPayment = false;
			global::RRInappBillingPluginKit.Reset();
		}

		// One frame, in Unity 3's order.
		public static void Frame()
		{
			Time.frames++;
			Time.realNow += frameDeltaTime;
			Time.frameDelta = frameDeltaTime * Time.scale;
			double end = Time.now + Time.frameDelta;
			Input.BeginFrame();
			World.StartPending();
			if (Time.fixedDelta > 0f)
				while (Time.fixedNow + Time.fixedDelta <= end + 1e-6)
				{
					Time.fixedNow += Time.fixedDelta;
					Time.inFixedStep = true;
					World.Send("FixedUpdate", true);
					Physics.Step(Time.fixedDelta);
					Time.inFixedStep = false;
				}
			Time.now = end;
			World.Send("Update", true);
			World.RunCoroutines();
			World.RunInvokes();
			World.Send("LateUpdate", false);
			World.Send("OnGUI", false);
			World.RunDestroys();
			if (Application.pendingLevel != null)
			{
				string level = Application.pendingLevel;
				Application.pendingLevel = null;
				World.LoadLevel(level);
			}
			Input.EndFrame();
		}

		// Frames until that much real time has passed.
		public static void Run(float seconds)
		{
			double until = Time.realNow + seconds - 1e-6;
			while (Time.realNow < until)
				Frame();
		}

		public static Touch MakeTouch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
		{
			return new Touch(fingerId, position, deltaPosition, frameDeltaTime, phase);
		}

		// The touches the next frame sees; they are gone after it.
		public static void SetTouches(params Touch[] touches) { Input.pendingTouches = touches ?? new Touch[0]; }

		// GetKeyDown(key) is true during the next frame only.
		public static void PressKey(KeyCode key) { Input.pendingKeys.Add(key); }

		public static void SetMouse(Vector3 position, bool buttonHeld)
		{
			Input.mousePosition = position;
			Input.mouseWanted = buttonHeld;
		}

		public static void SetAcceleration(Vector3 a) { Input.acceleration = a; }

		// A GameObject kept out of the scene: it and what is put under it get no messages and are not
		// found; Instantiate makes normal scene copies of it.
		public static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.isPrefab = true;
			return go;
		}

		// To every MonoBehaviour of every scene object, active or not (OnApplicationPause, OnApplicationQuit).
		public static void SendToAll(string message, object arg)
		{
			foreach (GameObject go in World.objects.ToArray())
				if (go.inScene)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour b && !b.destroyed)
							World.Call(b, message, arg);
		}
	}
}
