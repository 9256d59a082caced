// Stand-in for Unity 4's UnityEngine: NavMeshAgent (straight-line steering) and the phone's AndroidJavaClass
using System;
using System.IO;

namespace UnityEngine
{
	// No navmesh: the agent goes straight at its destination at Unity's default speed (3.5), facing where it goes.
	public class NavMeshAgent : Behaviour
	{
		const float speed = 3.5f;
		bool hasPath, stopped;
		Vector3 destinationValue;

		public bool SetDestination(Vector3 target) { destinationValue = target; hasPath = true; stopped = false; return true; }
		public void Stop() { stopped = true; }

		internal override void EngineUpdate(float dt)
		{
			if (!hasPath || stopped || dt <= 0) return;
			Vector3 to = destinationValue - transform.position;
			float dist = to.magnitude;
			if (dist <= 1e-3f) return;
			Vector3 dir = to / dist;
			transform.position += dir * Math.Min(speed * dt, dist);
			var flat = new Vector3(dir.x, 0, dir.z);
			if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
		}
	}

	public class AndroidJavaException : Exception { public AndroidJavaException(string message) : base(message) { } }

	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public virtual T CallStatic<T>(string methodName, params object[] args)
		{
			// Any static call other than the one AndroidJavaClass handles throws a
			// NoSuchMethodError here, whereas Unity would call the named Java method.
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + className + "." + methodName);
		}
		public void Dispose() { }
	}

	// The phone: android.os.Environment.getExternalStorageState reports the persistent data folder's state.
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
		public override T CallStatic<T>(string methodName, params object[] args)
		{
			if (className == "android.os.Environment" && methodName == "getExternalStorageState")
				return (T)(object)StorageState(Application.persistentDataPath);
			return base.CallStatic<T>(methodName, args);
		}
		static string StorageState(string path)
		{
			if (string.IsNullOrEmpty(path) || !Directory.Exists(path)) return "removed";
			try
			{
				string probe = Path.Combine(path, ".write-probe-" + Guid.NewGuid().ToString("N"));
				File.WriteAllText(probe, "");
				File.Delete(probe);
				return "mounted";
			}
			catch (Exception) { return "mounted_ro"; }
		}
	}
}
