// Stand-in for Unity 4's UnityEngine: renderers, cameras, materials, textures, GUITexture, lights and particles (nothing is drawn)
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; } = 64;
		public virtual int height { get; set; } = 64;
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public int anisoLevel { get; set; } = 1;
	}
	public enum TextureWrapMode { Repeat, Clamp }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
		public void Apply() { }
	}
	public class RenderTexture : Texture
	{
		bool created;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		public int depth { get; set; }
		public bool isPowerOfTwo { get; set; }
		public bool Create() { created = true; return true; }
		public void Release() { created = false; }
		public bool IsCreated() { return created; }
		public static RenderTexture active { get; set; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material(Shader shader) { this.shader = shader; colors["_Color"] = Color.white; }
		public Material(Material source) : this(source.shader) { CopyPropertiesFromMaterial(source); name = source.name; }
		public Material() : this((Shader)null) { }
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public void SetTexture(string prop, Texture t) { textures[prop] = t; }
		public Texture GetTexture(string prop) { return textures.TryGetValue(prop, out var t) ? t : null; }
		public void SetColor(string prop, Color c) { colors[prop] = c; }
		public Color GetColor(string prop) { return colors.TryGetValue(prop, out var c) ? c : Color.black; }
		public void SetFloat(string prop, float v) { floats[prop] = v; }
		public float GetFloat(string prop) { return floats.TryGetValue(prop, out var v) ? v : 0f; }
		public bool HasProperty(string prop) { return textures.ContainsKey(prop) || colors.ContainsKey(prop) || floats.ContainsKey(prop); }
		public void SetTextureOffset(string prop, Vector2 o) { if (prop == "_MainTex") mainTextureOffset = o; }
		public Vector2 GetTextureOffset(string prop) { return prop == "_MainTex" ? mainTextureOffset : Vector2.zero; }
		public void CopyPropertiesFromMaterial(Material m)
		{
			foreach (var p in m.textures) textures[p.Key] = p.Value;
			foreach (var p in m.colors) colors[p.Key] = p.Value;
			foreach (var p in m.floats) floats[p.Key] = p.Value;
			mainTextureOffset = m.mainTextureOffset; mainTextureScale = m.mainTextureScale; renderQueue = m.renderQueue;
		}
	}

	public class Mesh : Object { public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one); }
	public class MeshFilter : Component { public Mesh mesh { get; set; } public Mesh sharedMesh { get { return mesh; } set { mesh = value; } } }

	// Visible while enabled, active and some enabled camera is within its far clip (or layer cull) distance.
	public class Renderer : Component
	{
		bool enabledValue = true;
		Material[] shared = new Material[1];
		bool instanced;
		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
		public bool isVisible { get; private set; }
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public int lightmapIndex { get; set; } = -1;
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

		public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; } }
		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); } }
		// Like Unity, the first use of material(s) gives this renderer its own copies.
		public Material material
		{
			get { Instance(); if (shared.Length == 0) shared = new Material[1]; if (shared[0] == null) shared[0] = new Material(); return shared[0]; }
			set { instanced = true; sharedMaterial = value; }
		}
		public Material[] materials { get { Instance(); return (Material[])shared.Clone(); } set { instanced = true; sharedMaterials = value; } }
		void Instance()
		{
			if (instanced) return;
			instanced = true;
			shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
		}

		internal static void UpdateVisibility()
		{
			Camera[] cams = Camera.allCameras;
			foreach (GameObject go in EngineHost.Live())
				foreach (Renderer r in go.GetComponents<Renderer>())
				{
					bool visible = r.enabledValue && go.activeInHierarchy && cams.Any(c => r.bounds.SqrDistance(c.transform.position) <= c.CullDistance(go.layer) * c.CullDistance(go.layer));
					if (visible == r.isVisible) continue;
					r.isVisible = visible;
					EngineHost.Safe(() => go.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver));
				}
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
	public class LineRenderer : Renderer
	{
		public bool useWorldSpace { get; set; } = true;
		public void SetVertexCount(int count) { }
		public void SetPosition(int index, Vector3 position) { }
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
	}
	public class TrailRenderer : Renderer { public float time { get; set; } = 5f; }
	public class ParticleRenderer : Renderer { }

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; }
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float[] layerCullDistances { get; set; } = new float[32];
		public int renderCount { get; private set; }
		public float pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width * rect.width; } }
		public float pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height * rect.height; } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } }
		public float aspect { get { return pixelHeight == 0 ? 1 : pixelWidth / pixelHeight; } }
		public void Render() { renderCount++; }
		// A layer's cull distance when set (non-zero), else the far clip plane.
		internal float CullDistance(int layer) { float d = layerCullDistances != null && layer < layerCullDistances.Length ? layerCullDistances[layer] : 0; return d > 0 ? Math.Min(d, farClipPlane) : farClipPlane; }

		// Enabled cameras on active objects, by depth.
		public static Camera[] allCameras
		{
			get { return EngineHost.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).OrderBy(c => c.depth).ToArray(); }
		}
		public static Camera main { get { return allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }
		public static Camera current { get { return allCameras.FirstOrDefault(); } }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = transform.InverseTransformDirection(p - transform.position);
			float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360.0) * local.z;
			if (h == 0) h = 1e-6f;
			return new Vector3((local.x / (h * aspect) + 1f) * 0.5f, (local.y / h + 1f) * 0.5f, local.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360.0) * v.z;
			var local = new Vector3((v.x * 2f - 1f) * h * aspect, (v.y * 2f - 1f) * h, v.z);
			return transform.position + transform.TransformDirection(local);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
			return new Ray(transform.position, ViewportToWorldPoint(new Vector3(v.x, v.y, 1f)) - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
	}

	public class GUIElement : Behaviour
	{
		public virtual Rect GetScreenRect(Camera camera = null) { return new Rect(0, 0, 0, 0); }
		public bool HitTest(Vector3 screenPosition, Camera camera = null) { return enabled && GetScreenRect(camera).Contains(screenPosition); }
	}
	// Placed like Unity's: transform.position x,y in screen fractions, localScale x,y in screen sizes, plus pixelInset.
	public class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset { get; set; }
		public override Rect GetScreenRect(Camera camera = null)
		{
			Vector3 p = transform.position, s = transform.lossyScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			Rect i = pixelInset;
			return new Rect(p.x * Screen.width - w * 0.5f + i.x, p.y * Screen.height - h * 0.5f + i.y, w + i.width, h + i.height);
		}
	}
	public class GUIText : GUIElement
	{
		public string text { get; set; } = "";
		public Material material { get; set; }
	}

	public enum LightType { Spot, Directional, Point }
	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public float spotAngle { get; set; } = 30f;
	}

	// Legacy particles: emit switches continuous emission; Emit adds particles (counted only).
	public class ParticleEmitter : Component
	{
		public bool enabled { get; set; } = true;
		public bool emit { get; set; } = true;
		public float minEmission { get; set; } = 10f;
		public float maxEmission { get; set; } = 10f;
		public float minEnergy { get; set; } = 1f;
		public float maxEnergy { get; set; } = 1f;
		public bool useWorldSpace { get; set; } = true;
		public int particleCount { get; internal set; }
		public void Emit() { particleCount++; }
		public void Emit(int count) { particleCount += count; }
		public void ClearParticles() { particleCount = 0; }
	}
	public class EllipsoidParticleEmitter : ParticleEmitter { }
	public class ParticleAnimator : Component { public bool autodestruct { get; set; } }

	public class ParticleSystem : Component
	{
		bool playing = true;
		public bool playOnAwake { get; set; } = true;
		public bool loop { get; set; } = true;
		public bool enableEmission { get; set; } = true;
		public float emissionRate { get; set; } = 10f;
		public float duration { get; set; } = 5f;
		public float time { get; set; }
		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public int particleCount { get; private set; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { playing = true; time = 0; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { playing = false; }
		public void Pause() { playing = false; }
		public void Clear() { particleCount = 0; }
		public void Emit(int count) { particleCount += count; }
		internal override void EngineUpdate(float dt)
		{
			if (!playing) return;
			time += dt;
			if (time >= duration) { if (loop) time -= duration; else playing = false; }
		}
	}
}
