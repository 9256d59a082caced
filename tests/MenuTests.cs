// Jobs 5-11: the main menu, saves and the loading screen (MainMenu, WhenLevelLoads, dbAccess, loadLevel).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using UnityEngine;
using Xunit;

public class MenuTests
{
	// The game's save file in a data folder: each row's values, or null when the table is missing.
	static List<object[]> Rows(string data, string table)
	{
		// Each helper call opens its own connection to saves.db in the given folder and closes it
		// on leaving, so it reads whatever the game has committed by then.
		using (var c = new SqliteConnection("URI=file:" + Path.Combine(data, "saves.db")))
		{
			c.Open();
			var cmd = c.CreateCommand();
			cmd.CommandText = "SELECT * FROM " + table;
			try
			{
				using (var r = cmd.ExecuteReader())
				{
					var rows = new List<object[]>();
					while (r.Read()) { var v = new object[r.FieldCount]; r.GetValues(v); rows.Add(v); }
					return rows;
				}
			}
			catch (SqliteException) { return null; }
		}
	}

	// One statement on the game's save file, its value bound to @v.
	static void Sql(string data, string sql, object value)
	{
		using (var c = new SqliteConnection("URI=file:" + Path.Combine(data, "saves.db")))
		{
			c.Open();
			var cmd = c.CreateCommand();
			cmd.CommandText = sql;
			// The single value is bound as @v, so callers write their statements with that
			// placeholder.
			cmd.Parameters.Add(new SqliteParameter("@v", value));
			cmd.ExecuteNonQuery();
		}
	}

	// A data folder where the game once ran (its tables made) and these difficulties were completed.
	static string Completed(params int[] difficulties)
	{
		string data = Game.NewData();
		Game.Begin(data);
		// The half-second wait lets the game's first start create its tables before rows are
		// inserted into completedDifficulties.
		Game.Do("wait 0.5");
		foreach (int d in difficulties) Sql(data, "INSERT INTO completedDifficulties VALUES (@v)", d);
		return data;
	}

	// From the main menu: a new game on that difficulty, through the intro of the first level.
	static void NewGameThroughIntro(string difficulty)
	{
		// The long wait covers the first level's intro before Close Help is pressed; the final
		// wait leaves the player in control.
		Game.Do("wait 0.5", "press New Game", "wait 1", "press " + difficulty, "press Start Game", "wait 1.5", "wait 33",
			"press Close Help", "wait 1");
	}

	/// <summary>
	/// GameObject.Find returns null when nothing has that name, so a missing object fails with a
	/// null reference here.
	/// </summary>
	static string Text(string name) { return GameObject.Find(name).GetComponent<SpriteText>().Text; }

	static bool Hidden(string name) { return GameObject.Find(name).GetComponent<UIButton>().IsHidden(); }

	// ---- the menus ----

	[Theory]
	[InlineData(SystemLanguage.English, "New game", "Continue", "Credits\nProgramming")]
	[InlineData(SystemLanguage.Spanish, "Nueva partida", "Continuar", "Créditos\nProgramación")]
	public void MainMenuOpensInTheLanguageAfterAFifthOfASecond(SystemLanguage language, string newGame, string cont, string credits)
	{
		Game.Begin(Game.NewData(), language: language);
		// At 0.1 s no panel is listed yet, and by 0.3 s the main menu panel is up.
		Game.Do("wait 0.1");
		Assert.DoesNotContain("panels:", Game.Screen());
		Game.Do("wait 0.2");
		string screen = Game.Screen();
		Assert.Contains("=== scene 1 mainmenu", screen);
		Assert.Contains("panels: Menu Panels=Main Menu", screen);
		Assert.Contains("[New Game \"" + newGame + "\"]", screen);
		Assert.DoesNotContain("[Continue", screen);			// no save yet
		// The Continue button exists and carries its localized text even while it stays off the
		// screen listing.
		Assert.Equal(cont, GameObject.Find("Continue").GetComponent<UIButton>().Text);
		Assert.StartsWith(credits, Text("Credits Text"));
		Assert.Equal(language == SystemLanguage.Spanish, GameManager.SPANISH);
	}

