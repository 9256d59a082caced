// Plays the game through the example host, as a player would, each test in a data folder of its own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

static class Game
{
	public static readonly string Root = FindRoot();
	public static readonly string Assets = Path.Combine(Root, "stubs", "downloads", "files");
	static readonly StringBuilder output = new StringBuilder();
	static Dictionary<FieldInfo, object> statics;

	static string FindRoot([System.Runtime.CompilerServices.CallerFilePath] string here = "")
	{
		return Path.GetDirectoryName(Path.GetDirectoryName(here));
	}

	// A new data folder; with assets, the downloaded bundles are already in it.
	public static string NewData(bool withAssets = true)
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		if (withAssets)
			foreach (string f in Directory.GetFiles(Assets, "*.obb")) File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
		return dir;
	}

	// The phone starts the game: a process's first statics, then scene 0 (or the boot scene).
	public static string Begin(string data = null, bool boot = false, SystemLanguage language = SystemLanguage.English)
	{
		RestoreStatics();
		UnityEngine.Random.seed = 1;	// the same rolls every run
		output.Clear();
		Host.Out = line => output.AppendLine(line);
		Host.Init(data ?? NewData(), boot);
		EngineHost.Language = language;
		Host.Start();
		return Take();
	}

	// Runs the commands and returns what they printed.
	public static string Do(params string[] commands)
	{
		foreach (string c in commands) Host.Exec(c);
		return Take();
	}

	public static string Screen() { return Host.Screen(); }

	static string Take()
	{
		string s = output.ToString();
		output.Clear();
		return s;
	}

	// A test process runs many games: each starts with the statics the game's assemblies had at first.
	static void RestoreStatics()
	{
		var types = new[] { typeof(GameManager), typeof(PoolManager), typeof(Host) }
			.Select(t => t.Assembly).Distinct().SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters);
		if (statics == null)
		{
			statics = new Dictionary<FieldInfo, object>();
			foreach (Type t in types)
			{
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly) statics[f] = Copy(f.GetValue(null));
			}
			return;
		}
		foreach (var pair in statics) pair.Key.SetValue(null, Copy(pair.Value));
	}

	static object Copy(object v)
	{
		if (v is Array a) return a.Clone();
		if (v is IList l && v.GetType().IsGenericType) return Activator.CreateInstance(v.GetType(), l);
		return v;
	}
}
