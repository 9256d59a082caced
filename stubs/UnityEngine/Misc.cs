// Stand-in for Unity 4's UnityEngine: NavMeshAgent (straight-line steering) and the phone's AndroidJavaClass
using System;
using System.IO;

namespace UnityEngine
{
	// No navmesh: the agent goes straight at its destination at speed, turning to face where it goes.
	public class NavMeshAgent : Behaviour
	{
		bool stopped;
		Vector3 destinationValue;
		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float stoppingDistance { get; set; }
		public bool updatePosition { get; set; } = true;
		public bool updateRotation { get; set; } = true;
		public bool hasPath { get; private set; }
		public Vector3 velocity { get; private set; }

		public bool SetDestination(Vector3 target) { destinationValue = target; hasPath = true; stopped = false; return true; }
		public void Stop() { stopped = true; velocity = Vector3.zero; }

		internal override void EngineUpdate(float dt)
		{
			velocity = Vector3.zero;
			if (!hasPath || stopped || dt <= 0) return;
			Vector3 to = destinationValue - transform.position;
			float dist = to.magnitude;
			if (dist <= Math.Max(stoppingDistance, 1e-3f)) return;
			float step = Math.Min(speed * dt, dist - stoppingDistance);
			Vector3 dir = to / dist;
			velocity = dir * speed;
			if (updatePosition) transform.position += dir * step;
			var flat = new Vector3(dir.x, 0, dir.z);
			if (updateRotation && flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
		}
	}

	public class AndroidJavaException : Exception { public AndroidJavaException(string message) : base(message) { } }

	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public virtual T CallStatic<T>(string methodName, params object[] args) { throw new AndroidJavaException("java.lang.NoSuchMethodError: " + className + "." + methodName); }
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
