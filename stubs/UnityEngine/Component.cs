// Stand-in for Unity 4's UnityEngine: Component, Behaviour, MonoBehaviour (coroutines, Invoke) and messages by reflection
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject engineGameObject;
		internal bool engineAwoken;

		public GameObject gameObject { get { return engineGameObject; } }
		public Transform transform { get { return engineGameObject.transform; } }

		public T GetComponent<T>() where T : Component { return engineGameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return engineGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return engineGameObject.GetComponentsInChildren<T>(includeInactive);
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return engineGameObject.GetComponentsInChildren<T>(false); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			engineGameObject.SendMessage(methodName, value, options);
		}

		public Renderer renderer { get { return engineGameObject.renderer; } }
		public Animation animation { get { return engineGameObject.animation; } }
		public Rigidbody rigidbody { get { return engineGameObject.rigidbody; } }
		public Camera camera { get { return engineGameObject.camera; } }

		// Per-frame work of engine components (animation time, agents, ...), run while active.
		internal virtual void EngineUpdate(float dt) { }
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;
		internal bool engineLive;   // OnEnable sent and no OnDisable since
		public bool enabled
		{
			get { return enabledValue; }
			set { if (enabledValue == value) return; enabledValue = value; EngineHost.Refresh(this); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool engineStarted;
		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = Messages.Invoke(this, methodName, value, true) as IEnumerator;
			// A method that is missing, or that doesn't return an IEnumerator, makes this throw an
			// ArgumentException. Unity instead logs an error and carries on.
			if (routine == null) throw new ArgumentException("Coroutine '" + methodName + "' couldn't be started on " + GetType().Name);
			return Scheduler.Start(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { Scheduler.Stop(this, methodName); }

		public void Invoke(string methodName, float time) { Scheduler.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Scheduler.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Scheduler.CancelInvoke(this, null); }
	}

	// Methods found by name on a component's class or its bases, public or not (cached per type+name).
	static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out var found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
						&& !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
			return cache[(type, name)] = list.ToArray();
		}

		internal static bool Has(Component c, string name) { return Find(c.GetType(), name).Length > 0; }

		// Calls the best overload: one taking the value if there is one that fits, else the parameterless one.
		internal static object Invoke(Component c, string name, object value, bool useValue)
		{
			MethodInfo[] methods = Find(c.GetType(), name);
			MethodInfo m = methods.FirstOrDefault(x => x.GetParameters().Length == 1 && useValue && Fits(x.GetParameters()[0].ParameterType, value))
				?? methods.FirstOrDefault(x => x.GetParameters().Length == 0)
				?? methods.FirstOrDefault(x => x.GetParameters().Length == 1 && Fits(x.GetParameters()[0].ParameterType, value));
			if (m == null) return null;
			object[] args = m.GetParameters().Length == 1 ? new[] { value ?? Default(m.GetParameters()[0].ParameterType) } : new object[0];
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		}

		static bool Fits(Type t, object v) { return v == null ? !t.IsValueType || Nullable.GetUnderlyingType(t) != null : t.IsInstanceOfType(v); }
		static object Default(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

		// A message: the method's return value is started as a coroutine when it is an IEnumerator.
		internal static void Call(Component c, string name, object value)
		{
			if (!(c is MonoBehaviour mb) || !Has(c, name)) return;
			object result = Invoke(c, name, value, true);
			if (result is IEnumerator routine) Scheduler.Start(mb, routine, null);
		}
	}
}
