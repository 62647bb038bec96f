// Stand-in internals for Unity's Object.Instantiate: copies a GameObject with its children and all
// their components. Each component's serialized fields are copied by reflection (Unity's rule:
// public or [SerializeField], not [NonSerialized], static, readonly or const; base classes too; the
// stand-in's own engine classes copy all their fields but the [NonSerialized] bookkeeping).
// References to objects inside the copied hierarchy point to the copies, also inside arrays, lists
// and [Serializable] plain class instances, which are deep-copied. Awake runs once the whole copy is made.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
				return CloneAsset(original);
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CopyTree(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component c)
					CopyFields(c, pair.Value, map);
			copy.transform.localPosition = position ?? source.transform.position;
			copy.transform.localRotation = rotation ?? source.transform.rotation;
			World.WakeTree(copy);
			return (Object)map[original];
		}

		static Object CloneAsset(Object original)
		{
			if (original is Material m)
				return new Material(m) { name = m.name + "(Clone)" };
			Object copy = (Object)New(original.GetType());
			CopyFields(original, copy, new Dictionary<object, object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		// New objects and components (no Awake yet); fields are filled in once all exist.
		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
			copy.activeSelf = source.activeSelf;
			map[source] = copy;
			foreach (Component c in source.components)
				map[c] = c is Transform ? copy.transform : copy.AddComponent(c.GetType(), false);
			if (parent != null)
				copy.transform.Attach(parent);
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static readonly Assembly engine = typeof(Object).Assembly;

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			return f.DeclaringType.Assembly == engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(flags))
					if (Serialized(f) && CanCopy(f.FieldType))
						f.SetValue(target, CopyValue(f.GetValue(source), map));
		}

		// Unity serializes values, strings, engine objects, [Serializable] classes and arrays or lists of them.
		static bool CanCopy(Type t)
		{
			if (t.IsArray)
				return t.GetArrayRank() == 1 && CanCopy(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return CanCopy(t.GetGenericArguments()[0]);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly);
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			if (value is Object o)
				return map.TryGetValue(o, out object mapped) ? mapped : o;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(CopyValue(item, map));
				return copy;
			}
			object plain = New(value.GetType());
			CopyFields(value, plain, map);
			return plain;
		}

		// With its field initializers when it has a parameterless constructor.
		static object New(Type type)
		{
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
		}
	}
}
