// Stand-in for Unity 4's UnityEngine: renderers, cameras, materials, textures, GUITexture and particles (nothing is drawn)
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; } = 64;
		public virtual int height { get; set; } = 64;
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		public int depth { get; set; }
		public bool isPowerOfTwo { get; set; }
		/// <summary>
		/// Nothing is allocated, and the result is always true.
		/// </summary>
		public bool Create() { return true; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material(Shader shader) { this.shader = shader; colors["_Color"] = Color.white; }
		public Material(Material source) : this(source.shader) { CopyPropertiesFromMaterial(source); name = source.name; }
		public Material() : this((Shader)null) { }
		public Shader shader { get; set; }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get; set; }
		public void SetTexture(string prop, Texture t) { textures[prop] = t; }
		public Texture GetTexture(string prop) { return textures.TryGetValue(prop, out var t) ? t : null; }
		public void CopyPropertiesFromMaterial(Material m)
		{
			foreach (var p in m.textures) textures[p.Key] = p.Value;
			foreach (var p in m.colors) colors[p.Key] = p.Value;
			mainTextureOffset = m.mainTextureOffset;
		}
	}

	// Visible while enabled, active and some enabled camera is within its far clip (or layer cull) distance.
	public class Renderer : Component
	{
		bool enabledValue = true;
		Material[] shared = new Material[1];
		bool instanced;
		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
		public bool isVisible { get; private set; }
		/// <summary>
		/// The box is just the transform's position and scale, with no mesh behind it, unlike
		/// Unity's mesh-based renderer bounds.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
		}
		// Like Unity, the first use of material(s) gives this renderer its own copies.
		public Material material
		{
			get { Instance(); if (shared.Length == 0) shared = new Material[1]; if (shared[0] == null) shared[0] = new Material(); return shared[0]; }
			set { instanced = true; sharedMaterial = value; }
		}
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
					// Visibility here depends only on distance to any camera. Unity uses each
					// camera's view frustum, so an object behind a camera counts as visible here.
					bool visible = r.enabledValue && go.activeInHierarchy
						&& cams.Any(c => r.bounds.SqrDistance(c.transform.position) <= c.CullDistance(go.layer) * c.CullDistance(go.layer));
					if (visible == r.isVisible) continue;
					r.isVisible = visible;
					EngineHost.Safe(() => go.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver));
				}
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float[] layerCullDistances { get; set; } = new float[32];
		public float pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width * rect.width; } }
		public float pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height * rect.height; } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } }
		public float aspect { get { return pixelHeight == 0 ? 1 : pixelWidth / pixelHeight; } }
		/// <summary>
		/// Renders nothing, so a targetTexture is never written.
		/// </summary>
		public void Render() { }
		// A layer's cull distance when set (non-zero), else the far clip plane.
		internal float CullDistance(int layer)
		{
			float d = layerCullDistances != null && layer < layerCullDistances.Length ? layerCullDistances[layer] : 0;
			return d > 0 ? Math.Min(d, farClipPlane) : farClipPlane;
		}

		// Enabled cameras on active objects, by depth.
		public static Camera[] allCameras
		{
			get
			{
				return EngineHost.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled)
					.OrderBy(c => c.depth).ToArray();
			}
		}
		public static Camera main { get { return allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360.0) * v.z;
			var local = new Vector3((v.x * 2f - 1f) * h * aspect, (v.y * 2f - 1f) * h, v.z);
			return transform.position + transform.TransformDirection(local);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
	}

	public class GUIElement : Behaviour
	{
		/// <summary>
		/// A plain GUIElement has an empty rect here, so HitTest is always false unless a subclass
		/// overrides GetScreenRect.
		/// </summary>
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

	// Legacy particles: emit switches continuous emission.
	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
		public float maxEnergy { get; set; } = 1f;
	}

	public class ParticleSystem : Component
	{
		bool playing = true;
		public bool loop { get; set; } = true;
		public bool enableEmission { get; set; } = true;
		public float duration { get; set; } = 5f;
		public float time { get; set; }
		internal override void EngineUpdate(float dt)
		{
			if (!playing) return;
			time += dt;
			if (time >= duration) { if (loop) time -= duration; else playing = false; }
		}
	}
}
