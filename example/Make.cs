// Scene-building helpers for the host: plain objects, colliders, placeholder art and sound, EZ GUI controls.
using System;
using UnityEngine;

static class Make
{
	public static GameObject Obj(string name, Transform parent = null, Vector3 pos = default(Vector3), string tag = null, int layer = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		// pos is a world position; with none given, a child sits at its parent's place
		if (parent != null && pos == default(Vector3)) go.transform.localPosition = Vector3.zero;
		else go.transform.position = pos;
		if (tag != null) go.tag = tag;
		go.layer = layer;
		return go;
	}

	public static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
	{
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.size = size;
		c.isTrigger = trigger;
		return c;
	}

	public static SphereCollider Sphere(GameObject go, float radius, bool trigger)
	{
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.radius = radius;
		c.isTrigger = trigger;
		return c;
	}

	public static AudioClip Clip(string name)
	{
		AudioClip c = new AudioClip();
		c.name = name;
		return c;
	}

	public static Material Mat(string textureName)
	{
		Texture2D t = new Texture2D(1, 1);
		t.name = textureName;
		Material m = new Material(Shader.Find("Diffuse"));
		m.name = textureName;
		m.mainTexture = t;
		return m;
	}

	public static Animation Clips(GameObject go, params string[] names)
	{
		Animation a = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (string n in names)
			EngineHost.AddClip(a, n, 1f,
				(n.StartsWith("idle") || n.StartsWith("run") || n.StartsWith("walk")) && !n.Contains("ttack") ? WrapMode.Loop : WrapMode.Once);
		return a;
	}

	// The art of a swing: in each of the clips the child at path goes forward on z from rest to reach
	// and back; the other clips hold it at rest.
	public static void Swing(Animation a, string path, float rest, float reach, params string[] clips)
	{
		foreach (AnimationState s in a)
		{
			float len = s.length;
			s.clip.SetCurve(path, typeof(Transform), "localPosition.z", Array.IndexOf(clips, s.name) < 0 ? new AnimationCurve(new Keyframe(0, rest))
				: new AnimationCurve(new Keyframe(0, rest), new Keyframe(len / 2, reach), new Keyframe(len, rest)));
		}
	}

	// An asset: built (inspector values set) and turned into a prefab before any Awake runs.
	public static Transform Prefab(string name, Action<GameObject> fill)
	{
		GameObject go = null;
		EngineHost.Build(() => { go = Obj(name); fill(go); EngineHost.MakePrefab(go); });
		return go.transform;
	}

	public static SpriteText Text(string name, Transform parent, string text = "")
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<MeshRenderer>();
		SpriteText t = go.AddComponent<SpriteText>();
		t.Text = text;
		return t;
	}

	public static UIButton Button(string name, Transform parent, MonoBehaviour script, string method, string text = "")
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<MeshRenderer>();
		Box(go, new Vector3(1f, 1f, 0.1f), true);	// EZ GUI touches controls through their collider
		UIButton b = go.AddComponent<UIButton>();
		b.scriptWithMethodToInvoke = script;
		b.methodToInvoke = method ?? "";
		b.Text = text;
		return b;
	}

	public static UIProgressBar Bar(string name, Transform parent)
	{
		return Obj(name, parent).AddComponent<UIProgressBar>();
	}

	// A panel manager with one child object per panel (EZ GUI finds its panels among its children).
	public static UIPanelManager Panels(string name, Transform parent, params string[] panelNames)
	{
		GameObject go = Obj(name, parent);
		foreach (string p in panelNames)
			Obj(p, go.transform);
		return go.AddComponent<UIPanelManager>();
	}
}
