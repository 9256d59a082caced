// Stand-in for Unity 4's UnityEngine: Time, Input, Screen, Application, Debug, AsyncOperation and small types
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float unscaledDeltaTime { get; private set; }
		public static int frameCount { get; private set; }
		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			frameCount++;
		}
		internal static void Reset() { time = deltaTime = 0; timeScale = 1; frameCount = 0; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static Touch[] touchList = new Touch[0];
		internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		internal static void BeginFrame() { down = pressed; pressed = new HashSet<KeyCode>(); }
		internal static void EndFrame() { down = new HashSet<KeyCode>(); }
		internal static void Clear() { touchList = new Touch[0]; pressed.Clear(); down.Clear(); }

		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
	}

	public enum KeyCode { Escape = 27 }

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 768;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
		French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
		Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
		Unknown, Hungarian = Hugarian
	}
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum ForceMode { VelocityChange = 2 }

	public static class Application
	{
		internal static int loadedLevelValue = -1;
		internal static string loadedLevelNameValue = "";
		public static int loadedLevel { get { return loadedLevelValue; } }
		public static string loadedLevelName { get { return loadedLevelNameValue; } }
		public static void LoadLevel(int index) { EngineHost.RequestLoad(index, null); }
		public static AsyncOperation LoadLevelAsync(string name) { return EngineHost.RequestLoad(-1, name); }
		/// <summary>
		/// Always false here; Unity gives true when running inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
		public static SystemLanguage systemLanguage { get { return EngineHost.Language; } }
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
		public static NetworkReachability internetReachability
		{
			get
			{
				// Only checks whether any network interface is up. Unlike Unity, it never reports
				// a carrier data connection.
				return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()
					? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			}
		}
		/// <summary>
		/// Sets a flag and prints QUIT instead of closing the player as Unity does.
		/// </summary>
		public static void Quit() { EngineHost.QuitRequested = true; EngineHost.Output("QUIT"); }
		/// <summary>
		/// Prints the address instead of opening it.
		/// </summary>
		public static void OpenURL(string url) { EngineHost.Output("OPENURL: " + url); }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; private set; }
		public float progress { get; private set; }
		internal void Complete() { isDone = true; progress = 1f; }
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Output("LOG: " + message); }
		/// <summary>
		/// Warnings and errors print with the same LOG prefix as plain messages, whereas Unity
		/// keeps the log levels apart.
		/// </summary>
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message) { Log(message); }
		public static void LogException(Exception exception) { EngineHost.Errors.Add(exception); Log(exception); }
	}

	public sealed class Shader : Object
	{
		public static void WarmupAllShaders() { }
		/// <summary>
		/// Returns a new shader for any name, even one that doesn't exist, whereas Unity returns
		/// null.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public struct LayerMask
	{
		public int value { get; set; }
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	// Attributes the scripts carry; the stand-in reads RequireComponent (AddComponent adds the required types) and SerializeField.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
