// Stand-in internals (no Unity counterpart): the one static world of the engine stand-in. It holds
// every GameObject (scene objects and prefabs), sends the life cycle messages by reflection
// (Awake, OnEnable, Start, Update, ..., OnDisable, OnDestroy), runs coroutines, Invokes and the
// deferred destroys, and loads levels. Engine.Frame drives it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		internal static void Clear()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			foreach (Coroutine c in routines)
				c.done = true;
			routines.Clear();
			invokes.Clear();
			pendingDestroys.Clear();
		}

		// ---- messages ----

		// The most derived method of that name with no parameter or one, whatever its access; an
		// argument prefers the one-parameter form. A subclass override is found once.
		static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			var key = (type, name, withArg);
			if (methods.TryGetValue(key, out MethodInfo found))
				return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo none = null, one = null;
				foreach (MethodInfo m in t.GetMethods(flags))
					if (m.Name == name && !m.IsGenericMethodDefinition)
					{
						int n = m.GetParameters().Length;
						if (n == 0 && none == null) none = m;
						if (n == 1 && one == null) one = m;
					}
				found = withArg ? one ?? none : none ?? one;
			}
			methods[key] = found;
			return found;
		}

		// Calls the message on one behaviour; a returned IEnumerator runs as a coroutine. Exceptions
		// are logged, as Unity logs them, and the frame goes on.
		internal static bool Call(MonoBehaviour b, string name, object arg = null)
		{
			MethodInfo m = FindMethod(b.GetType(), name, arg != null);
			if (m == null)
				return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try
			{
				if (m.Invoke(b, args) is System.Collections.IEnumerator routine)
				{
					if (b.go.isLive)
						b.StartNested(routine);
				}
			}
			catch (TargetInvocationException e) { Debug.Exception(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.Exception(e); }
			return true;
		}

		// ---- activation ----

		// Awake (once) and OnEnable for the behaviours of an object that has become live.
		internal static void Wake(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!go.isLive)
					return;
				if (!(c is MonoBehaviour b) || b.destroyed)
					continue;
				if (!b.awoken)
				{
					b.awoken = true;
					Call(b, "Awake");
				}
				if (b.enabled && !b.enableNotified && go.isLive && !b.destroyed)
				{
					b.enableNotified = true;
					Call(b, "OnEnable");
				}
			}
		}

		internal static void WakeTree(GameObject go)
		{
			Wake(go);
			foreach (Transform child in go.transform.children.ToArray())
				WakeTree(child.gameObject);
		}

		// OnDisable and the end of the coroutines of an object that stops being live.
		internal static void Sleep(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b)
				{
					StopCoroutines(b);
					if (b.enableNotified)
					{
						b.enableNotified = false;
						Call(b, "OnDisable");
					}
				}
		}

		internal static void EnabledChanged(MonoBehaviour b)
		{
			if (b.destroyed || !b.awoken)
				return;
			if (b.enabled && !b.enableNotified && b.go.isLive)
			{
				b.enableNotified = true;
				Call(b, "OnEnable");
			}
			else if (!b.enabled && b.enableNotified)
			{
				b.enableNotified = false;
				Call(b, "OnDisable");
			}
		}

		internal static void StopCoroutines(MonoBehaviour b)
		{
			foreach (Coroutine c in routines)
				if (c.owner == (object)b)
					c.done = true;
		}

		// ---- destroying ----

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			if (obj is GameObject go)
				DestroyObject(go);
			else if (obj is Transform)
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
			else if (obj is Component c)
				DestroyComponent(c);
			else
				obj.destroyed = true;
		}

		static void DestroyObject(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
				DestroyObject(child.gameObject);
			foreach (Component c in go.components.ToArray())
				if (!(c is Transform))
					DestroyComponent(c);
			go.transform.Detach();
			go.transform.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour b)
			{
				StopCoroutines(b);
				invokes.RemoveAll(i => i.owner == (object)b);
				if (b.enableNotified)
				{
					b.enableNotified = false;
					Call(b, "OnDisable");
				}
				if (b.awoken)
					Call(b, "OnDestroy");
				behaviours.Remove(b);
			}
			c.go.components.Remove(c);
			c.destroyed = true;
		}

		// ---- the frame ----

		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.go.isLive; }

		static void EnsureStarted(MonoBehaviour b)
		{
			if (!b.started && b.awoken && Runs(b))
			{
				b.started = true;
				Call(b, "Start");
			}
		}

		internal static void StartPending()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				EnsureStarted(b);
		}

		// Update, FixedUpdate: Start first if it has not run yet. LateUpdate, OnGUI: started ones only.
		internal static void Send(string message, bool startFirst)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (startFirst)
					EnsureStarted(b);
				if (b.started && Runs(b))
					Call(b, message);
			}
		}

		internal static void RunCoroutines()
		{
			foreach (Coroutine c in routines.ToArray())
				if (c.Due)
					c.Step();
			routines.RemoveAll(c => c.done);
		}

		internal static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
				if (Time.Reached(i.due) && invokes.Remove(i) && !i.owner.destroyed)
					Call(i.owner, i.method);
		}

		internal static void RunDestroys()
		{
			foreach (KeyValuePair<Object, double> d in pendingDestroys.ToArray())
				if (Time.Reached(d.Value))
				{
					pendingDestroys.Remove(d);
					DestroyNow(d.Key);
				}
		}

		internal static void LoadLevel(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.isPrefab && !go.keepOnLoad)
					DestroyObject(go);
			Application.loadedLevelName = name;
		}

		internal static Component[] TypedArray(List<Component> found, Type type)
		{
			Array typed = Array.CreateInstance(typeof(Component).IsAssignableFrom(type) ? type : typeof(Component), found.Count);
			for (int i = 0; i < found.Count; i++)
				typed.SetValue(found[i], i);
			return (Component[])typed;
		}
	}
}