	[Fact]
	public void ChooseDifficultyTurnsTheCameraAndDescribesEachOne()
	{
		Game.Begin(Game.NewData(), language: SystemLanguage.Spanish);
		Game.Do("wait 0.5", "press New Game", "wait 1");
		Assert.Contains("panels: Menu Panels=Difficulty", Game.Screen());
		// After a second on the difficulty panel the camera's yaw has reached at least 88 degrees.
		Assert.True(GameObject.Find("Main Camera").transform.eulerAngles.y >= 88f);
		Assert.Contains("SOUND: click", Game.Do("press Normal"));
		Assert.StartsWith("Dificultad estándar", Text("Difficulty Description"));
		Assert.Contains("Normal (#E1C846)", Game.Screen());
		// Heroic is locked here. Pressing it plays the error sound, leaves it grey, and keeps
		// Normal's description.
		string locked = Game.Do("press Heroic");
		Assert.Contains("SOUND: error", locked);
		Assert.Contains("Heroico (grey)", Game.Screen());
		Assert.StartsWith("Dificultad estándar", Text("Difficulty Description"));
	}

	[Fact]
	public void CreditsRollAndRewind()
	{
		Game.Begin();
		Game.Do("wait 0.5");
		Transform cam = GameObject.Find("Main Camera").transform;
		Transform roll = GameObject.Find("Credits Text").transform;
		float start = roll.position.y;
		Game.Do("press Credits", "wait 1");
		Assert.InRange(cam.eulerAngles.x, 88f, 92f);
		// The roll has moved up more than 0.5 units after a second. After Back it is at its start
		// to three decimals, and a second later it has not moved again.
		Assert.True(roll.position.y > start + 0.5f);
		Game.Do("press Credits Back", "wait 1");
		Assert.True(cam.eulerAngles.x < 2f || cam.eulerAngles.x > 358f);
		Assert.Equal(start, roll.position.y, 3);
		Game.Do("wait 1");
		Assert.Equal(start, roll.position.y, 3);			// stopped
	}

	[Fact]
	public void NewGameWritesOneRowAndLoadsTheDungeon()
	{
		string data = Completed(1);
		// An older row at scene 6 is inserted first; the new game must replace it, leaving exactly
		// one row.
		Sql(data, "INSERT INTO savedGame (scene) VALUES (@v)", 6);		// an older game, wiped
		Game.Begin(data);
		Game.Do("wait 0.5", "press New Game", "wait 1", "press Hard", "press Start Game", "wait 0.6");
		Assert.Contains("=== scene 2 loading", Game.Screen());
		var rows = Rows(data, "savedGame");
		Assert.Single(rows);
		// Columns 1 to 3 hold 3, 0 and 2: the scene about to load, checkpoint 0, and the value
		// stored for Hard. They are converted because SQLite can return them as Int64.
		Assert.Equal(new object[] { 3, 0, 2 }, rows[0].Skip(1).Take(3).Select(v => (object)System.Convert.ToInt32(v)).ToArray());
		Assert.Equal(27, rows[0].Length);
		Game.Do("wait 1");
		Assert.Contains("=== scene 3 dungeon", Game.Screen());
		Assert.Equal(GameManager.gameDifficulty.hard, GameManager.difficulty);
		Assert.Equal(3, WhenLevelLoads.levelLoaded);
	}

