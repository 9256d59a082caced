// Jobs 12-16: the first level's story (scene 3) and the story dialogs of the world levels.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StoryTests
{
	// A new game on normal, up to the intro's first panel.
	static string NewGame(SystemLanguage language = SystemLanguage.English)
	{
		Game.Begin(null, false, language);
		UnityEngine.Random.seed = 7;	// the rolls for ancient power and divine strength
		return Game.Do("wait 0.5", "press New Game", "wait 1", "press Normal", "press Start Game", "wait 2");
	}

	// A new game, past the intro and its door hint.
	static void Play() { NewGame(); Game.Do("wait 34", "press Close Help", "wait 1"); }

	// The world's first level (4), through the first level's portal.
	static void World() { Play(); Game.Do("goto Portal Next Level", "wait 4"); }

	static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	static object Private(object o, string field) { return o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }
	static bool PlayerOn { get { return GameManager.playerTransform.GetComponent<PlayerMain>().enabled; } }
	static string Cameras { get { return Game.Screen().Split('\n').First(l => l.StartsWith("cameras:")); } }
	static string Gps { get { Transform t = Find<GPSMinimap>("GPS Arrow").target; return t != null ? t.name : null; } }
	static int Count(string s, string part) { return s.Split('\n').Count(l => l.Trim() == part); }

	// ---------------------------------------------------------------- intro

	[Theory]
	[InlineData(SystemLanguage.English, "The kingdom was at peace", "Then the mines")]
	[InlineData(SystemLanguage.Spanish, "El reino vivió en paz", "Entonces las minas")]
	public void IntroShowsItsPanelsInTheLanguageThenStartsPlay(SystemLanguage language, string first, string second)
	{
		NewGame(language);
		Assert.Contains("panels: Intro Panel Manager=Panel Intro", Game.Screen());
		Assert.Contains(first, Game.Screen());
		Assert.False(PlayerOn);
		Assert.DoesNotContain("Main Camera", Cameras);
		Game.Do("wait 8");
		Assert.Contains(second, Game.Screen());
		Game.Do("wait 26");
		Assert.DoesNotContain("Intro Panel", Game.Screen());
		Assert.True(PlayerOn);
		Assert.Contains("Main Camera", Cameras);
	}

	// The first touch only counts; the second advances, and the new panel gets the full delay.
	[Fact]
	public void SecondTouchAdvancesAPanelAndRestartsItsDelay()
	{
		NewGame();
		Game.Do("wait 1", "press Intro Touch");
		Assert.Contains("The kingdom was at peace", Game.Screen());
		Game.Do("press Intro Touch");
		Assert.Contains("Then the mines", Game.Screen());
		Game.Do("wait 7.9");
		Assert.Contains("Then the mines", Game.Screen());
		Game.Do("wait 0.2");
		Assert.Contains("You are the last apprentice", Game.Screen());
	}

	// A continued game past a checkpoint skips the intro; one at the level's start plays it again.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ContinuedGameSkipsTheIntroOnlyPastACheckpoint(bool pastCheckpoint)
	{
		Play();
		if (pastCheckpoint) Game.Do("goto Checkpoint 1", "wait 0.5");
		Game.Do("key Escape", "press Quit Game", "wait 3", "press Continue", "wait 3");
		Assert.StartsWith("=== scene 3", Game.Screen());
		Assert.Equal(!pastCheckpoint, Game.Screen().Contains("Intro Panel Manager=Panel Intro"));
		Assert.Equal(pastCheckpoint, PlayerOn);
	}

	// ---------------------------------------------------------------- door

	[Fact]
	public void DoorHintAfterTheIntroAndTheStaffBreaksTheDoor()
	{
		NewGame();
		Game.Do("wait 34");
		Assert.Contains("This door is broken. Hit it with your staff", Game.Screen());
		Game.Do("press Close Help", "wait 1", "goto Checkpoint 1", "wait 0.5", "stick left 0 1 3", "wait 0.5");
		string swings = "";
		for (int i = 0; i < 15 && GameObject.Find("Broken Door Planks") != null; i++) swings += Game.Do("press Attack Button", "wait 1");
		Assert.Equal(2, Count(swings, "SOUND: door hit"));	// the third hit breaks it
		Assert.Equal(1, Count(swings, "SOUND: door break"));
		Assert.Null(GameObject.Find("Broken Door Planks"));
	}

	// ---------------------------------------------------------------- wizard's quest

	// The quest's dialog, characters 1-3 with the talking camera, then the fight starts.
	static void StartTraining()
	{
		Play();
		Game.Do("goto Wizard Quest Button", "press Wizard Quest Button", "wait 0.5");
		Assert.Contains("Wizard Dialog Manager=Character 1", Game.Screen());
		Assert.Contains("Wizard Talking Camera", Cameras);
		Assert.False(PlayerOn);
		Game.Do("press Wizard Next 1", "wait 0.5");
		Assert.Contains("Character 2", Game.Screen());
		Game.Do("press Hero Next", "wait 0.5");
		Assert.Contains("Character 3", Game.Screen());
		Game.Do("press Wizard Next 2", "wait 0.5");
		Assert.True(PlayerOn);
		Assert.Contains("Main Camera", Cameras);
	}

	// Casts at the wizard: each hit teleports him behind the player, who turns round.
	static string Cast(int times)
	{
		string s = "";
		for (int i = 0; i < times; i++) s += Game.Do("press Cast Button", "wait 2.5", "stick left 1 0 1.8");
		return s;
	}

	// The sixth spell hit ends the training, not the fifth.
	[Fact]
	public void WizardsQuestRunsToEndBattleWithTheDoorOpen()
	{
		StartTraining();
		Assert.Equal(5, Count(Cast(5), "SOUND: teleport"));
		Game.Do("wait 1");
		Assert.DoesNotContain("End battle", Game.Screen());
		Assert.NotNull(GameObject.Find("Training Door"));
		Game.Do("press Cast Button", "wait 2.5");
		Assert.Contains("Wizard Dialog Manager=End battle", Game.Screen());
		Assert.Null(GameObject.Find("Training Door"));
		Game.Do("press End Battle Next", "wait 0.5");
		Assert.DoesNotContain("End battle", Game.Screen());
		Assert.True(PlayerOn);
		Assert.Equal("Blacksmith", Gps);
	}

	// Blocked staff strikes (one a swing): the 21st ends the training, not the 20th.
	[Fact]
	public void TrainingEndsOnThe21stBlockedStrike()
	{
		StartTraining();
		phase1Wizard wizard = Find<phase1Wizard>("Wizard");
		Game.Do("wait 2");	// he comes to the player
		for (int strikes = 20; strikes <= 21; strikes++)
		{
			for (int i = 0; i < 80 && (int)Private(wizard, "staffHits") < strikes; i++) Game.Do("press Attack Button", "wait 0.5");
			Assert.Equal(strikes, (int)Private(wizard, "staffHits"));
			Game.Do("wait 0.5");
			Assert.Equal(strikes == 21, Game.Screen().Contains("End battle"));
			Assert.Equal(strikes == 21, GameObject.Find("Training Door") == null);
		}
	}

	// ---------------------------------------------------------------- wood quest

	static void AcceptWoodQuest()
	{
		Play();
		Game.Do("goto Wood Quest Button", "press Wood Quest Button", "wait 0.5");
		Assert.Contains("Quest Panel Manager=Quest Panel", Game.Screen());
		Assert.Contains("Wood for the blacksmith", Game.Screen());
		Game.Do("press Accept Quest", "wait 0.5");
	}

	[Fact]
	public void WoodQuestCountsFivePickupsThenPointsAtTheWizard()
	{
		Play();
		Game.Do("goto Wood Quest Button", "press Wood Quest Button", "wait 0.5", "press Cancel Quest", "wait 0.5");
		Assert.DoesNotContain("Quest Panel", Game.Screen());
		Game.Do("press Wood Quest Button", "wait 0.5", "press Accept Quest", "wait 0.5");
		Assert.Null(GameObject.Find("Wood Quest Button"));
		Assert.Equal("Wood 1", Gps);
		Game.Do("press Quest Book Button", "wait 0.5");
		Assert.Contains("Quest Book", Game.Screen());
		Assert.Contains("[Quest List Item 0 \"Wood for the blacksmith\"]", Game.Screen());
		Game.Do("press Close Quest Book", "press Wood 1", "wait 0.5");
		Assert.Contains("  1 / 5", Game.Screen());
		Assert.Contains("Wood", Gps);
		Game.Do("press Wood 2", "press Wood 3", "press Wood 4");
		Assert.Contains("  4 / 5", Game.Screen());
		Assert.Equal("Wood 5", Gps);
		Assert.Contains("SOUND: quest completed", Game.Do("press Wood 5", "wait 1"));
		Assert.Contains("  5 / 5", Game.Screen());
		Assert.Equal("Wizard", Gps);
	}

	// After a pickup the GPS points at the pending wood closest to the player, not the next in line:
	// from Wood 1 (20, 60), Wood 3 (25, 85) is closer than Wood 2 (-10, 60).
	[Fact]
	public void PickupRetargetsTheClosestPendingWood()
	{
		AcceptWoodQuest();
		Game.Do("goto Wood 1", "press Wood 1", "wait 0.1");
		Assert.Equal("Wood 3", Gps);
	}

	// ---------------------------------------------------------------- dialogs

	[Fact]
	public void VillagersLineClosesOnTheSecondTouch()
	{
		Play();
		Game.Do("press Villager", "wait 1.1");
		Assert.Contains("Talking Panel Manager=Panel Talking", Game.Screen());
		Assert.Contains("The wizard has been waiting for you", Game.Screen());
		Assert.False(Find<GUITexture>("LeftTouchPad").enabled);
		Game.Do("press Close Talking", "wait 0.5");
		Assert.Contains("Panel Talking", Game.Screen());
		Game.Do("press Close Talking", "wait 0.6");
		Assert.DoesNotContain("Panel Talking", Game.Screen());
		Assert.True(Find<GUITexture>("LeftTouchPad").enabled);
		Assert.DoesNotContain("Overlay Camera", Cameras);
	}

	[Fact]
	public void DarkMageDialogTypesTapsThroughAndStartsHisBattle()
	{
		World();
		Game.Do("goto Dark Mage Trigger", "wait 0.2");	// walking up to him: the fade, then his dialog
		Assert.Contains("Fade Camera Panel Manager=Panel Fade", Game.Screen());
		Assert.DoesNotContain("Story Dialog Manager", Game.Screen());
		Game.Do("wait 0.8");
		Assert.Contains("Story Dialog Manager=Panel Text Dialog", Game.Screen());
		Assert.Contains("Camera dialog", Cameras);
		Assert.False(PlayerOn);
		Assert.DoesNotContain("So the order sends a child. How sad.", Game.Screen());
		Game.Do("touch 100 100");	// completes the line
		Assert.Contains("Dark mage: So the order sends a child. How sad.", Game.Screen());
		Game.Do("touch 100 100", "wait 4");	// the second tap advances
		Assert.Contains("Hero: Where are the people of the mines?", Game.Screen());
		Game.Do("touch 100 100");
		Assert.Contains("Hero: Where", Game.Screen());	// typing done: one tap is not enough
		Game.Do("touch 100 100", "wait 1", "touch 100 100", "touch 100 100", "wait 0.5");
		Assert.DoesNotContain("Panel Text Dialog", Game.Screen());
		Assert.True(PlayerOn);
		Assert.Contains("Main Camera", Cameras);
		Assert.True(Find<EnemyAI>("Dark Mage").enabled);
	}

	// Two more taps within the half-second fade to the last line end the dialog: the hero's
	// portrait, the line before, goes off all the same.
	[Fact]
	public void TapsDuringTheLastFadeEndTheDialogWithItsSpeakerOff()
	{
		World();
		Game.Do("goto Dark Mage Trigger", "wait 1", "touch 100 100", "touch 100 100", "wait 4");
		Assert.NotNull(GameObject.Find("Hero Portrait"));
		Game.Do("touch 100 100", "touch 100 100", "touch 100 100", "touch 100 100", "wait 0.5");
		Assert.DoesNotContain("Panel Text Dialog", Game.Screen());
		Assert.Null(GameObject.Find("Hero Portrait"));
	}

	// Each line times out (20 s in the scene) into the next; the end starts the dark knight.
	[Fact]
	public void DarkKnightCutSceneTimesOutLineByLineThenStartsHisBattle()
	{
		World();
		Assert.False(Find<DarkKnightAI>("Dark Knight").enabled);
		Assert.Contains("SOUND: boss music", Game.Do("goto Dark Knight Trigger", "wait 19"));	// the cutscene starts 0.5 s after
		Assert.Contains("Dark knight: Nobody passes through my hall, wizard.", Game.Screen());
		Game.Do("wait 3");
		Assert.Contains("Hero: Then", Game.Screen());
		Game.Do("wait 18");
		Assert.Contains("Hero: Then I will break it down, stone by stone.", Game.Screen());
		Game.Do("wait 3");
		Assert.Contains("Dark knight: Br", Game.Screen());
		Game.Do("wait 19");
		Assert.DoesNotContain("Panel Text Dialog", Game.Screen());
		Assert.True(PlayerOn);
		Assert.True(Find<DarkKnightAI>("Dark Knight").enabled);
		Assert.Null(GameObject.Find("Dark Knight Trigger"));
	}

	// The typing's pauses as DialogManager's comment gives them: after '.' 1 s unless another '.'
	// follows or it ends the text; after ',' and '!' 0.5 s; after '?' 0.5 s unless '!' follows or
	// it ends the text. The expected pause after each character, in half seconds.
	[Theory]
	[InlineData("Who?! Me, now... go. Ok? Yes.", "00001000100000020002000100000")]
	[InlineData("Why?", "0000")]
	public void TypingPausesAfterPunctuation(string line, string halfSeconds)
	{
		World();
		DialogManager dialog = Find<DialogManager>("Dark Mage Dialog");
		dialog.dialogTextEng = new[] { line, line, line };
		SpriteText text = dialog.dialogSpriteText;
		Game.Do("goto Dark Mage Trigger", "wait 1");
		// When each character appears, and when typing ends (after the last one's pause)
		var shown = new List<float>();
		for (int frame = 0; frame < 1000 && ((bool)Private(dialog, "isTyping") || shown.Count == 0); frame++)
		{
			while (shown.Count < text.Text.Length) shown.Add(Time.time);
			Game.Do("wait 0.02");
		}
		shown.Add(Time.time);
		Assert.Equal(line, text.Text);
		string pauses = string.Concat(Enumerable.Range(0, line.Length)
			.Select(i => (int)Math.Round((shown[i + 1] - shown[i] - dialog.typingSpeed) / 0.5f)));
		Assert.Equal(halfSeconds, pauses);
	}
}
