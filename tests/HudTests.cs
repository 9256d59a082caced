// Jobs 23-26: the stats sheet, the pause menu, the map and minimap, the modal windows; the spell book as an overlay.
using System;
using System.Data;
using UnityEngine;
using Xunit;

public class HudTests
{
	// A new game on normal, past the intro and the door hint: the first level, playing.
	static void InLevel(SystemLanguage language = SystemLanguage.English)
	{
		Game.Begin(language: language);
		Game.Do("wait 0.5", "press New Game", "wait 1", "press Normal", "press Start Game", "wait 1.5", "wait 33", "press Close Help", "wait 1");
		Assert.False(GameManager.gamePaused);
	}

	static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	static bool Playing() { return !GameManager.gamePaused && Time.timeScale == 1f && GameManager.canOverlayWindow; }

	// ---- Job 23: stats sheet ----

	[Fact]
	public void StatsSheetOpensPausedSpendsAPointAndClosesResumed()
	{
		InLevel();
		GameManager.physicPoints = 1;
		Game.Do("press Stats Button", "wait 1");
		string open = Game.Screen();
		Assert.Contains("Stats Panel Manager=Stats", open);
		Assert.Contains("[Strength + \"+\"]", open);
		Assert.True(GameManager.gamePaused);
		Assert.DoesNotContain("Main Camera", open.Substring(open.IndexOf("cameras:")));

		Assert.Contains("SOUND: attribute up", Game.Do("press Strength +"));
		Assert.Equal(11, GameManager.playerStrength);
		Assert.Equal(0, GameManager.physicPoints);
		Assert.DoesNotContain("[Strength + ", Game.Screen());	// no points left: the + buttons go

		Game.Do("press Close Stats", "wait 1");
		Assert.DoesNotContain("Stats Panel Manager", Game.Screen());
		Assert.Contains("cameras: Main Camera", Game.Screen());
		Assert.True(Playing());

		// Closed within half a second of opening, then reopened within half a second of closing: the last press holds.
		Game.Do("press Stats Button", "wait 0.2", "press Close Stats", "wait 1");
		Assert.Contains("cameras: Main Camera", Game.Screen());
		Assert.True(Playing());
		Game.Do("press Stats Button", "wait 1", "press Close Stats", "wait 0.2", "press Stats Button", "wait 1");
		Assert.Contains("Overlay Camera", Game.Screen());
	}

	// Each school level unlocks its spell into the book and announces it: title, damage, the spell's icon and name.
	[Theory]
	[InlineData(SystemLanguage.English, "Holy +", 1, "Unlocked", "Holy damage +2", "Tornado", "tornado")]
	[InlineData(SystemLanguage.Spanish, "Necromancy +", 1, "Desbloqueado", "Poder arcano +2", "Misil arcano", "arcanemissile")]
	[InlineData(SystemLanguage.English, "Piromancy +", 2, "Unlocked", "Magic fire damage +4", null, null)]	// level 2: no new spell, no icon
	public void SchoolLevelAnnouncesItsSpell(SystemLanguage language, string button, int presses, string title, string text,
		string spell, string icon)
	{
		InLevel(language);
		GameManager.magicPoints = 3;
		Game.Do("press Stats Button", "wait 1");
		for (int i = 0; i < presses; i++) Game.Do("press Close Help", "press " + button);
		string s = Game.Screen();
		Assert.Contains("Help Panel Manager=Help Panel", s);
		Assert.Contains("  " + title + "\n", s);
		Assert.Contains("  " + text + "\n", s);
		UIButton iconButton = Find<UIButton>("New Spell Icon");
		if (spell == null)
		{
			Assert.True(iconButton.IsHidden());
			Assert.True(Find<SpriteText>("New Spell Text").IsHidden());
		}
		else
		{
			Assert.Contains("  " + spell + "\n", s);
			Assert.False(iconButton.IsHidden());
			Assert.Equal(icon, iconButton.GetComponent<Renderer>().material.mainTexture.name);
		}
		// The dialog over the sheet: closing it leaves the sheet open and the game paused.
		Game.Do("press Close Help", "wait 1");
		Assert.Contains("Stats Panel Manager=Stats", Game.Screen());
		Assert.True(GameManager.gamePaused);
		Assert.False(GameManager.canOverlayWindow);
	}

