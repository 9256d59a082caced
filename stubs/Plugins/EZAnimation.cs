// Stand-in for EZ GUI (EZAnimation, FadeTextAlpha and the EZAnimator that runs them): only the members the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A timed change of a GUI object, run by the EZAnimator each frame (game time).</summary>
public abstract class EZAnimation
{
	public enum ANIM_MODE
	{
		FromTo,
		To,
		By
	}

	/// <summary>Value at time t of a change from start by delta over duration.</summary>
	public delegate float Interpolator(float time, float start, float delta, float duration);

	public delegate void CompletionDelegate(EZAnimation anim);

	public static float linear(float time, float start, float delta, float duration)
	{
		return delta * time / duration + start;
	}

	public static float sinusInOut(float time, float start, float delta, float duration)
	{
		return -delta / 2f * ((float)System.Math.Cos(System.Math.PI * time / duration) - 1f) + start;
	}

	internal protected float delay;
	protected float duration;
	protected Interpolator interpolator;
	float elapsed;
	bool started;

	/// <summary>Advances by dt seconds; false once finished.</summary>
	internal bool Step(float dt)
	{
		if (!started)
		{
			delay -= dt;
			if (delay > 0f)
				return true;
			started = true;
			dt = -delay;
			if (!Begin())
				return false;
		}
		elapsed += dt;
		bool done = elapsed >= duration;
		if (!Apply(done ? duration : elapsed, done))
			return false;
		return !done;
	}

	/// <summary>Called when the delay is over; false when the subject is gone.</summary>
	protected abstract bool Begin();

	/// <summary>Sets the subject for time t; false when the subject is gone.</summary>
	protected abstract bool Apply(float t, bool done);

	protected float Interpolate(float t, float start, float end)
	{
		if (duration <= 0f)
			return end;
		Interpolator f = interpolator ?? linear;
		return f(t, start, end - start, duration);
	}
}

/// <summary>
/// Fades a SpriteText's alpha from begin's alpha to dest's alpha over the duration, starting after
/// the delay (the text's own RGB stays). The game's scripts use it with explicit start and end
/// colours, so every mode goes from begin to dest.
/// </summary>
public class FadeTextAlpha : EZAnimation
{
	SpriteText text;
	float startAlpha;
	float endAlpha;

	public static FadeTextAlpha Do(SpriteText text, ANIM_MODE mode, Color begin, Color dest, Interpolator interp, float dur, float delay,
		CompletionDelegate startDel, CompletionDelegate del)
	{
		FadeTextAlpha anim = new FadeTextAlpha();
		anim.text = text;
		anim.startAlpha = begin.a;
		anim.endAlpha = dest.a;
		anim.interpolator = interp;
		anim.duration = dur;
		anim.delay = delay;
		EZAnimator.Add(anim);
		return anim;
	}

	protected override bool Begin()
	{
		return text != null;
	}

	protected override bool Apply(float t, bool done)
	{
		if (text == null)
			return false;
		Color c = text.color;
		c.a = done ? endAlpha : Interpolate(t, startAlpha, endAlpha);
		text.SetColor(c);
		return true;
	}
}

/// <summary>Runs the animations each frame; made on first use and kept across level loads.</summary>
public class EZAnimator : MonoBehaviour
{
	static EZAnimator instance;
	readonly List<EZAnimation> running = new List<EZAnimation>();

	/// <summary>Runs anim from now on; with no delay its start value is set at once.</summary>
	internal static void Add(EZAnimation anim)
	{
		if (anim.delay <= 0f && !anim.Step(0f))
			return;
		if (instance == null)
		{
			GameObject go = new GameObject("EZAnimator");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<EZAnimator>();
		}
		instance.running.Add(anim);
	}

	void Update()
	{
		float dt = Time.deltaTime;
		// Animations added while stepping start next frame.
		EZAnimation[] now = running.ToArray();
		foreach (EZAnimation anim in now)
		{
			if (!anim.Step(dt))
				running.Remove(anim);
		}
	}
}
