// Stand-in for Unity 4's UnityEngine: Object (null-on-destroy, Destroy, Instantiate, DontDestroyOnLoad)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		readonly int id = nextId++;
		internal bool destroyed;
		string objectName = "";

		public virtual string name
		{
			get { return this is Component c && (object)c.gameObject != null ? c.gameObject.name : objectName; }
			set { if (this is Component c && (object)c.gameObject != null) c.gameObject.name = value; else objectName = value; }
		}

		public int GetInstanceID() { return id; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object o) { return o is Object obj ? this == obj : (o == null && destroyed); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineHost.QueueDestroy(obj, t); }

		// Keeps the whole root GameObject of obj across LoadLevel.
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keptOnLoad = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }

		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}
	}

	// Instantiate: copies a GameObject hierarchy with its components and field values. References to objects
	// inside the original hierarchy (fields of Object type, arrays and Lists of them) are pointed at the copy.
	static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (srcRoot == null)
			{
				// Plain assets (materials, clips, textures): a shallow copy.
				var copy = (Object)Activator.CreateInstance(original.GetType());
				foreach (FieldInfo f in Fields(original.GetType())) f.SetValue(copy, f.GetValue(original));
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject dstRoot;
			EngineHost.buildDepth++;
			try
			{
				dstRoot = CopyObject(srcRoot, null, map);
				dstRoot.name = srcRoot.name + "(Clone)";
				foreach (var pair in map)
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
				foreach (var pair in map)
					if (pair.Key is Animation a)
						foreach (AnimationState st in a)
						{
							var d = (Animation)pair.Value;
							d.AddClip(st.clip, st.name);
							d[st.name].layer = st.layer; d[st.name].speed = st.speed; d[st.name].wrapMode = st.wrapMode;
						}
				if (position.HasValue) dstRoot.transform.position = position.Value;
				if (rotation.HasValue) dstRoot.transform.rotation = rotation.Value;
			}
			finally { EngineHost.buildDepth--; }
			if (EngineHost.buildDepth == 0) EngineHost.AwakePending();
			if (original is GameObject) return dstRoot;
			return map[original];
		}

		static GameObject CopyObject(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src.name);
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.tag = src.tag; dst.layer = src.layer;
			dst.activeSelfValue = src.activeSelf;
			if (parent != null) dst.transform.SetParentRaw(parent);
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component copy = dst.AddComponentRaw(c.GetType(), false);
				map[c] = copy;
				EngineHost.Added(copy);   // Awake waits until the fields are copied
			}
			foreach (Transform child in src.transform.children.ToArray()) CopyObject(child.gameObject, dst.transform, map);
			return dst;
		}

		internal static FieldInfo[] Fields(Type t)
		{
			if (fieldCache.TryGetValue(t, out var fs)) return fs;
			var list = new List<FieldInfo>();
			for (Type b = t; b != null && b != typeof(Object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) list.Add(f);
			return fieldCache[t] = list.ToArray();
		}

		// Like Unity's serialisation: engine fields except its own bookkeeping ("engine*"), script fields that
		// are public or [SerializeField], never [NonSerialized].
		static bool Serialized(FieldInfo f)
		{
			if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) return false;
			if (f.DeclaringType.Assembly == typeof(Object).Assembly) return !f.Name.StartsWith("engine");
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
				f.SetValue(dst, Remap(f.GetValue(src), map, f.FieldType));
		}

		static object Remap(object v, Dictionary<Object, Object> map, Type type)
		{
			if (v is Object o) return (object)o != null && map.TryGetValue(o, out var m) ? m : v;
			if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
			{
				var copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, null), i);
				return copy;
			}
			// Arrays whose elements are not Objects get a shallow copy, so any class instances
			// inside them stay shared between the original and the clone.
			if (v is Array plain) return plain.Clone();
			if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list) copy.Add(Remap(item, map, null));
				return copy;
			}
			// Other values, including instances of [Serializable] classes and collections other
			// than arrays and List<T>, are passed back as they are, so the clone shares them with
			// the original. Unity instead gives the clone its own copy of serializable class
			// instances and leaves types it does not serialize, such as dictionaries, at their
			// defaults.
			return v;
		}
	}
}