	[Fact]
	public void SchoolStopsAtLevelFive()
	{
		InLevel();
		GameManager.magicPoints = 7;
		Game.Do("press Stats Button", "wait 1");
		for (int i = 0; i < 5; i++) Game.Do("press Lightning +", "press Close Help");
		Assert.Equal(5, GameManager.lightningLevel);
		Assert.Equal(10, GameManager.lightningDamage);
		string s = Game.Screen();
		Assert.DoesNotContain("[Lightning + ", s);
		Assert.Contains("[Holy + ", s);

		Game.Do("press Lightning +");	// hidden: nothing happens
		Assert.Equal(5, GameManager.lightningLevel);
		Assert.Equal(2, GameManager.magicPoints);

		Game.Do("press Close Stats", "wait 1", "press Stats Button", "wait 1");	// reopened: still capped
		Assert.DoesNotContain("[Lightning + ", Game.Screen());
		Assert.Contains("[Holy + ", Game.Screen());
	}

	// A stat's help and a school's legend open over the sheet in the language; closing them keeps the sheet paused.
	[Theory]
	[InlineData(SystemLanguage.English, "Defense", "Reduces the damage you take.", "Holy", "legend Holy en")]
	[InlineData(SystemLanguage.Spanish, "Faith", "Aumenta la probabilidad de poder ancestral y fuerza divina.", "Lightning", "legend Lightning es")]
	public void HelpAndLegendOverTheSheet(SystemLanguage language, string stat, string help, string school, string legend)
	{
		InLevel(language);
		Game.Do("press Stats Button", "wait 1", "press " + stat);
		Assert.Contains("Help Panel Manager=Help Panel", Game.Screen());
		Assert.Contains("  " + help + "\n", Game.Screen());
		Game.Do("press Close Help", "press " + school);
		Assert.Contains("Help Panel Manager=Magic Legend", Game.Screen());
		Assert.Equal(legend, GameObject.Find("Stats").GetComponent<showStats>().legendMaterial.mainTexture.name);
		Game.Do("press Close Legend", "wait 1");
		Assert.DoesNotContain("Help Panel Manager", Game.Screen());
		Assert.True(GameManager.gamePaused);
		Game.Do("press Close Stats", "wait 1");
		Assert.True(Playing());
		Assert.DoesNotContain("Black background", Game.Screen());
		Assert.Contains("cameras: Main Camera", Game.Screen());
	}

	// ---- Job 24: pause menu ----

	[Fact]
	public void PauseMenuOptionsBackAndQuitSavingLevelAndCheckpoint()
	{
		InLevel();
		Game.Do("goto Checkpoint 2", "wait 0.5", "key Escape");
		Assert.Contains("Pause Panel Manager=PauseInGame", Game.Screen());
		Game.Do("press Options", "press Blood Check", "slide 1 Rotation Slider", "press Options Back");
		Assert.False(GameManager.blood);
		Assert.Equal(180f, GameManager.rotateSpeed);
		Assert.DoesNotContain("Pause Panel Manager", Game.Screen());

		Game.Do("key Escape", "press Quit Game", "wait 3");
		Assert.Contains("=== scene 1 mainmenu", Game.Screen());
		Assert.Contains("[Continue]", Game.Screen());
		dbAccess db = new dbAccess();
		db.openDatabase();
		IDataReader row = db.selectAllFrom(db.tableSavesName);
		Assert.True(row.Read());
		Assert.Equal(3, Convert.ToInt32(row["scene"]));
		Assert.Equal(2, Convert.ToInt32(row["checkpoint"]));
		db.closeDatabase();

		// The next start reads the saved options back
		Game.Begin(Application.persistentDataPath);
		Game.Do("wait 0.5", "press Continue", "wait 8", "key Escape", "press Options");
		Assert.Contains("Rotation Slider: 1.00", Game.Screen());
		Assert.False(GameManager.blood);
	}

