// Stand-in for PreviewLabs PlayerPrefs (preferences kept in a file, written by Flush): only the members the game's scripts call.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PreviewLabs
{
	/// <summary>
	/// Keys and values kept in memory and in the file PlayerPrefs.txt in
	/// Application.persistentDataPath, read on first use (and again when that folder changes) and
	/// written by Flush. One line per key: key, type and value separated by tabs (escaped).
	/// </summary>
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";

		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string loadedFolder;

		static string FilePath
		{
			get { return Path.Combine(UnityEngine.Application.persistentDataPath, FileName); }
		}

		public static bool HasKey(string key)
		{
			Load();
			return values.ContainsKey(key);
		}

		public static int GetInt(string key) { return Get(key, 0); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static bool GetBool(string key) { return Get(key, false); }

		// The key's value when it holds one of that type, else none (as PlayerPrefs answers a missing key).
		static T Get<T>(string key, T none)
		{
			Load();
			object v;
			return values.TryGetValue(key, out v) && v is T ? (T)v : none;
		}

		public static void SetInt(string key, int value)
		{
			Load();
			values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Load();
			values[key] = value;
		}

		public static void SetBool(string key, bool value)
		{
			Load();
			values[key] = value;
		}

		/// <summary>Writes every key to the file.</summary>
		public static void Flush()
		{
			Load();
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in values)
			{
				string type, text;
				if (pair.Value is int)
				{
					type = "int";
					text = ((int)pair.Value).ToString(CultureInfo.InvariantCulture);
				}
				else if (pair.Value is float)
				{
					type = "float";
					text = ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture);
				}
				else
				{
					type = "bool";
					text = (bool)pair.Value ? "True" : "False";
				}
				sb.Append(Escape(pair.Key)).Append('\t').Append(type).Append('\t').Append(Escape(text)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		/// <summary>Reads the file the first time, and again whenever persistentDataPath changes.</summary>
		static void Load()
		{
			string folder = UnityEngine.Application.persistentDataPath;
			if (loadedFolder == folder)
				return;
			loadedFolder = folder;
			values.Clear();
			string path = FilePath;
			if (!File.Exists(path))
				return;
			foreach (string line in File.ReadAllText(path, Encoding.UTF8).Split('\n'))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[0]);
				string text = Unescape(parts[2]);
				switch (parts[1])
				{
					case "int":
						values[key] = int.Parse(text, CultureInfo.InvariantCulture);
						break;
					case "float":
						values[key] = float.Parse(text, CultureInfo.InvariantCulture);
						break;
					case "bool":
						values[key] = text == "True";
						break;
				}
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
	}
}
