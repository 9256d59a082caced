// The host's part of the player and the phone: registers the scenes, runs frames, turns input
// commands into touches, key presses and EZ GUI presses, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// Out is read again on every engine line, because Init wraps it in a lambda instead of copying
	/// it, so replacing Out after Init still redirects the engine's lines.
	/// </summary>
	public static Action<string> Out = Console.WriteLine;	// where the host and the engine write
	/// <summary>
	/// Keyed by finger id (1 for the left stick, 2 for the right); each value is a Moved touch that
	/// SetTouches adds to every frame until Release removes it.
	/// </summary>
	static readonly Dictionary<int, UnityEngine.Touch> held = new Dictionary<int, UnityEngine.Touch>();	// fingers kept on a stick

	/// <summary>
	/// Clears the engine and the held fingers so that a second Init starts from nothing. It creates
	/// the directory before taking its full path, then registers the scenes before the levels.
	/// Start needs this to have run first.
	/// </summary>
	public static void Init(string dataPath, bool boot = false, PreLoad.typeCompression compression = PreLoad.typeCompression.generic)
	{
		EngineHost.Reset();
		held.Clear();
		Directory.CreateDirectory(dataPath);
		EngineHost.PersistentDataPath = Path.GetFullPath(dataPath);
		EngineHost.Output = line => Out(line);
		Scenes.Register(boot, compression);
		Levels.Register();
	}

	public static void Start(int scene = 0)
	{
		// The extra Step runs one frame, so the loaded scene's objects exist before the first
		// command looks for them.
		Application.LoadLevel(scene);
		EngineHost.Step();
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same under any locale; text that is not a number
	/// throws FormatException, which Exec reports as a bad command.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// One command line; '#' starts a comment.
	public static void Exec(string commandLine)
	{
		// Keeps only the text before the first '#': "wait 2 # let it land" becomes "wait 2".
		string line = commandLine.Split('#')[0].Trim();
		if (line.Length == 0) return;
		Out("> " + line);
		// A null separator array splits on any whitespace, and RemoveEmptyEntries drops runs of
		// it, so a[0] is always the command word. rest keeps the inner spaces, which names such as
		// "Close Map" need.
		string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Substring(a[0].Length).Trim();
		// Only format, index and argument errors are caught: a bad number, a missing argument, or
		// an unknown key name from Enum.Parse. Any other exception reaches the caller.
		try { Run(a, rest); }
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
		{
			Out("bad command: " + line);
		}
	}

	static void Run(string[] a, string rest)
	{
		switch (a[0])
		{
			// Any side word other than "left" means the right pad and finger 2. So "stick left 0 1
			// 2" pushes finger 1 to the top edge of the left pad for two seconds.
			case "wait": EngineHost.Run(F(a[1])); break;
			case "stick": Stick(a[1] == "left" ? "LeftTouchPad" : "RightTouchPad", a[1] == "left" ? 1 : 2, F(a[2]), F(a[3]), F(a[4])); break;
			case "hold": Hold(a[1] == "left" ? "LeftTouchPad" : "RightTouchPad", a[1] == "left" ? 1 : 2, F(a[2]), F(a[3])); break;
			case "release": Release(a[1] == "left" ? 1 : 2); break;
			case "touch": Tap(new Vector2(F(a[1]), F(a[2]))); break;
			case "drag": Drag(new Vector2(F(a[1]), F(a[2])), new Vector2(F(a[3]), F(a[4])), F(a[5])); break;
			// The first word after "slide" is the value and the remainder is the name, so "slide
			// 0.75 Rotation Slider" sets 0.75 on "Rotation Slider".
			case "slide": Slide(rest.Substring(a[1].Length).Trim(), F(a[1])); break;
			case "press": Press(rest); break;
			case "drop": Drop(rest); break;
			// The key name is matched ignoring case, so "escape" and "Escape" give the same
			// KeyCode. One frame runs after the press.
			case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); EngineHost.Step(); break;
			case "goto": GoTo(rest); break;
			case "print": Out(Screen()); break;
			default: Out("unknown command: " + a[0]); break;
		}
	}

	// The touches of this frame, with the fingers held on a stick.
	static void SetTouches(params UnityEngine.Touch[] touches)
	{
		// Held stick fingers are appended to every frame. With no arguments, only the held fingers
		// are sent, which takes any tapping finger off the screen.
		EngineHost.SetTouches(touches.Concat(held.Values).ToArray());
	}

	static void Touch(int finger, Vector2 pos, TouchPhase phase)
	{
		SetTouches(EngineHost.MakeTouch(finger, pos, phase));
		EngineHost.Step();
	}

	static void Tap(Vector2 pos)
	{
		// Three frames: Began, Ended, then one without finger 0, so the ended touch is not seen
		// again on the next frame.
		Touch(0, pos, TouchPhase.Began);
		Touch(0, pos, TouchPhase.Ended);
		SetTouches();
		EngineHost.Step();
	}

	// A finger put down at from, moved to `to` over the seconds (each frame's deltaPosition), lifted.
	static void Drag(Vector2 from, Vector2 to, float seconds)
	{
		Touch(0, from, TouchPhase.Began);
		// Counts 0.02 s per frame; the 1e-4 keeps float error from adding a frame (0.1 s gives 5,
		// not 6), and the floor of 1 still moves once for zero seconds.
		int frames = Math.Max(1, (int)Math.Ceiling(seconds / 0.02f - 1e-4));
		Vector2 last = from;
		for (int i = 1; i <= frames; i++)
		{
			// The last step lands exactly on `to`. From (0,0) to (10,0) over 0.04 s gives 2 frames
			// at x 5 and 10, each with deltaPosition (5,0).
			Vector2 pos = from + (to - from) * ((float)i / frames);
			UnityEngine.Touch t = EngineHost.MakeTouch(0, pos, TouchPhase.Moved);
			t.deltaPosition = pos - last;
			last = pos;
			SetTouches(t);
			EngineHost.Step();
		}
		Touch(0, to, TouchPhase.Ended);
		SetTouches();
		EngineHost.Step();
	}

	// A slider's knob dragged to value (0..1): touched, moved, released.
	static void Slide(string name, float value)
	{
		// Takes the first active object of that name that carries a UISlider.
		UISlider s = EngineHost.SceneObjects().Where(g => g.name == name && g.activeInHierarchy)
			.Select(g => g.GetComponent<UISlider>()).FirstOrDefault(c => c != null);
		if (s == null) { Out("no control " + name); return; }
		// If the press is refused, the value is left unchanged and no frame runs; otherwise the
		// value is set directly between the press and the release.
		if (!EZInput.Send(s, POINTER_INFO.INPUT_EVENT.PRESS)) { Out("cannot touch " + name); return; }
		s.Value = value;
		EZInput.Send(s, POINTER_INFO.INPUT_EVENT.RELEASE);
		EngineHost.Step();
	}

	// A finger put on the joystick's texture, moved by (x, y) of its half size, held, then lifted.
	static void Stick(string name, int finger, float x, float y, float seconds)
	{
		// While the seconds run, SetTouches keeps sending the held Moved touch every frame.
		if (!Hold(name, finger, x, y)) return;
		EngineHost.Run(seconds);
		Release(finger);
	}

	// The finger stays on the stick across the next commands, until it is released.
	static bool Hold(string name, int finger, float x, float y)
	{
		// GameObject.Find sees only active objects, so a hidden pad counts as missing.
		GameObject go = GameObject.Find(name);
		if (go == null) { Out("no joystick " + name); return false; }
		Rect r = go.GetComponent<GUITexture>().GetScreenRect();
		// Drops any earlier touch of this finger first, so it is not sent together with the new
		// Began.
		held.Remove(finger);
		Touch(finger, r.center, TouchPhase.Began);
		// x and y are fractions of half the pad's rect: on a 128-pixel pad, x 0.5 puts the finger
		// 32 pixels right of the centre.
		held[finger] = EngineHost.MakeTouch(finger, r.center + new Vector2(x * r.width / 2, y * r.height / 2), TouchPhase.Moved);
		// A frame with only the held touches delivers the Moved touch right after the Began.
		SetTouches();
		EngineHost.Step();
		return true;
	}

	static void Release(int finger)
	{
		UnityEngine.Touch t;
		// Releasing a finger that is not held does nothing and runs no frame.
		if (!held.TryGetValue(finger, out t)) return;
		held.Remove(finger);
		Touch(finger, t.position, TouchPhase.Ended);
		SetTouches();
		EngineHost.Step();
	}

	static void GoTo(string name)
	{
		GameObject target = GameObject.Find(name);
		// Needs both the target and the player; the player is moved to the target's world position
		// and one frame runs.
		if (target == null || GameManager.playerTransform == null) { Out("cannot go to " + name); return; }
		GameManager.playerTransform.position = target.transform.position;
		EngineHost.Step();
	}

	static AutoSpriteControlBase Control(string name)
	{
		// Among the active objects of that name that have a control, the shown ones come first;
		// OrderBy is stable, so ties keep scene order.
		return EngineHost.SceneObjects()
			.Where(g => g.name == name && g.activeInHierarchy)
			.Select(g => g.GetComponent<AutoSpriteControlBase>())
			.Where(c => c != null)
			.OrderBy(c => Shown(c) ? 0 : 1)
			.FirstOrDefault();
	}

	static void Press(string name)
	{
		AutoSpriteControlBase control = Control(name);
		if (control == null) { Out("no control " + name); return; }
		// A frame runs even when the press is refused.
		if (!EZInput.Press(control)) Out("cannot touch " + name);
		EngineHost.Step();
	}

	// "NAME onto TARGET": the control dragged and dropped on the other; with no "onto", on nothing.
	static void Drop(string names)
	{
		// The separator includes its spaces, so "Spell slot 1 onto Slot 2" splits into two names.
		// A named target that is not found stops the drop before anything is dragged.
		string[] n = names.Split(new[] { " onto " }, StringSplitOptions.None);
		AutoSpriteControlBase control = Control(n[0]), target = n.Length > 1 ? Control(n[1]) : null;
		if (control == null || (n.Length > 1 && target == null)) { Out("no control " + names); return; }
		if (!EZInput.DragDrop(control, target == null ? null : target.gameObject)) Out("cannot drag " + n[0]);
		EngineHost.Step();
	}

	// Shown: active (a panel not brought in is inactive) and not hidden.
	static bool Shown(Component c)
	{
		// Only an EZSprite can be hidden here; any other active component counts as shown.
		if (!c.gameObject.activeInHierarchy) return false;
		if (c is EZSprite) return !((EZSprite)c).IsHidden();
		return true;
	}

	static string Clean(string s)
	{
		// Null becomes empty, and line breaks become " / " so each text stays on one line. Over
		// 110 characters, 107 are kept plus "...", which is again 110.
		s = (s ?? "").Replace("\r", "").Replace("\t", " ").Replace("\n", " / ");
		return s.Length > 110 ? s.Substring(0, 107) + "..." : s;
	}

	// A tint worth telling: dimmed (transparent), grey, or another colour than white.
	static string Tint(Color c)
	{
		// The alpha is checked first, so a half-transparent grey reads "(dimmed)". Other colours
		// print as hex with Math.Round, which rounds halves to even: (1, 0.5, 0) gives 255, 128,
		// 0, so "#FF8000".
		if (c.a < 1f) return " (dimmed)";
		if (c == Color.gray) return " (grey)";
		if (c == Color.white) return "";
		return string.Format(" (#{0:X2}{1:X2}{2:X2})", (int)Math.Round(c.r * 255), (int)Math.Round(c.g * 255), (int)Math.Round(c.b * 255));
	}

	public static string Screen()
	{
		StringBuilder b = new StringBuilder();
		// Only active objects are listed, in scene order; each object can add a text line, a
		// button, a bar and a slider.
		List<GameObject> all = EngineHost.SceneObjects().Where(g => g.activeInHierarchy).ToList();
		b.AppendLine("=== scene " + Application.loadedLevel + " " + Application.loadedLevelName);
		// Each panel manager that has a current panel appears as "manager=panel".
		List<string> panels = all.Select(g => g.GetComponent<UIPanelManager>()).Where(m => m != null && m.CurrentPanel != null)
			.Select(m => m.name + "=" + m.CurrentPanel.name).ToList();
		if (panels.Count > 0) b.AppendLine("panels: " + string.Join(", ", panels));
		foreach (GameObject g in all)
		{
			SpriteText t = g.GetComponent<SpriteText>();
			if (t != null && Shown(t) && !string.IsNullOrEmpty(t.Text)) b.AppendLine("  " + Clean(t.Text) + Tint(t.color));
			UIButton u = g.GetComponent<UIButton>();
			if (u != null && Shown(u))
				b.AppendLine("  [" + g.name + (string.IsNullOrEmpty(u.Text) || u.Text == g.name ? "" : " \"" + Clean(u.Text) + "\"") + "]" + Tint(u.color));
			UIProgressBar p = g.GetComponent<UIProgressBar>();
			if (p != null && Shown(p)) b.AppendLine("  " + g.name + ": " + p.Value.ToString("0.00", CultureInfo.InvariantCulture));
			UISlider sl = g.GetComponent<UISlider>();
			if (sl != null && Shown(sl)) b.AppendLine("  " + g.name + ": " + sl.Value.ToString("0.00", CultureInfo.InvariantCulture));
		}
		// Only enabled cameras are listed, so the ones that start disabled appear only once
		// something enables them.
		List<string> cams = all.Select(g => g.GetComponent<Camera>()).Where(c => c != null && c.enabled).Select(c => c.name).ToList();
		b.AppendLine("cameras: " + string.Join(", ", cams));
		if (GameManager.playerTransform != null)
		{
			// The note is added only when the player has a targetSpell child and that child's
			// renderer is enabled.
			Transform marker = GameManager.playerTransform.Find("targetSpell");
			b.AppendLine(string.Format(CultureInfo.InvariantCulture,
				"player: health {0:0}/{1:0} mana {2:0}/{3:0} level {4} experience {5} at ({6:0.0}, {7:0.0}, {8:0.0})",
				GameManager.health, GameManager.maxHealth, GameManager.mana, GameManager.maxMana, GameManager.playerLevel, GameManager.experience,
				GameManager.playerTransform.position.x, GameManager.playerTransform.position.y, GameManager.playerTransform.position.z)
				+ (marker != null && marker.renderer.enabled ? ", target marker shown" : ""));
		}
		// TrimEnd drops the newline that AppendLine leaves after the last line.
		return b.ToString().TrimEnd();
	}
}
