// Stand-in for Unity 4's UnityEngine: WWW (http:// fetched for real, file:// read from disk) and AssetBundle
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace UnityEngine
{
	// The request is made when the WWW is created (synchronously, so runs are repeatable); yield waits on isDone.
	public sealed class WWW : IDisposable
	{
		AssetBundle bundle;
		public string url { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		public int size { get { return bytes?.Length ?? 0; } }
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

		public WWW(string url)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = url.Substring("file://".Length);
					if (File.Exists(path)) bytes = File.ReadAllBytes(path);
					else error = "Couldn't open file " + path;
				}
				else
				{
					var request = (HttpWebRequest)WebRequest.Create(url);
					request.Timeout = 15000;
					using (var response = (HttpWebResponse)request.GetResponse())
					using (var stream = response.GetResponseStream())
					using (var memory = new MemoryStream())
					{
						stream.CopyTo(memory);
						bytes = memory.ToArray();
						foreach (string key in response.Headers.AllKeys) responseHeaders[key.ToUpperInvariant()] = response.Headers[key];
					}
				}
			}
			catch (WebException e) when (e.Response is HttpWebResponse r)
			{
				error = (int)r.StatusCode + " " + r.StatusDescription;
			}
			catch (Exception e) { error = e.Message; }
			if (error != null) bytes = new byte[0];
			isDone = true;
		}

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(bytes ?? new byte[0]);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
		// What was read, as a bundle (none when the request failed).
		public AssetBundle assetBundle { get { return error != null ? null : bundle ?? (bundle = new AssetBundle(url, bytes)); } }
		public Texture2D texture { get { return new Texture2D(64, 64) { name = Path.GetFileNameWithoutExtension(url) }; } }
		public void LoadImageIntoTexture(Texture2D tex) { }
		public void Dispose() { }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
	}

	// A bundle's contents are the objects its registered loader builds (EngineHost.RegisterBundle).
	public sealed class AssetBundle : Object
	{
		readonly string url;
		byte[] data;
		readonly List<Object> loaded = new List<Object>();
		internal AssetBundle(string url, byte[] data) { this.url = url; this.data = data; name = Path.GetFileName(url); }

		public Object mainAsset { get { return loaded.FirstOrDefault(o => o != null); } }
		public Object[] LoadAll()
		{
			loaded.AddRange(EngineHost.LoadBundle(url));
			return loaded.Where(o => o != null).ToArray();
		}
		public Object[] LoadAll(Type type) { return LoadAll().Where(type.IsInstanceOfType).ToArray(); }
		public Object Load(string name) { return loaded.FirstOrDefault(o => o != null && o.name == name); }
		public Object Load(string name, Type type) { return loaded.FirstOrDefault(o => o != null && o.name == name && type.IsInstanceOfType(o)); }
		public bool Contains(string name) { return Load(name) != null; }
		// Drops the file data; with true also destroys the objects loaded from it.
		public void Unload(bool unloadAllLoadedObjects)
		{
			data = null;
			if (unloadAllLoadedObjects) foreach (Object o in loaded) if (o != null) Destroy(o);
			if (unloadAllLoadedObjects) loaded.Clear();
		}
	}
}
