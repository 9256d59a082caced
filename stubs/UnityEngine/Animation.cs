// Stand-in for Unity 4's UnityEngine: legacy Animation with clips of a given length and wrap mode, timed per frame
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Imitates legacy Animation: each enabled AnimationState advances in EngineUpdate by speed
	/// times the frame time and writes its clip's curves onto the object.
	/// </summary>
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	// Keys joined by straight lines; before the first and after the last key the curve holds.
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		/// <summary>
		/// Unlike Unity, whose curves interpolate between keys using their tangents, this stub
		/// joins keys with straight lines.
		/// </summary>
		public float Evaluate(float t)
		{
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		// The art the clip moves: here only Transform "localPosition.x|y|z" curves of a child path.
		internal readonly List<KeyValuePair<string, KeyValuePair<string, AnimationCurve>>> curves
			= new List<KeyValuePair<string, KeyValuePair<string, AnimationCurve>>>();
		public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve)
		{
			curves.Add(new KeyValuePair<string, KeyValuePair<string, AnimationCurve>>(relativePath,
				new KeyValuePair<string, AnimationCurve>(propertyName, curve)));
		}

		internal void Sample(Transform root, float time)
		{
			foreach (var c in curves)
			{
				Transform t = c.Key.Length == 0 ? root : root.Find(c.Key);
				if (t == null) continue;
				Vector3 p = t.localPosition;
				p["xyz".IndexOf(c.Value.Key[c.Value.Key.Length - 1])] = c.Value.Value.Evaluate(time);
				t.localPosition = p;
			}
		}
	}

	public class AnimationState
	{
		internal Animation owner;
		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public bool enabled { get; set; }
		public int layer { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip.length; } }
		internal WrapMode Effective
		{
			get
			{
				return wrapMode != WrapMode.Default ? wrapMode : clip.wrapMode != WrapMode.Default ? clip.wrapMode
					: owner.wrapMode != WrapMode.Default ? owner.wrapMode : WrapMode.Once;
			}
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		bool autoPlayed;
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			states.Add(new AnimationState { owner = this, name = newName, clip = clip, wrapMode = clip.wrapMode });
		}
		public void RemoveClip(string name) { states.RemoveAll(s => s.name == name); }

		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode)
		{
			string name = clip != null ? states.FirstOrDefault(s => s.clip == clip)?.name : states.FirstOrDefault()?.name;
			return name != null && Play(name, mode);
		}
		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		// Starts the clip from the beginning unless it is playing, and stops the others on its layer (or all).
		public bool Play(string name, PlayMode mode)
		{
			AnimationState s = this[name];
			if (s == null) { Debug.LogError("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState o in states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.time = 0; }
			if (!s.enabled) s.time = 0;
			s.enabled = true;
			return true;
		}
		public void CrossFade(string name) { CrossFade(name, 0.3f, PlayMode.StopSameLayer); }
		/// <summary>
		/// fadeLength is ignored: the clip starts at full weight at once, whereas Unity blends it
		/// in over fadeLength.
		/// </summary>
		public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name, mode); }
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0; } }

		// Advances playing clips; a clip that neither loops nor clamps forever stops after its length.
		// Sampled from the lowest layer up, so a higher layer's clip wins (an attack over the stance).
		internal override void EngineUpdate(float dt)
		{
			if (!autoPlayed) { autoPlayed = true; if (playAutomatically && clip != null && !isPlaying) Play(); }
			foreach (AnimationState s in states.OrderBy(x => x.layer).ToList())
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				WrapMode w = s.Effective;
				bool loops = w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever;
				// PingPong and ClampForever wrap back to the start here, whereas Unity plays
				// PingPong back and forth and holds the last frame with ClampForever.
				s.clip.Sample(transform, loops ? Mathf.Repeat(s.time, s.length) : Mathf.Clamp(s.time, 0, s.length));
				if (loops) continue;
				if (s.speed >= 0 ? s.time >= s.length : s.time <= 0) { s.enabled = false; s.time = 0; }
			}
		}
	}
}
