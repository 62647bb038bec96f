// Stand-in for Unity's GameObject: a named holder of components with a Transform first. Does for
// real: `active` of the object itself (Unity 3: a parent's flag does not reach its children),
// SetActiveRecursively, layer, tag, Find among active scene objects, AddComponent (Awake and
// OnEnable at once on an active scene object, else at its first activation), GetComponent(s) by
// type or type name (base classes count) and SendMessage by reflection. A prefab (see
// Engine.CreatePrefab) and everything under it stays out of the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeSelf = true;
		[NonSerialized] internal bool isPrefab;
		[NonSerialized] internal bool keepOnLoad;
		/// <summary>
		/// Any value is accepted here, unlike Unity, which rejects a layer outside 0 to 31 with an
		/// error.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string can be set here, unlike Unity, which throws when the tag is not defined in
		/// the project's tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			objName = name;
			components.Add(new Transform { go = this });
			World.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }

		// In the scene (not a prefab's part, not destroyed) and active itself.
		internal bool inScene { get { return !destroyed && !transform.root.gameObject.isPrefab; } }
		internal bool isLive { get { return activeSelf && inScene; } }

		public bool active
		{
			get { return activeSelf; }
			set
			{
				if (activeSelf == value)
					return;
				bool wasLive = isLive;
				activeSelf = value;
				if (value)
					World.Wake(this);
				else if (wasLive)
					World.Sleep(this);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.SetActiveRecursively(state);
		}

		/// <summary>
		/// Only the whole name is matched here, so a slash-separated path such as "Parent/Child"
		/// finds nothing, unlike Unity, which follows such a path down the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in World.objects)
				if (go.isLive && go.objName == name)
					return go;
			return null;
		}

		public Component AddComponent(Type type) { return AddComponent(type, true); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T), true); }

		internal Component AddComponent(Type type, bool wake)
		{
			if (type == typeof(Transform))
				return transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour b)
				World.behaviours.Add(b);
			if (wake)
				World.Wake(this);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == type)
						return c;
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					found.Add(c);
			return World.TypedArray(found, type);
		}

		// Depth first, this object first; only components of active objects, as in Unity 3.
		public Component GetComponentInChildren(Type type)
		{
			if (activeSelf)
			{
				Component c = GetComponent(type);
				if (c != null)
					return c;
			}
			foreach (Transform child in transform.children)
			{
				Component c = child.gameObject.GetComponentInChildren(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, includeInactive, found);
			return World.TypedArray(found, type);
		}
		void CollectInChildren(Type type, bool includeInactive, List<Component> found)
		{
			if (includeInactive || activeSelf)
				foreach (Component c in components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			foreach (Transform child in transform.children)
				child.gameObject.CollectInChildren(type, includeInactive, found);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (isLive)
				foreach (Component c in components.ToArray())
					if (c is MonoBehaviour b && !b.destroyed)
						received |= World.Call(b, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public Rigidbody rigidbody { get { return GetComponent(typeof(Rigidbody)) as Rigidbody; } }
		public Collider collider { get { return GetComponent(typeof(Collider)) as Collider; } }
		public Renderer renderer { get { return GetComponent(typeof(Renderer)) as Renderer; } }
		public AudioSource audio { get { return GetComponent(typeof(AudioSource)) as AudioSource; } }
		public Animation animation { get { return GetComponent(typeof(Animation)) as Animation; } }
		public Camera camera { get { return GetComponent(typeof(Camera)) as Camera; } }
		public GUITexture guiTexture { get { return GetComponent(typeof(GUITexture)) as GUITexture; } }
		public GUIText guiText { get { return GetComponent(typeof(GUIText)) as GUIText; } }
		public ParticleEmitter particleEmitter { get { return GetComponent(typeof(ParticleEmitter)) as ParticleEmitter; } }
	}
}
