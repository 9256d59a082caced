// Starts the game the way the phone does: scene 0, then one command a line from standard input.
//   mono example/bin/Debug/net48/Example.exe [--data DIR] [--boot] [--screen WxH]
//     [--compression tegra|powervr|adreno|generic] < example/main-path.txt
using System;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		Console.OutputEncoding = new System.Text.UTF8Encoding(false);
		Console.InputEncoding = new System.Text.UTF8Encoding(false);
		string data = "data";
		bool boot = false;
		PreLoad.typeCompression compression = PreLoad.typeCompression.generic;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else if (args[i] == "--boot") boot = true;
			else if (args[i] == "--screen" && i + 1 < args.Length)	// the phone's screen, e.g. 960x576
			{
				string[] wh = args[++i].Split('x');
				EngineHost.SetScreen(int.Parse(wh[0]), int.Parse(wh[1]));
			}
			else if (args[i] == "--compression" && i + 1 < args.Length)
				compression = (PreLoad.typeCompression)Enum.Parse(typeof(PreLoad.typeCompression), args[++i]);
		}
		Host.Init(data, boot, compression);
		Host.Start();
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
			Host.Exec(line);
		return 0;
	}
}
