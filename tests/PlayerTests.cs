// Jobs 17-22: the player (PlayerMain, MyHealth, SpellManager, Joystick, cameras) and the enemies'
// experience (EnemyAI), played in level 4 of the example host.
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	/// <summary>
	/// Both properties look up GameManager.playerTransform on every read, so they follow the player
	/// object created by each scene load.
	/// </summary>
	static PlayerMain player { get { return GameManager.playerTransform.GetComponent<PlayerMain>(); } }
	static Vector3 pos { get { return GameManager.playerTransform.position; } }

	// A new game on normal, through the first level's portal to level 4 ("GothicCastle").
	static PlayerMain Level4(System.Action beforeStart = null)
	{
		Game.Begin();
		if (beforeStart != null) beforeStart();
		Game.Do("wait 0.5", "press New Game", "wait 1", "press Normal", "press Start Game", "wait 34",
			"press Close Help", "wait 1", "goto Portal Next Level", "wait 5");
		Assert.Contains("=== scene 4 GothicCastle", Game.Screen());
		// -1 switches the rolls off: Range(1, 300) and Range(0, 200) never return -1 or less, and
		// neither does Range(0, 100).
		GameManager.playerDexterity = -1;	// no crit or divine strength unless a test asks for it
		GameManager.playerFaith = -1;		// no ancient power unless a test asks for it
		// A fixed seed keeps any other random choices the same on every run.
		Random.seed = 7;
		return player;
	}

	// The sleeping ghoul, 2.4 units in front of the player (walked back from its place), in staff reach.
	static void FaceGhoul() { Game.Do("goto Ghoul", "stick left 0 -1 0.6"); }

	// ------------------------------------------------------------------ the player

	[Fact]
	public void LeftStickRunsWalksBackAndTurns_RightStickLooksThroughTheHead()
	{
		Level4();
		Game.Do("stick left 0 1 0.5");
		// Half a second forward at speed 10 covers about 5 units.
		Assert.InRange(pos.z, 4.5f, 5.5f);				// speed 10
		Game.Do("stick left 0 -1 1");
		// One second back at walkingBackSpeed 4 goes from about 5 to about 1.
		Assert.InRange(pos.z, 0.5f, 1.5f);				// walkingBackSpeed 4
		float heading = GameManager.playerTransform.eulerAngles.y;
		Game.Do("stick left 1 0 0.5");
		// Half a second of turning at rotateSpeed 100 is about 50 degrees, and the position does
		// not change while turning.
		Assert.InRange(Mathf.DeltaAngle(heading, GameManager.playerTransform.eulerAngles.y), 40f, 60f);	// rotateSpeed 100
		Assert.InRange(pos.z, 0.5f, 1.5f);
		Game.Do("stick right 0.5 0 1");
		// The right stick switches to the head camera, and moving with the left stick returns to
		// the main camera.
		Assert.Contains("cameras: Head Camera,", Game.Screen());
		Game.Do("stick left 0 1 0.2");
		Assert.Contains("cameras: Main Camera,", Game.Screen());
	}

	[Fact]
	public void AttacksCycleAndHitTheEnemy_BlockPlaysStaffBlock_CounterResets()
	{
		Level4();
		FaceGhoul();
		for (int n = 1; n <= 3; n++)
		{
			string o = Game.Do("press Attack Button");
			Assert.Contains("SOUND: staff swing", o);
			Assert.Contains("SOUND: attack voice", o);
			// Successive presses play attack1, attack2 and attack3 in turn, each with the weapon
			// trail emitting.
			Assert.True(player.animation.IsPlaying("attack" + n));
			Assert.True(player.weaponTrail.Emit);
			Game.Do("wait 0.6");
			if (n == 1) Assert.Contains("  1 hit", Game.Screen());
		}
		// The regex accepts 2 or 3 hits.
		Assert.Matches("  [23] hits", Game.Screen());	// the third with the heavy collider (a ghoul's hit may cut the second)
		Assert.Contains("SOUND: staff block", Game.Do("wait 1", "press Block Button"));
		Assert.True(player.imBlocking());
		Game.Do("wait 3.5");
		// After 3.5 s without a hit the hit-counter panel is gone.
		Assert.DoesNotContain("Hit points=Panel Hit Points", Game.Screen());

		Game.Do("hold left 0 1", "wait 0.5", "press Attack Button");
		// An attack pressed while running plays runAttack1 instead of the standing clips.
		Assert.True(player.animation.IsPlaying("runAttack1"));
		Game.Do("release left");
	}

	[Fact]
	public void CastSpendsManaAndSpawnsTheSpell()
	{
		Level4();
		Assert.Contains("SOUND: ritual", Game.Do("press Cast Button"));
		Assert.True(player.animation.IsPlaying("spellCast1"));
		Assert.Contains("SOUND: spell shot", Game.Do("wait 1.7"));
		// The fireball costs 6 mana, taking it from 100 to 94.
		Assert.Contains("mana 94/100", Game.Screen());
		Assert.Contains(EngineHost.SceneObjects(), g => g.activeInHierarchy && g.name.StartsWith("Fireball 0"));
	}

	[Fact]
	public void SlotTapSelectsItAndShowsItsMarker_BookShowsUnlockedSpellsAndDescriptions()
	{
		// The callback runs before New Game, so piromancy level 1 is in place when the book is
		// filled and Magma takes slot 6.
		Level4(() => GameManager.piromancyLevel = 1);
		Game.Do("press Slot 3");	// Teleport: a target spell
		string s = Game.Screen();
		// Only the selected slot is listed without "(dimmed)". CRs are removed so the newline
		// match works on any line ending.
		Assert.Contains("  [Slot 3]\n", s.Replace("\r", ""));
		Assert.Contains("[Slot 1] (dimmed)", s);
		Assert.Contains("target marker shown", s);
		Game.Do("press Slot 4");	// Heal
		Assert.DoesNotContain("target marker shown", Game.Screen());
		Assert.Equal(SpellManager.Spells.Heal, GameManager.spellManagerTransform.GetComponent<SpellManager>().getCurrentSpell());

		Game.Do("press Book Button", "wait 1");
		s = Game.Screen();
		Assert.Contains("[Spell slot 6]", s);		// Magma, piromancy level 1
		Assert.DoesNotContain("[Spell slot 7]", s);
		Game.Do("press Spell slot 6", "wait 1");
		Assert.Contains("Raises magma under the target.", Game.Screen());

		// Dragged onto a quick slot, Magma is cast from it; dropped elsewhere, it can't be
		Assert.Contains("SOUND: cannot drop", Game.Do("drop Spell slot 6 onto Close Book"));
		// A spell dropped onto a quick slot is accepted; dropped onto anything else it plays the
		// refusal sound.
		Assert.Contains("SOUND: spell dropped", Game.Do("drop Spell slot 6 onto Slot 1"));
		Game.Do("press Close Book", "wait 0.5", "press Slot 1", "press Cast Button", "wait 1.7");
		// Magma costs 5 mana, leaving 95.
		Assert.Contains("mana 95/100", Game.Screen());
		Assert.Contains(EngineHost.SceneObjects(), g => g.activeInHierarchy && g.name.StartsWith("Magma Strike"));
	}

	[Fact]
	public void EnemyHitsHurt_DeathPanel_ContinueAtCheckpoint_ExitToMenu()
	{
		Level4();
		Game.Do("goto Checkpoint 1", "wait 0.5");
		FaceGhoul();
		// The attack wakes the ghoul, and within three seconds its hits have lowered the player's
		// health.
		Game.Do("press Attack Button", "wait 3");	// wakes it
		Assert.True(GameManager.health < 100);
		Assert.Contains("SOUND: player die", Game.Do("goto Spear Trap", "wait 3"));
		string s = Game.Screen();
		Assert.Contains("Fade Camera Panel Manager=Panel Death", s);
		// The Continue button's label shows how many continues remain.
		Assert.Contains("[Continue Button \"Continue  (4 remaining)\"]", s);
		Assert.True(player.imDead);
		Game.Do("press Continue Button", "wait 2");
		Assert.Contains("health 100/100", Game.Screen());
		// Continue brings the player back at Checkpoint 1, at (0, 0, 30), with full health.
		Assert.True(Vector3.Distance(new Vector3(0, 0, 30), pos) < 0.1f);	// Checkpoint 1
		Assert.False(player.imDead);
		Game.Do("goto Spear Trap", "wait 3", "press Exit Button", "wait 4");
		Assert.Contains("=== scene 1 mainmenu", Game.Screen());
	}

	[Fact]
	public void KillingAnEnemyGivesExperience_LevelUpPanelHealthManaAndHint()
	{
		Level4();
		GameManager.experience = 90;
		FaceGhoul();
		// Two fireballs of 50 kill the ghoul's 60 life. The kill's 20 experience takes 90 to 110,
		// past the 100 needed for level 2.
		Game.Do("press Cast Button", "wait 1.7", "press Cast Button", "wait 1.7");	// 60 life, 50 a fireball
		string s = Game.Screen();
		Assert.Equal(2, GameManager.playerLevel);
		Assert.Equal(110, GameManager.experience);
		Assert.Contains("Level up!", s);
		Assert.Contains("-2-", s);
		Assert.Contains("+20", s);				// the Score over the enemy
		// The level-up gain is the new level times 10, divided by 5 for health and by 4 for mana:
		// 20 / 5 = 4 and 20 / 4 = 5.
		Assert.Equal(104f, GameManager.maxHealth);	// 20 / 5
		Assert.Equal(105f, GameManager.maxMana);	// 20 / 4
		Assert.Equal(2, GameManager.physicPoints);
		Assert.Equal(1, GameManager.magicPoints);
		Assert.Equal("2", GameObject.Find("Player Level HUD").GetComponent<SpriteText>().Text);
		Game.Do("wait 2");
		Assert.Contains("Touch this icon to manage your skill points", Game.Screen());
	}

	// ------------------------------------------------------------------ the rules

	[Fact]
	public void LeftStickDeadZoneIsHalf_PastItSpeedFollowsTheStick()
	{
		Level4();
		// Each pair is a stick y and the distance expected in 0.5 s. Values up to 0.5 either way
		// give no movement. Past that, 0.6 × 10 × 0.5 = 3 units forward and 0.6 × 4 × 0.5 = 1.2
		// units back.
		float[][] cases = { new[] { 0.3f, 0f }, new[] { -0.45f, 0f }, new[] { 0.6f, 3f }, new[] { -0.6f, -1.2f } };	// y, metres in 0.5 s
		foreach (float[] c in cases)
		{
			float z = pos.z;
			// InvariantCulture keeps '.' as the decimal separator in the command whatever the
			// machine's locale.
			Game.Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "stick left 0 {0} 0.5", c[0]), "wait 0.5");
			Assert.InRange(pos.z - z, c[1] - 0.25f, c[1] + 0.25f);
		}
	}

	[Fact]
	public void RunAttacksKeepRunning_BlockStopsTheRun()
	{
		Level4();
		Game.Do("hold left 0 1", "wait 0.5");
		float z = pos.z;
		Game.Do("press Attack Button", "wait 0.5");
		// The run attack keeps the run's speed of 10, covering about 5 units in half a second.
		Assert.InRange(pos.z - z, 4f, 6f);
		Game.Do("wait 0.6", "press Block Button");
		z = pos.z;
		Game.Do("wait 0.5");
		Assert.True(player.imBlocking());
		// While blocking the player stays in place even with the stick still held forward.
		Assert.Equal(z, pos.z, 2);
		Game.Do("release left");
	}

	[Fact]
	public void AttackPressDuringTheHalfSecondCooldownIsDropped_ClipsCycleOneTwoThree()
	{
		Level4();
		Game.Do("press Attack Button", "wait 0.2");
		// A second press 0.2 s after the first falls inside the 0.5 s cooldown: no swing sound,
		// and attack1 keeps playing.
		Assert.DoesNotContain("staff swing", Game.Do("press Attack Button"));
		Assert.True(player.animation.IsPlaying("attack1"));
		// With 0.6 s between presses the clips go to 2 and 3 and then wrap back to 1.
		foreach (int n in new[] { 2, 3, 1 })
		{
			Assert.Contains("staff swing", Game.Do("wait 0.4", "press Attack Button"));
			Assert.True(player.animation.IsPlaying("attack" + n));
			Game.Do("wait 0.2");
		}
	}

	[Theory]
	[InlineData(-1, 10f, false)]		// Range(1, 300) never <= -1: strength only; Range(0, 200) never <= -1
	[InlineData(299, 164f, true)]		// 1..299 always <= 299: 10 + 299/2 + 5; 0..199 always
	public void CritAndDivineStrengthRollByDexterity(int dexterity, float damage, bool divine)
	{
		Level4();
		GameManager.playerDexterity = dexterity;
		for (int i = 0; i < 300; i++) Assert.Equal(damage, player.getWeaponDamage());
		Game.Do("press Attack Button", "wait 0.1");
		// imAttacking hands back the value passed to it here, 21.
		Assert.Equal(21, player.imAttacking(21));
		Assert.Equal(divine, player.iveDivineStrength());
		Game.Do("wait 2");
		Assert.Equal(divine, Game.Screen().Contains("Divine strength"));
	}

	[Theory]
	[InlineData(99, true)]		// Range(0, 100) is 0..99: always
	[InlineData(-1, false)]
	public void AncientPowerRollsByFaith(int faith, bool ancient)
	{
		Level4();
		GameManager.playerFaith = faith;
		Game.Do("press Cast Button");
		Assert.Equal(ancient, player.iveAncientPower());
		Assert.Equal(ancient, player.animation.IsPlaying("spellCast2") || player.animation.IsPlaying("spellCast3"));
		// With ancient power the ancient power camera is active 0.1 s into the cast.
		Assert.Equal(ancient, Game.Do("wait 0.1", "print").Contains("cameras: Ancient Power Camera"));
		Game.Do("wait 2");
		Assert.Equal(ancient, Game.Screen().Contains("Ancient power"));
		// The cost is 6 mana with or without ancient power.
		Assert.Contains("mana 94/100", Game.Screen());
	}

	[Fact]
	public void EachOfTheSixteenSpellsCostsItsManaAndSpawnsItsEffect()
	{
		// Every school at level 5: the book holds the five first spells, then each school's in unlock order
		Level4(() => GameManager.piromancyLevel = GameManager.necromancyLevel = GameManager.holyLevel = GameManager.lightningLevel = 5);
		var cases = new (int, int, string)[] {
			(1, 6, "Fireball 0"), (2, 3, "Holy Strike(Clone)"), (3, 5, "Teleport Effect 0"), (4, 8, "Heal 1 0"),
			(5, 6, "Shield Ball(Clone)"), (6, 5, "Magma Strike(Clone)"), (7, 15, "Fire Storm 0"), (8, 6, "Arcane Missile 0"),
			(9, 7, "Zombie Arms 0"), (10, 9, "Rotating Axes 0"), (11, 13, "Tornado 0"), (12, 8, "Ice Storm 0"),
			(13, 8, "Green Shield(Clone)"), (14, 12, "Heal 1 0"), (15, 6, "Lightning Ball 0"), (16, 12, "Lightning Strike(Clone)") };
		foreach (var c in cases)
		{
			Game.Do("press Book Button", "wait 0.5", "drop Spell slot " + c.Item1 + " onto Slot 1", "press Close Book", "wait 0.5");
			// Removing any shield and dropping health to 50 keeps the heal and shield spells from
			// being refused.
			player.destroyShieldBall();
			player.setHealthValue(GameManager.health = 50);
			GameManager.mana = 100;
			Game.Do("press Cast Button", "wait 1.7");
			// Each spell costs its listed mana from a full 100; Fire Storm, for example, leaves
			// 85.
			Assert.True(100 - c.Item2 == GameManager.mana, c.Item1 + " mana " + GameManager.mana);
			Assert.True(EngineHost.SceneObjects().Any(g => g.activeInHierarchy && g.name.StartsWith(c.Item3)), c.Item1 + " effect");
			Game.Do("wait 0.5");
		}
	}

	[Fact]
	public void HealAtFullHealth_SecondShield_AndTooLittleManaAreRefusedWithTheFailSound()
	{
		Level4();
		Assert.Contains("SOUND: spell fail", Game.Do("press Slot 4", "press Cast Button"));	// Heal
		// The failed heal leaves mana at 100.
		Assert.Equal(100f, GameManager.mana);
		Game.Do("press Slot 5", "press Cast Button", "wait 1.5");	// Shield
		Assert.Contains("SOUND: spell fail", Game.Do("press Cast Button"));
		// The first shield costs 6 and the second is refused, so mana stays at 94.
		Assert.Equal(94f, GameManager.mana);
		Game.Do("press Slot 1");	// Fireball
		GameManager.mana = 5;
		Assert.Contains("SOUND: spell fail", Game.Do("press Cast Button"));
		// 5 mana is below the fireball's 6, so the cast is refused and nothing is spent.
		Assert.Equal(5f, GameManager.mana);
		Assert.False(player.imCastingSpell());
	}

	[Fact]
	public void EnemyHitLessDefense_BlockLessIntegerDefenseShare_ShieldLess_OncePerDamageWindow()
	{
		Level4();
		player.getEnemyHit(10, pos, Quaternion.identity);
		// The hit of 10 loses 5 × 0.65 / 6 ≈ 0.54 to defense, leaving health at about 90.54.
		Assert.Equal(100 - (10 - 5 * 0.65f / 6), GameManager.health, 3);
		float h = GameManager.health;
		Game.Do("wait 0.4");
		player.getEnemyHit(10, pos, Quaternion.identity);			// inside canReceiveDamageAfter
		// A second hit 0.4 s later falls inside canReceiveDamageAfter and is ignored.
		Assert.Equal(h, GameManager.health);
		Game.Do("wait 0.2", "press Block Button");
		player.getEnemyHit(10, pos, Quaternion.identity);
		// Blocking takes off 5 × 4 / 6 computed in integers, which is 3, so health falls by
		// exactly 7.
		Assert.Equal(h - 7, GameManager.health, 3);					// 5 * 4 / 6 = 3, not 3.33
		Game.Do("wait 1", "press Slot 5", "press Cast Button", "wait 1.5");	// Shield
		h = GameManager.health;
		player.getEnemyHit(10, pos, Quaternion.identity);
		// The shield removes a further 2 on top of the defense share.
		Assert.Equal(h - (10 - 5 * 0.65f / 6 - 2), GameManager.health, 3);	// shield: 2 + holy protection
	}

	[Theory]
	[InlineData(GameManager.gameDifficulty.normal, 88f)]
	[InlineData(GameManager.gameDifficulty.hard, 76f)]
	[InlineData(GameManager.gameDifficulty.hardcore, 0f)]
	public void FallOfTwelveHurtsByDifficulty(GameManager.gameDifficulty difficulty, float health)
	{
		Level4();
		// The difficulty is changed after the level loads. The same fall costs 12 health on
		// normal, 24 on hard, and kills on hardcore.
		GameManager.difficulty = difficulty;
		Game.Do("goto Ledge", "wait 3");
		Assert.InRange(GameManager.health, health - 0.3f, health + 0.3f);
		Assert.Equal(health == 0, Game.Screen().Contains("Panel Death"));
	}

	[Fact]
	public void HitCounterWords_KillWord_AndResets()
	{
		Level4();
		SpriteText text = player.spriteHitPoints;
		var words = new System.Collections.Generic.Dictionary<int, string> {
			{ 1, "1 hit" }, { 2, "2 hits" }, { 5, "Combo!" }, { 10, "Master!" }, { 15, "Perfect!" }, { 19, "19 hits" }, { 20, "Awesome!" } };
		for (int n = 1; n <= 20; n++)
		{
			player.showHitPoints(false);
			if (words.ContainsKey(n)) Assert.Equal(words[n], text.Text);
			Game.Do("wait 0.1");
		}
		player.showHitPoints(true);
		// The kill word is drawn from a fixed set.
		Assert.Contains(text.Text, new[] { "Nice!", "Good!", "Yes!", "Killer!", "Yeah!", "Fuck yeah!", "Superb!" });
		Game.Do("wait 2");
		// More than 1.5 s after the last hit the count starts again at 1.
		player.showHitPoints(false);		// more than 1.5 s after the last: a new count
		Assert.Equal("1 hit", text.Text);
		player.showHitPoints(false);
		Game.Do("wait 3.1");
		// 3.1 s without a hit hides the panel, and the next hit starts at 1 again.
		Assert.DoesNotContain("Hit points=Panel Hit Points", Game.Screen());
		player.showHitPoints(false);
		Assert.Equal("1 hit", text.Text);
	}

	[Fact]
	public void OneLevelPerExperienceAward_HealthAndManaGainsTruncate()
	{
		Level4();
		// 500 experience passes both 100 and 250, but one award raises the level only once.
		player.addExperience(500);					// past 100 and 250: one level
		Assert.Equal(2, GameManager.playerLevel);
		Assert.Equal(500, GameManager.experience);
		player.addExperience(1);
		Assert.Equal(3, GameManager.playerLevel);
		// Level 2 added 20 / 5 = 4 health and 20 / 4 = 5 mana; level 3 adds 30 / 5 = 6 and 30 / 4
		// = 7.5 truncated to 7.
		Assert.Equal(100f + 4 + 6, GameManager.maxHealth);		// 20/5, 30/5
		Assert.Equal(100f + 5 + 7, GameManager.maxMana);		// 20/4, 30/4 = 7
		GameManager.playerLevel = 6;
		float maxHealth = GameManager.maxHealth, maxMana = GameManager.maxMana;
		player.addExperience(1000);
		Assert.Equal(7, GameManager.playerLevel);
		// With the level forced to 6, the award reaches 7 and adds 70 / 5 = 14 health and 70 / 4
		// truncated to 17 mana.
		Assert.Equal(maxHealth + 14, GameManager.maxHealth);
		Assert.Equal(maxMana + 17, GameManager.maxMana);		// 70/4, not 17.5
		Assert.Contains("-7-", Game.Screen());
	}
}