	// The slider's 0-1 maps to 80-180; Back stores it, the options show it again; Escape in the options is Back.
	[Fact]
	public void TurningSpeedSlider()
	{
		InLevel();
		Game.Do("key Escape", "press Options", "slide 0.25 Rotation Slider");
		Assert.Equal(105f, GameManager.rotateSpeed, 3);
		Assert.False(PreviewLabs.PlayerPrefs.HasKey("SENSIVITY"));	// not stored before Back
		Game.Do("key Escape");
		Assert.True(PreviewLabs.PlayerPrefs.HasKey("SENSIVITY"));
		Assert.True(Playing());
		Game.Do("key Escape", "press Options");
		Assert.Equal(105f, GameManager.rotateSpeed, 3);
		Assert.Contains("Rotation Slider: 0.25", Game.Screen());
	}

	// ---- Job 25: map and minimap ----

	[Fact]
	public void MapOpensZoomsCentresDragsAndCloses()
	{
		InLevel();
		Game.Do("stick left 0 1 1", "press Map Button", "wait 1");
		string s = Game.Screen();
		Assert.Contains("Map Panel Manager=Legend", s);
		Assert.Contains("cameras: Camera Map, Overlay Camera", s);
		Camera map = Find<Camera>("Camera Map");
		Vector3 player = GameManager.playerTransform.position;
		Assert.Equal(130f, map.orthographicSize);
		Assert.Equal(player.z, map.transform.position.z, 2);

		Assert.Contains("SOUND: click", Game.Do("press Zoom In"));
		Assert.Equal(110f, map.orthographicSize);
		Game.Do("drag 600 300 800 500 0.5");	// finger right and up: the view goes right and forward
		Assert.True(map.transform.position.x > player.x + 1 && map.transform.position.z > player.z + 1);
		Game.Do("press Center Map");
		Assert.Equal(player.x, map.transform.position.x, 2);
		Assert.Equal(player.z, map.transform.position.z, 2);

		Game.Do("press Close Map", "wait 1");
		s = Game.Screen();
		Assert.DoesNotContain("Map Panel Manager", s);
		Assert.Contains("cameras: Main Camera, new Minimap Camera, UI Camera", s);
		Assert.True(Playing());
		Assert.True(GameManager.playerTransform.GetComponent<PlayerMain>().enabled);
		Game.Do("press Map Button", "wait 1");
		Assert.Equal(130f, map.orthographicSize);	// opens at its default again

		// Reopened within half a second of closing, then closed within half a second of opening: the last press holds.
		Game.Do("press Close Map", "wait 0.2", "press Map Button", "wait 1");
		Assert.Contains("cameras: Camera Map, Overlay Camera", Game.Screen());
		Game.Do("press Close Map", "wait 1", "press Map Button", "wait 0.2", "press Close Map", "wait 1");
		Assert.Contains("cameras: Main Camera, new Minimap Camera, UI Camera", Game.Screen());
	}

	// From the default 130 by steps of 20: in down to 30, out up to 390; the step past a limit is refused with the error sound.
	[Theory]
	[InlineData("Zoom In", 5, 30f)]
	[InlineData("Zoom Out", 13, 390f)]
	public void MapZoomLimits(string button, int steps, float limit)
	{
		InLevel();
		Game.Do("press Map Button", "wait 1");
		for (int i = 0; i < steps; i++) Assert.Contains("SOUND: click", Game.Do("press " + button));
		Camera map = Find<Camera>("Camera Map");
		Assert.Equal(limit, map.orthographicSize);
		string s = Game.Do("press " + button);
		Assert.Contains("SOUND: error", s);
		Assert.DoesNotContain("SOUND: click", s);
		Assert.Equal(limit, map.orthographicSize);
	}