	// Hard, saved through a portal, quit, Continue.
	[Fact]
	public void ContinueComesBackAtTheSavedLevelStatsAndCheckpoint()
	{
		string data = Completed(1);
		Game.Begin(data);
		NewGameThroughIntro("Hard");
		// These values are set before the portal so that the save made on entering scene 4 carries
		// them.
		GameManager.experience = 120;
		GameManager.playerStrength = 14;
		GameManager.holyLevel = 2;
		GameManager.health = 70;
		GameManager.maxMana = 130;
		GameManager.playerLevel = 3;
		Game.Do("goto Portal Next Level", "wait 2");
		Assert.Contains("=== scene 4 GothicCastle", Game.Screen());
		// Column 1 already holds 4 on arrival, so passing the portal saved the game.
		Assert.Equal(4, System.Convert.ToInt32(Rows(data, "savedGame")[0][1]));
		Game.Do("goto Checkpoint 2", "wait 0.5", "key Escape", "press Quit Game", "wait 3");
		Assert.Contains("[Continue]", Game.Screen());
		// Quitting restores the starting statics. The player is tested with ==, because Unity's
		// overloaded == reports a destroyed object as null while Assert.Null would not.
		Assert.Equal(0, GameManager.experience);			// starting values back
		Assert.True(GameManager.playerTransform == null);	// destroyed: equal to null

		string screen = Game.Do("press Continue", "wait 3") + Game.Screen();
		Assert.Contains("=== scene 4 GothicCastle", screen);
		// Health 70, level 3 and experience 120 come back as saved. Mana reads 100/130 because
		// only maxMana was changed, and (0, 0, 60) is where Checkpoint 2 puts the player.
		Assert.Contains("player: health 70/100 mana 100/130 level 3 experience 120 at (0.0, 0.0, 60.0)", screen);
		Assert.Equal(new[] { 14, 2, 2 }, new[] { GameManager.playerStrength, GameManager.holyLevel, GameManager.checkpointToLoad });
		Assert.Equal(GameManager.gameDifficulty.hard, GameManager.difficulty);
		Assert.Equal("Checkpoint 2", GameManager.lastCheckpoint.name);
		Assert.Empty(EngineHost.Errors);
	}

	[Theory]
	[InlineData("press Quit", "QUIT")]
	[InlineData("key Escape", "QUIT")]
	[InlineData("press Help", "OPENURL: http://www.help-site.example/help.php")]
	public void QuitBackKeyAndHelp(string command, string shown)
	{
		Game.Begin();
		Game.Do("wait 0.5");
		string s = Game.Do(command);
		Assert.Contains(shown, s);
		// Only the quit commands produce QUIT; Help opens a URL instead.
		Assert.Equal(shown == "QUIT", s.Contains("QUIT"));
	}

	[Theory]
	[InlineData(SystemLanguage.English, "Loading...", "Tip: ")]
	[InlineData(SystemLanguage.Catalan, "Cargando...", "Consejo: ")]
	public void LoadingScreenShowsATipAndTheBarThenTheLevel(SystemLanguage language, string loading, string tip)
	{
		Game.Begin(Game.NewData(), language: language);
		// The 0.56 s wait stops while the loading scene is shown, before the level replaces it.
		Game.Do("wait 0.5", "press New Game", "wait 1", "press Normal", "press Start Game", "wait 0.56");
		string screen = Game.Screen();
		Assert.Contains("=== scene 2 loading", screen);
		Assert.Contains(loading, screen);
		Assert.StartsWith(tip, Text("Tip"));
		Assert.Contains("Loading Progress: ", screen);
		Game.Do("wait 1");
		Assert.Contains("=== scene 3 dungeon", Game.Screen());
		// The first level's bundle is read from level3.obb, and the shared player bundle is loaded
		// as well.
		Assert.EndsWith("/level3.obb", loadLevel.assetLevel.url);
		Assert.NotNull(WhenLevelLoads.PlayerAsset.assetBundle);
		Assert.NotNull(GameManager.playerTransform);		// the shared bundles were read
	}

	// ---- the rules and error paths under them ----

	// First start: no tables; both made, the completed one read back as Int32 on the next start.
	[Theory]
	[InlineData(new int[0], "Hard (grey)", "Hardcore (grey)", "Heroic (grey)")]
	[InlineData(new[] { 1, 2, 3 }, "Hard", "Hardcore", "Heroic")]
	public void CompletedDifficultiesUnlockTheNextOnes(int[] completed, string hard, string hardcore, string heroic)
	{
		// Even with no difficulties passed, Completed starts the game once, so both tables exist
		// and savedGame is empty.
		string data = Completed(completed);			// the first start made both tables
		Assert.Empty(Rows(data, "savedGame"));
		Game.Begin(data);
		Game.Do("wait 0.5", "press New Game", "wait 1");
		// Lines are trimmed so that whole entries such as "Hard (grey)" can be matched exactly.
		var lines = Game.Screen().Split('\n').Select(l => l.Trim()).ToList();
		Assert.Empty(EngineHost.Errors);
		Assert.Contains(hard, lines);
		Assert.Contains(hardcore, lines);
		Assert.Contains(heroic, lines);
		// Heroic only accepts the press when difficulties 1, 2 and 3 are all completed.
		Assert.Contains(completed.Length == 3 ? "SOUND: click" : "SOUND: error", Game.Do("press Heroic"));
	}

