// Jobs 27-31: pickups, hazards, checkpoints and portals, the field force, enemy triggers and bosses.
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
	// A new game on normal, the intro left to run, then the portal of the first level to level 4.
	static void ToLevel4()
	{
		Game.Begin();
		UnityEngine.Random.seed = 7;	// spawn points, crits and splashes draw from it; the tests hold for other seeds too
		Game.Do("wait 0.5", "press New Game", "wait 1", "press Normal", "press Start Game", "wait 35", "press Close Help", "wait 0.5",
			"goto Portal Next Level", "wait 2");
		Assert.Contains("=== scene 4 GothicCastle", Game.Screen());
	}

	static GameObject Find(string name) { return EngineHost.SceneObjects().First(g => g.name == name); }

	static int Active(string prefix) { return EngineHost.SceneObjects().Count(g => g.activeInHierarchy && g.name.StartsWith(prefix)); }

	static int Count(string text, string line) { return text.Split('\n').Count(l => l.Trim() == line); }

	static bool Awake(string enemy) { return Find(enemy).GetComponent<NavMeshAgent>().enabled; }

	static FieldForce Force() { return Find("Field Force").GetComponent<FieldForce>(); }

	// A strong player (strength raised with skill points): one staff hit breaks the force or an enemy.
	static void StrongPlayer() { GameManager.playerStrength = 500; }

	// One spell cast (the ritual, then the shot): pressed again until its mana is spent.
	static void Cast()
	{
		float mana = GameManager.mana;
		for (int i = 0; i < 3 && GameManager.mana == mana; i++) Game.Do("wait 0.3", "press Cast Button", "wait 2");
	}

	[Fact]
	public void PotionsManaOrbsAndTheManaWellRefillThePlayer()
	{
		ToLevel4();
		Game.Do("goto Lava", "wait 1.6", "goto Health Potion", "wait 0.2");
		Assert.Equal(100f, GameManager.health);	// 94 + 30, up to the maximum
		Assert.False(Find("Health Potion").activeSelf);
		Assert.False(Find("Health Potion Glow").activeSelf);

		// A fireball kills the skeleton far off; its mana orb waits 5 s, then homes in on the player
		GameManager.piromancyDamage = 50;
		Game.Do("goto Skeleton Trigger", "wait 1.2");
		Cast();
		Assert.True(Find("Skeleton").GetComponent<EnemyAI>().imDead());
		Transform orb = EngineHost.SceneObjects().First(g => g.activeInHierarchy && g.name.StartsWith("Mana Orb 0")).transform;
		Assert.True(Vector3.Distance(orb.position, GameManager.playerTransform.position) > 3);
		Cast();
		Assert.Equal(88f, GameManager.mana);
		Assert.Contains("SOUND: mana pickup", Game.Do("wait 5"));
		Assert.False(orb.gameObject.activeSelf);
		Assert.Equal(98f, GameManager.mana);

		Assert.Contains("SOUND: drink potion", Game.Do("goto Mana Potion", "wait 0.2"));
		Assert.Equal(100f, GameManager.mana);
		Cast();
		string well = Game.Do("goto Mana Well", "wait 0.2");
		Assert.Equal(1, Count(well, "SOUND: mana charging"));	// the player starts it, not his staff too
		float mana = GameManager.mana;
		Game.Do("wait 0.5");
		Assert.Equal(mana + 2.5f, GameManager.mana);	// one charge every 0.5 s
		Assert.True(Find("Mana Well Sparks 1").GetComponent<ParticleEmitter>().emit);
		Assert.Contains("SOUND: mana full", Game.Do("wait 3"));
		Assert.Equal(100f, GameManager.mana);
		Assert.False(Find("Mana Well Sparks 1").GetComponent<ParticleEmitter>().emit);
	}

	[Fact]
	public void HazardsHurtSplashAndKill()
	{
		ToLevel4();
		Game.Do("goto Lava", "wait 3.2");
		Assert.Equal(91f, GameManager.health);	// 3 at once, then every 1.5 s
		Game.Do("goto Spawn Point", "wait 4");
		Assert.Equal(91f, GameManager.health);	// stops on leaving

		// A splash every 2 s at a random one of its child points
		string inside = Game.Do("goto Magma Splash", "wait 6.1");
		Assert.Equal(3, Count(inside, "SOUND: magma splash"));
		Assert.True(Active("Magma Splash Effect") >= 1);
		Assert.Equal(0, Count(Game.Do("goto Spawn Point", "wait 10"), "SOUND: magma splash"));
		Assert.Equal(0, Active("Magma Splash Effect"));	// each destroyed after 4 s

		MoveWater water = Find("Water Trigger").GetComponent<MoveWater>();
		Assert.Contains("SOUND: water", Game.Do("goto Water Trigger", "wait 1"));
		Assert.True(water.enabled);
		Assert.NotEqual(Vector2.zero, Find("Water").renderer.material.mainTextureOffset);
		Game.Do("goto Spawn Point", "wait 0.2");
		Assert.False(water.enabled);

		Assert.Contains("SOUND: spear trap", Game.Do("goto Spear Trap", "wait 0.5"));
		Assert.Equal(0f, GameManager.health);
		Assert.True(GameManager.playerTransform.GetComponent<PlayerMain>().imDead);
	}

	[Fact]
	public void CheckpointIsRecordedAndThePortalLoadsTheNextLevel()
	{
		ToLevel4();
		Game.Do("goto Checkpoint 2", "wait 0.2");
		Assert.Equal(2, GameManager.checkpointToLoad);
		Assert.Equal("Checkpoint 2", GameManager.lastCheckpoint.name);
		Game.Do("goto Portal Next Level", "wait 3");
		Assert.Contains("=== scene 5 Samples", Game.Screen());
		Assert.Equal(0, GameManager.checkpointToLoad);
	}

	// The left stick held sideways turns the player toward target (GameManager.rotateSpeed degrees a second).
	static void TurnTo(Transform target)
	{
		Vector3 d = target.position - GameManager.playerTransform.position;
		float angle = Mathf.DeltaAngle(GameManager.playerTransform.eulerAngles.y, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg);
		if (Mathf.Abs(angle) > 3)
			Game.Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "stick left {0} 0 {1:0.00}",
				Mathf.Sign(angle), Mathf.Abs(angle) / GameManager.rotateSpeed));
	}

	// The player in front of the force, facing it, 3.6 away: each staff swing enters its sphere.
	static void FaceTheForce() { Game.Do("goto Field Force", "stick left 0 -1 0.9"); }

	[Fact]
	public void FieldForceSpawnsUntilDestroyedThenTurnsItsObjectsOff()
	{
		ToLevel4();
		StrongPlayer();
		FaceTheForce();
		Assert.Equal(0, Active("Field Skeleton 0"));
		Game.Do("press Field Force Shield", "wait 1.2");
		Assert.Equal(1, Active("Field Skeleton 0"));	// from the "Enemies" pool, one second after the tick
		Assert.True(Awake("Field Skeleton 001"));

		string hit = Game.Do("press Attack Button", "wait 0.8");
		Assert.Equal(1, Count(hit, "SOUND: field force destroyed"));
		Assert.True(Force().isDestroyed);
		Assert.False(Find("Field Force Shield").activeSelf);

		// A destroyed force takes no more hits (no second explosion), and no enemy comes on the next ticks
		string after = Game.Do("press Attack Button", "wait 0.8", "press Attack Button", "wait 10");
		Assert.Equal(0, Count(after, "SOUND: field force destroyed"));
		Assert.Equal(1, Active("Field Skeleton 0"));
	}

	[Fact]
	public void DifficultySetsTheForcesLifeAndSpawnRate()
	{
		ToLevel4();
		Assert.Equal(new[] { 10f, 500f }, new[] { Force().spawnRate, Force().life });
		GameManager.gameDifficulty[] next =
			{ GameManager.gameDifficulty.hard, GameManager.gameDifficulty.hardcore, GameManager.gameDifficulty.heroic };
		float[][] values = { new[] { 8f, 600f }, new[] { 6f, 700f }, new[] { 4f, 800f } };
		for (int i = 0; i < next.Length; i++)
		{
			GameManager.difficulty = next[i];
			Game.Do("goto Portal Next Level", "wait 3");
			Assert.Equal(values[i], new[] { Force().spawnRate, Force().life });
		}
		// Heroic, level 7: one at 1 s, then one every 4 s
		Game.Do("goto Field Force", "press Field Force Shield", "wait 1.2");
		Assert.Equal(1, Active("Field Skeleton 0"));
		Game.Do("wait 4");
		Assert.Equal(2, Active("Field Skeleton 0"));
		Game.Do("wait 4");
		Assert.Equal(3, Active("Field Skeleton 0"));
	}

	[Fact]
	public void PoolEnemyDiesDropsManaAndReturnsWholeToThePool()
	{
		ToLevel4();
		StrongPlayer();
		Cast();
		// At the force's centre the staff never leaves its sphere, so only the enemy is hit
		Game.Do("goto Field Force", "press Field Force Shield", "wait 1.2");
		Transform enemy = Find("Field Skeleton 001").transform;
		for (int i = 0; i < 20 && Vector3.Distance(enemy.position, GameManager.playerTransform.position) > 3; i++) Game.Do("wait 0.5");
		int experience = GameManager.experience;
		string kill = "";
		for (int i = 0; i < 6 && GameManager.experience == experience; i++)
		{
			TurnTo(enemy);
			kill += Game.Do("press Attack Button", "wait 0.8");
		}
		Assert.Equal(experience + 20, GameManager.experience);
		Assert.Contains("SOUND: mana pickup", kill);	// the staff takes the orb at once
		Assert.Equal(100f, GameManager.mana);
		Assert.True(enemy.GetComponent<EnemyAI>().imDead());

		Game.Do("wait 3.2");
		Assert.False(enemy.gameObject.activeSelf);	// back in the pool after 3 s
		Game.Do("wait 11");	// the next tick takes the same enemy out of the pool, whole again
		Assert.True(enemy.gameObject.activeSelf);
		Assert.Equal(60f, enemy.GetComponent<EnemyAI>().life);
		Assert.False(enemy.GetComponent<EnemyAI>().imDead());
		Assert.True(Awake("Field Skeleton 001"));
	}

	// The kept objects, pool enemies among them, still run in the frame they are destroyed in.
	[Fact]
	public void QuittingWhileAPoolEnemyFightsGoesToTheMainMenuWithoutAThrow()
	{
		ToLevel4();
		string shown = Game.Do("goto Field Force", "press Field Force Shield", "wait 3", "key Escape", "press Quit Game", "wait 3");
		Assert.DoesNotContain("Exception", shown);
		Assert.Contains("=== scene 1 mainmenu", Game.Screen());
	}

	[Fact]
	public void PlayersDeathEndsTheSpawnRounds()
	{
		ToLevel4();
		Game.Do("goto Field Force", "press Field Force Shield", "wait 1.2", "goto Spear Trap", "wait 12");
		Assert.True(GameManager.playerTransform.GetComponent<PlayerMain>().imDead);
		Assert.Equal(1, Active("Field Skeleton 0"));
		Game.Do("wait 21");	// two more spawn rates: no enemy comes
		Assert.Equal(1, Active("Field Skeleton 0"));
	}

	[Fact]
	public void EnemyTriggersWakeTheirEnemyOnce()
	{
		ToLevel4();
		Assert.False(Awake("Skeleton"));
		string entered = Game.Do("goto Skeleton Trigger", "wait 0.5");
		Assert.DoesNotContain("SOUND: vanish", entered);	// after its delay of 1 s
		string shown = Game.Do("wait 0.7");
		Assert.Contains("SOUND: vanish", shown);
		Assert.Contains("SOUND: door closed", shown);
		Assert.True(Find("Skeleton Room Door").animation.IsPlaying("CloseSingleDoor"));
		Assert.False(Find("Skeleton Illusion").activeSelf);
		Assert.False(Find("Skeleton Trigger").activeSelf);
		Assert.True(Awake("Skeleton"));

		Assert.False(Find("Ghoul").GetComponent<EnemyAI>().enabled);
		Game.Do("goto Ghoul Trigger", "wait 0.2");
		Assert.True(Find("Ghoul").GetComponent<EnemyAI>().enabled);
		Assert.True(Awake("Ghoul"));
		Assert.Null(GameObject.Find("Ghoul Trigger"));

		// One bell rings once and wakes nothing; the second one wakes the boss
		Assert.Contains("SOUND: church bell", Game.Do("goto Bell Right", "wait 0.2"));
		Assert.DoesNotContain("SOUND: church bell", Game.Do("goto Spawn Point", "wait 0.2", "goto Bell Right", "wait 0.2"));
		Assert.False(Awake("Kimera"));
		string second = Game.Do("goto Bell Left", "wait 0.2");
		Assert.Contains("SOUND: church bell", second);
		Assert.Contains("SOUND: boss music", second);
		Assert.True(Awake("Kimera"));
	}

	// The bells' flags outlive a scene: going back to the main menu clears them for the next game.
	[Fact]
	public void ABellRungInAnEarlierGameDoesNotCountInTheNext()
	{
		ToLevel4();
		Game.Do("goto Bell Left", "wait 0.2", "key Escape", "press Quit Game", "wait 3");
		Game.Do("press New Game", "wait 1", "press Normal", "press Start Game", "wait 35", "press Close Help", "wait 0.5",
			"goto Portal Next Level", "wait 2", "goto Bell Right", "wait 0.2");
		Assert.Contains("=== scene 4 GothicCastle", Game.Screen());
		Assert.False(Awake("Kimera"));
	}
}