	[Fact]
	public void MinimapFollowsThePlayerAndItsIconTurns()
	{
		InLevel();
		Camera shot = Find<Camera>("Minimap Camera");
		Camera mini = Find<Camera>("new Minimap Camera");
		Assert.Same(shot.targetTexture, Find<Renderer>("Minimap Plane").material.GetTexture("_MainTex"));
		Assert.Same(mini.targetTexture, Find<Renderer>("Minimap Render Texture").material.GetTexture("_MainTex"));
		Assert.Equal(2048, shot.targetTexture.width);
		Assert.Equal(256, mini.targetTexture.width);

		Game.Do("stick left 0.9 0.4 1.5", "stick left 0 1 1");
		Transform player = GameManager.playerTransform;
		Assert.NotEqual(0f, player.eulerAngles.y, 1);
		Assert.Equal(player.position.x, mini.transform.position.x, 2);
		Assert.Equal(player.position.z, mini.transform.position.z, 2);
		Assert.Equal(player.eulerAngles.y, player.Find("Player icon").eulerAngles.y, 2);
	}

	// ---- Job 26: modal windows and the text panel ----

	[Fact]
	public void ModalWindowPausesAndTheTextPanelGoesAfter15Seconds()
	{
		Game.Begin();
		Game.Do("wait 0.5", "press New Game", "wait 1", "press Normal", "press Start Game", "wait 1.5", "wait 33");
		string s = Game.Screen();	// the door hint, a modal window over the level
		Assert.Contains("Panel Background=Black background, Help Panel Manager=Help Panel", s);
		Assert.Contains("  This door is broken. Hit it with your staff to break through\n", s);
		Assert.True(GameManager.gamePaused);
		Game.Do("press Close Help");
		Assert.True(Playing());

		Game.Do("goto Portal Next Level", "wait 3", "press Field Force Sign");
		Assert.Contains("PText=Text Panel", Game.Screen());
		Assert.Contains("Destroy the field force", Game.Screen());
		Assert.False(GameManager.gamePaused);
		Game.Do("wait 14.5");
		Assert.Contains("PText=Text Panel", Game.Screen());
		Game.Do("wait 1");
		Assert.DoesNotContain("PText=Text Panel", Game.Screen());
	}

	// One overlay at a time: while the first is open the second doesn't come; once it closes, it does.
	[Theory]
	[InlineData("key Escape", "press Resume", "press Map Button", "Map Panel Manager=Legend")]
	[InlineData("press Book Button", "press Close Book", "key Escape", "Pause Panel Manager=PauseInGame")]
	[InlineData("press Stats Button", "press Close Stats", "press Book Button", "Book Panel Manager=Book")]
	public void OneOverlayAtATime(string open, string close, string second, string secondPanel)
	{
		InLevel();
		Game.Do(open);
		Assert.False(GameManager.canOverlayWindow);
		Game.Do(second, "wait 1");
		Assert.DoesNotContain(secondPanel, Game.Screen());
		Game.Do(close, "wait 1");
		Assert.True(Playing());
		Game.Do(second, "wait 1");
		Assert.Contains(secondPanel, Game.Screen());
		// A modal window asked for while an overlay is open is dropped.
		GameObject.Find("Door Broken").GetComponent<BreakDoor>().showDoorHint();
		Assert.DoesNotContain("This door is broken", Game.Screen());
	}

	// ---- The spell book as an overlay ----

	[Fact]
	public void BookOpensPausedAndClosesResumed()
	{
		InLevel();
		Game.Do("press Book Button");
		Assert.Contains("Book Panel Manager=Book", Game.Screen());
		Assert.True(GameManager.gamePaused);
		Assert.Equal(0f, Time.timeScale);
		Assert.Null(GameObject.Find("LeftTouchPad"));	// the joysticks are off while paused
		Game.Do("press Close Book");
		Assert.DoesNotContain("Book Panel Manager=Book", Game.Screen());
		Assert.True(Playing());
		Assert.NotNull(GameObject.Find("LeftTouchPad"));
	}
}