	// Death, then Exit on the death panel: saved with full health and mana while continues are left.
	[Theory]
	[InlineData(5, true)]
	[InlineData(0, false)]
	public void DeadPlayerIsSavedOnlyWithContinuesLeft(int continues, bool saved)
	{
		string data = Game.NewData();
		Game.Begin(data);
		NewGameThroughIntro("Normal");
		Game.Do("goto Checkpoint 1", "wait 0.5");
		// With the player at Checkpoint 1 and mana dropped to 40, the kill tests what the death
		// save stores.
		GameManager.continues = continues;
		GameManager.mana = 40;
		GameManager.playerTransform.GetComponent<MyHealth>().instantKill();
		Game.Do("wait 3", "press Exit Button", "wait 3");
		Assert.Contains("=== scene 1 mainmenu", Game.Screen());
		object[] row = Rows(data, "savedGame").Single();
		if (saved)
		{
			// Columns 1 and 2 hold scene 3 and checkpoint 1. Columns 21 and 22 are 100 rather than
			// the 40 mana at death, and column 26 is one less than the continues set, for example
			// 5 becomes 4.
			Assert.Equal(new object[] { 3L, 1L }, new[] { row[1], row[2] }.Select(v => (object)System.Convert.ToInt64(v)));
			Assert.Equal(new[] { 100.0, 100.0 }, new[] { row[21], row[22] }.Select(System.Convert.ToDouble));
			Assert.Equal(continues - 1, System.Convert.ToInt32(row[26]));
		}
		else
			Assert.Equal(0, System.Convert.ToInt32(row[2]));	// the new game's row, untouched
	}

	// The end of the game: the exit portal (level 9 asked for) leads to the main menu, the
	// difficulty is recorded, the save wiped, the kept objects and the old controller gone.
	[Fact]
	public void FinishingTheGameUnlocksTheNextDifficultyAndWipesTheSave()
	{
		string data = Completed(1);
		Game.Begin(data);
		NewGameThroughIntro("Hard");
		// Five portals take the game from scene 3 through scenes 4 to 8.
		for (int level = 4; level <= 8; level++) Game.Do("goto Portal Next Level", "wait 2");
		Assert.Contains("=== scene 8 MoltenChasm", Game.Screen());
		GameObject controller = GameObject.FindGameObjectWithTag("GameController");
		// The altar is pressed and given ten seconds before the exit portal, which asks for level
		// 9 and leads to the menu.
		Game.Do("press Crystal Altar", "wait 10", "goto Exit Portal", "wait 3");
		Assert.Contains("=== scene 1 mainmenu", Game.Screen());
		Assert.Empty(Rows(data, "savedGame"));
		// Finishing on Hard appends 2 after the 1 already recorded.
		Assert.Equal(new[] { 1, 2 }, Rows(data, "completedDifficulties").Select(r => System.Convert.ToInt32(r[0])));
		// The controller held from before the end compares equal to null, so it was destroyed,
		// while the menu has a controller of its own.
		Assert.True(controller == null);
		Assert.NotNull(GameObject.FindGameObjectWithTag("GameController"));
		Assert.Null(GameObject.Find("Player"));
		Assert.Null(GameObject.Find("UI Camera"));
		Assert.Contains("[New Game", Game.Screen());
		Assert.DoesNotContain("[Continue", Game.Screen());
		// Hardcore now accepts the press because difficulty 2 is recorded.
		Assert.Contains("SOUND: click", Game.Do("press New Game", "wait 1", "press Hardcore"));
		Assert.Empty(EngineHost.Errors);
	}
}
