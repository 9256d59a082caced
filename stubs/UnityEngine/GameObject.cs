// Stand-in for Unity 4's UnityEngine: GameObject (components, activation, tags, finders, messages)
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keptOnLoad, isAsset;
		string nameValue;
		Transform transformValue;

		public GameObject(string name, params Type[] components)
		{
			nameValue = name;
			transformValue = (Transform)AddComponentRaw(typeof(Transform));
			EngineHost.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		public override string name { get { return nameValue; } set { nameValue = value; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get { return transformValue; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && activeSelfValue && (transformValue.parent == null || transformValue.parent.gameObject.activeInHierarchy); }
		}
		[Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			EngineHost.RefreshHierarchy(this);
		}
		[Obsolete] public void SetActiveRecursively(bool value)
		{
			foreach (Transform t in transformValue.GetComponentsInChildren<Transform>(true)) t.gameObject.activeSelfValue = value;
			EngineHost.RefreshHierarchy(this);
		}

		// Components
		internal Component AddComponentRaw(Type type, bool addRequired = true)
		{
			if (addRequired)
				foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
					if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.engineGameObject = this;
			components.Add(c);
			return c;
		}
		public Component AddComponent(Type type)
		{
			Component c = AddComponentRaw(type);
			EngineHost.Added(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() where T : Component { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			Collect(this, type, includeInactive, list);
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents(type));
			foreach (Transform child in go.transform.children) Collect(child.gameObject, type, includeInactive, list);
		}

		// Legacy shortcuts
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		// Messages: every component with a method of that name, private ones too, enabled or not.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// The options argument is ignored in this stub, so a message that no component handles
			// passes silently, while Unity with RequireReceiver, the default, logs an error.
			foreach (Component c in components.ToArray()) if (!c.destroyed) Messages.Call(c, methodName, value);
		}

		// Finders see active scene objects only.
		public static GameObject Find(string name)
		{
			// Only each object's own name is compared, so a name containing '/' is matched
			// literally in this stub, while Unity's Find reads '/' as a path down the hierarchy.
			return EngineHost.Live().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// Any tag string is accepted in this stub, and a tag that is not defined gives an
			// empty array, while Unity throws a UnityException for a tag missing from the Tag
			// Manager.
			return EngineHost.Live().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}
}
