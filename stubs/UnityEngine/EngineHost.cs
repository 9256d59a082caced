// Stand-in for Unity 4's UnityEngine: the player loop and scene management, driven by the host (EngineHost)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> pending = new List<Component>();
		static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
		class Doomed { public Object obj; public float time; }
		static readonly List<Doomed> doomed = new List<Doomed>();
		static int pendingLevel = -1;
		static AsyncOperation pendingOperation;
		internal static int buildDepth;

		public static Action<string> Output = Console.WriteLine;
		public static bool QuitRequested;
		// Exceptions thrown by game callbacks: logged ("LOG: <exception>") and kept here, the frame goes on as in Unity.
		public static readonly List<Exception> Errors = new List<Exception>();

		// ---- host API ----
		public static void RegisterScene(int index, string name, Action build) { scenes[index] = (name, build); }

		public static void Build(Action build)
		{
			buildDepth++;
			try { build(); }
			finally { buildDepth--; }
			if (buildDepth == 0) AwakePending();
		}

		public static void MakePrefab(GameObject go)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.isAsset = true;
				objects.Remove(t.gameObject);
				pending.RemoveAll(c => c.gameObject == t.gameObject);
			}
		}

		public static void Step(float dt = 0.02f)
		{
			Time.Advance(dt);
			Input.BeginFrame();
			foreach (MonoBehaviour mb in LiveBehaviours()) if (!mb.engineStarted) CallStart(mb);
			// Physics advances once per frame by the scaled frame time, and no FixedUpdate message
			// is ever sent. Unity instead runs physics on a fixed timestep.
			Physics.Simulate(Time.deltaTime);
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (!mb.engineLive || mb.destroyed) continue;
				if (!mb.engineStarted) CallStart(mb);
				Call(mb, "Update");
			}
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (!c.destroyed && (!(c is Behaviour b) || b.enabled)) Safe(() => c.EngineUpdate(Time.deltaTime));
			Scheduler.TickInvokes();
			Scheduler.Tick();
			foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.engineLive && mb.engineStarted && !mb.destroyed) Call(mb, "LateUpdate");
			Renderer.UpdateVisibility();
			foreach (Doomed d in doomed.ToArray())
				if (Time.time >= d.time) { doomed.Remove(d); DestroyNow(d.obj); }
			if (pendingLevel >= 0) DoLoad();
			Input.EndFrame();
		}

		public static void Run(float seconds, float dt = 0.02f)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / dt - 1e-4));
			for (int i = 0; i < frames && !QuitRequested; i++) Step(dt);
		}

		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear(); pending.Clear(); doomed.Clear();
			Scheduler.Clear(); Input.Clear(); Physics.Clear();
			pendingLevel = -1; pendingOperation = null; buildDepth = 0;
			Time.Reset();
			Application.loadedLevelValue = -1;
			QuitRequested = false;
			Errors.Clear();
		}

		public static List<GameObject> SceneObjects() { return objects.Where(o => !o.destroyed).ToList(); }
		public static void SetTouches(params Touch[] touches) { Input.touchList = touches.ToArray(); }
		public static Touch MakeTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			return new Touch { fingerId = fingerId, position = position, phase = phase, tapCount = 1 };
		}
		public static void PressKey(KeyCode key) { Input.pressed.Add(key); }
		static string persistentPath;
		public static string PersistentDataPath
		{
			get { return persistentPath ?? (persistentPath = Path.Combine(Path.GetTempPath(), "game-data")); }
			set { persistentPath = value; }
		}
		static SystemLanguage? language;
		public static SystemLanguage Language
		{
			get
			{
				if (language.HasValue) return language.Value;
				string lang = (Environment.GetEnvironmentVariable("LANG") ?? "").ToLowerInvariant();
				// Unity's systemLanguage reads the device setting. Here it comes from the LANG
				// variable, and anything other than es, ca or eu is reported as English.
				if (lang.StartsWith("es")) return SystemLanguage.Spanish;
				if (lang.StartsWith("ca")) return SystemLanguage.Catalan;
				if (lang.StartsWith("eu")) return SystemLanguage.Basque;
				return SystemLanguage.English;
			}
			set { language = value; }
		}
		public static void SetScreen(int w, int h) { Screen.width = w; Screen.height = h; }
		public static void AddClip(Animation a, string name, float length, WrapMode mode)
		{
			a.AddClip(new AnimationClip { name = name, length = length, wrapMode = mode }, name);
		}

		// ---- engine internals ----
		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}
		internal static IEnumerable<GameObject> Live() { return objects.Where(o => !o.destroyed).ToArray(); }
		static MonoBehaviour[] LiveBehaviours()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(m => m.engineLive).ToArray();
		}

		internal static void Safe(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}
		static void Call(MonoBehaviour mb, string method)
		{
			if (Messages.Has(mb, method)) Safe(() => Messages.Call(mb, method, null));
		}
		static void CallStart(MonoBehaviour mb) { mb.engineStarted = true; Call(mb, "Start"); }

		// A component was added: Awake/OnEnable now, or once the running Build returns.
		internal static void Added(Component c)
		{
			// While a Build runs, added components wait in pending. They get Awake and OnEnable
			// only after the outermost Build returns, unlike Unity, where AddComponent runs Awake
			// at once.
			if (buildDepth > 0 || c.gameObject.isAsset) pending.Add(c); else Refresh(c);
		}
		internal static void AwakePending()
		{
			while (pending.Count > 0)
			{
				Component c = pending[0];
				pending.RemoveAt(0);
				Refresh(c);
			}
		}

		internal static void RefreshHierarchy(GameObject go)
		{
			if (go.isAsset) return;
			foreach (Component c in go.components.ToArray()) Refresh(c);
			foreach (Transform child in go.transform.children.ToArray()) RefreshHierarchy(child.gameObject);
		}

		// Brings a component's Awake/OnEnable/OnDisable state in line with its object's activity.
		internal static void Refresh(Component c)
		{
			GameObject go = c.gameObject;
			if (c.destroyed || go.isAsset || (buildDepth > 0 && !c.engineAwoken)) return;
			bool active = go.activeInHierarchy;
			if (active && !c.engineAwoken)
			{
				c.engineAwoken = true;
				if (c is MonoBehaviour awake) Call(awake, "Awake");
				if (c.destroyed || !go.activeInHierarchy) return;
			}
			if (c is Behaviour b)
			{
				bool live = active && b.enabled && b.engineAwoken && !b.destroyed;
				if (live != b.engineLive)
				{
					b.engineLive = live;
					if (b is MonoBehaviour mb) Call(mb, live ? "OnEnable" : "OnDisable");
				}
			}
			if (!active && c is MonoBehaviour owner) Scheduler.Stop(owner, null);
		}

		internal static void QueueDestroy(Object obj, float delay) { doomed.Add(new Doomed { obj = obj, time = Time.time + delay }); }

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.destroyed = true;
				go.transform.SetParentRaw(null);
				objects.Remove(go);
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is Behaviour b && b.engineLive)
			{
				b.engineLive = false;
				if (b is MonoBehaviour mb) Call(mb, "OnDisable");
			}
			if (c is MonoBehaviour m && m.engineAwoken) Call(m, "OnDestroy");
			c.destroyed = true;
			if (c is MonoBehaviour owner) { Scheduler.Stop(owner, null); Scheduler.CancelInvoke(owner, null); }
		}

		// ---- level loading ----
		internal static AsyncOperation RequestLoad(int index, string name)
		{
			if (name != null) index = scenes.Where(s => s.Value.name == name).Select(s => s.Key).DefaultIfEmpty(-1).First();
			if (!scenes.ContainsKey(index))
			{
				Debug.LogError("Level '" + (name ?? index.ToString()) + "' couldn't be loaded because it is not registered");
				return null;
			}
			pendingLevel = index;
			pendingOperation = new AsyncOperation();
			return pendingOperation;
		}

		static void DoLoad()
		{
			int index = pendingLevel;
			AsyncOperation op = pendingOperation;
			pendingLevel = -1; pendingOperation = null;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.transform.root.gameObject.keptOnLoad) DestroyNow(go);
			doomed.RemoveAll(d => d.obj == null);
			Application.loadedLevelValue = index;
			Application.loadedLevelNameValue = scenes[index].name;
			Build(scenes[index].build);
			// A level requested asynchronously is built all at once at the end of the step. Its
			// operation jumps straight to done with progress 1, whereas Unity loads over several
			// frames.
			if (op != null) op.Complete();
			foreach (MonoBehaviour mb in objects.ToArray().SelectMany(o => o.components.ToArray()).OfType<MonoBehaviour>())
				if (!mb.destroyed && mb.engineAwoken) Safe(() => Messages.Call(mb, "OnLevelWasLoaded", index));
		}
	}
}
