// Stand-in for Unity 4's UnityEngine: audio; playing a clip writes "SOUND: <clip name>" to the host's output
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		bool playing, paused, autoPlayed;
		public AudioClip clip { get; set; }
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public bool isPlaying { get { return playing && !paused; } }

		public void Play()
		{
			autoPlayed = true;
			if (clip == null || !enabled || !gameObject.activeInHierarchy) return;   // Unity: can't play a disabled source
			playing = true; paused = false; time = 0;
			EngineHost.Output("SOUND: " + clip.name);
		}
		public void Stop() { playing = false; paused = false; time = 0; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { if (clip != null) EngineHost.Output("SOUND: " + clip.name); }

		// playOnAwake starts the clip on its first frame; a clip that does not loop ends after its length (real time).
		internal override void EngineUpdate(float dt)
		{
			if (!autoPlayed) { autoPlayed = true; if (playOnAwake && clip != null) Play(); }
			if (!playing || paused) return;
			time += Time.unscaledDeltaTime * pitch;
			if (clip != null && time >= clip.length) { if (loop) time -= clip.length; else Stop(); }
		}
	}

	public class AudioListener : Behaviour
	{
	}
}
