// Stand-in for Unity 4's UnityEngine: coroutines, yield instructions and Invoke timers
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, stopped;
		internal int resumeFrame;
		internal float resumeTime;
		internal object waitingOn;
	}

	// Runs coroutines and Invoke timers in scaled time (Time.time), so timeScale 0 freezes them.
	static class Scheduler
	{
		internal static List<Coroutine> routines = new List<Coroutine>();
		class Timer { public MonoBehaviour owner; public string method; public float next, rate; public bool cancelled; }
		static List<Timer> timers = new List<Timer>();

		internal static void Clear() { routines.Clear(); timers.Clear(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var co = new Coroutine { owner = owner, methodName = name };
			co.stack.Push(routine);
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			routines.Add(co);
			Advance(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in routines)
				if (co.owner == (object)owner && (name == null || co.methodName == name)) co.stopped = true;
		}

		internal static bool Alive(Coroutine co)
		{
			return !co.done && !co.stopped && !co.owner.destroyed && co.owner.gameObject.activeInHierarchy;
		}

		// Steps the coroutine until it yields something to wait on (or ends).
		static void Advance(Coroutine co)
		{
			while (true)
			{
				if (!Alive(co)) { co.done = true; return; }
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; return; }
				// A coroutine stopped from inside still ran to this yield; now it ends.
				if (co.stopped || co.owner.destroyed) { co.done = true; return; }
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; return; }
					continue;
				}
				object y = top.Current;
				co.waitingOn = null;
				co.resumeFrame = Time.frameCount + 1; co.resumeTime = 0;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
				else if (y is Coroutine || y is WWW || y is AsyncOperation) { co.waitingOn = y; if (Ready(y)) co.resumeFrame = Time.frameCount + 1; }
				return;
			}
		}

		static bool Ready(object y)
		{
			switch (y)
			{
				case Coroutine c: return c.done || !Alive(c);
				case WWW w: return w.isDone;
				case AsyncOperation a: return a.isDone;
			}
			return true;
		}

		// Resumes every coroutine whose wait is over.
		internal static void Tick()
		{
			foreach (Coroutine co in routines.ToArray())
			{
				if (!Alive(co)) { co.done = true; continue; }
				if (Time.frameCount < co.resumeFrame || Time.time < co.resumeTime) continue;
				if (co.waitingOn != null && !Ready(co.waitingOn)) continue;
				Advance(co);
			}
			routines.RemoveAll(c => c.done || !Alive(c));
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
		{
			timers.Add(new Timer { owner = owner, method = method, next = Time.time + delay, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (Timer t in timers) if (t.owner == (object)owner && (method == null || t.method == method)) t.cancelled = true;
			timers.RemoveAll(t => t.cancelled);
		}

		// Invokes fire on disabled components and inactive objects too (as in Unity), not on destroyed ones.
		internal static void TickInvokes()
		{
			foreach (Timer t in timers.OrderBy(x => x.next).ToArray())
			{
				while (!t.cancelled && !t.owner.destroyed && Time.time >= t.next)
				{
					if (t.rate > 0) t.next += t.rate; else t.cancelled = true;
					EngineHost.Safe(() => Messages.Invoke(t.owner, t.method, null, false));
					if (t.rate <= 0) break;
				}
			}
			timers.RemoveAll(t => t.cancelled || t.owner.destroyed);
		}
	}
}
