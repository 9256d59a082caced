// Stand-in for Unity 4's UnityEngine: WWW (http:// fetched for real, file:// read from disk) and AssetBundle
using System;
using System.IO;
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
		public void Dispose() { }
	}

	// A bundle: the placeholder file that was read. What it holds (the kept player, cameras, GUI and
	// managers, a level's scene) the host's scenes build.
	public sealed class AssetBundle : Object
	{
		byte[] data;
		internal AssetBundle(string url, byte[] data) { this.data = data; name = Path.GetFileName(url); }

		public Object[] LoadAll() { return new Object[0]; }
		public void Unload(bool unloadAllLoadedObjects) { data = null; }
	}
}
