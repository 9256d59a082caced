// Jobs 32-36: spells in the world, the end of the game, NPCs and scenery, small screens, music.
using System.Linq;
using UnityEngine;
using Xunit;

public class World2Tests
{
	// A new game on normal, the intro left to run, then through the portals up to the level.
	static void ToLevel(int level)
	{
		Game.Begin();
		Game.Do("wait 0.5", "press New Game", "wait 1", "press Normal", "press Start Game", "wait 35", "press Close Help", "wait 0.5");
		for (int i = 3; i < level; i++) Game.Do("goto Portal Next Level", "wait 2");
		Assert.Equal(level, Application.loadedLevel);
	}

	static Transform T(string name) { return EngineHost.SceneObjects().First(g => g.name == name).transform; }
	static Transform Player { get { return GameManager.playerTransform; } }
	static Transform Marker { get { return Player.Find("targetSpell"); } }

	// Active objects named prefix + " 001" and so on (pool copies).
	static Vector3[] Spawned(string prefix)
	{
		return EngineHost.SceneObjects().Where(g => g.activeInHierarchy && g.name.StartsWith(prefix + " 0"))
			.Select(g => g.transform.position).ToArray();
	}

	static void Place(float x, float z, float yaw)
	{
		Player.position = new Vector3(x, 0, z);
		Player.rotation = Quaternion.Euler(0, yaw, 0);
	}

	static Transform Shoot(Transform prefab, Vector3 from, Vector3 velocity)
	{
		Transform spell = PoolManager.Pools["Spells"].Spawn(prefab, from, Quaternion.LookRotation(velocity));
		spell.rigidbody.velocity = velocity;
		return spell;
	}

	static string Playing()
	{
		return string.Join(",", EngineHost.SceneObjects().Select(g => g.GetComponent<AudioSource>())
			.Where(a => a != null && a.isPlaying).Select(a => a.clip.name).OrderBy(n => n));
	}

	// Job 32: a fireball into open ground goes until its time is up; turned to the wall it explodes
	// there; the target spell's marker stands 15 ahead, the teleport's short of the wall.
	[Fact]
	public void FireballsExplodeOnTheWallOrDespawnAndTheMarkersShow()
	{
		ToLevel(4);
		string open = Game.Do("press Cast Button", "wait 5.5");
		Assert.Contains("SOUND: spell shot", open);
		Assert.DoesNotContain("spell hit", open);
		Assert.Empty(Spawned("Fireball"));

		string wall = Game.Do("stick left -1 0 0.9", "press Cast Button", "wait 2.5");
		Assert.Contains("SOUND: spell hit", wall);
		Assert.Equal(-14.5f, Spawned("Fire explosion").Single().x, 1);

		Game.Do("stick left 1 0 0.9", "press Slot 2", "wait 0.1");
		Assert.Contains("target marker shown", Game.Screen());
		Assert.Equal(15f, Marker.position.z, 2);
		Game.Do("press Slot 3", "stick left -1 0 0.9", "wait 0.1");
		Assert.Equal(-12.5f, Marker.position.x, 1);
		Game.Do("press Cast Button", "wait 1.5");
		Assert.Equal(-12.5f, Player.position.x, 1);
	}

	// The target marker: on the nearest enemy in front (one or many found), else ahead short of a
	// wall, else 15 ahead (nothing near: the test above). Skeleton (-60, 25), Ghoul (-60, 50), wall at x -14.5.
	[Theory]
	[InlineData(0, 0, 270, -12.5, 0)]	// the wall: 2 short of it
	[InlineData(-55, 15, 0, -60, 25)]	// one enemy, in front
	[InlineData(-55, 15, 180, -55, 0)]	// one enemy, behind: 15 ahead
	[InlineData(-60, 36, 0, -60, 50)]	// two: the ghoul in front, not the nearer skeleton behind
	public void TargetMarkerGoesOnTheNearestEnemyInFrontOrShortOfAWall(float x, float z, float yaw, float mx, float mz)
	{
		ToLevel(4);
		Game.Do("press Slot 2");
		Place(x, z, yaw);
		Game.Do("wait 0.04");
		Assert.Equal(mx, Marker.position.x, 1);
		Assert.Equal(mz, Marker.position.z, 1);
		Assert.Equal(Player.position.y, Marker.position.y, 2);
	}

	// Each kind of projectile explodes with its own effect: on the wall (a collision), after passing
	// a checkpoint (a trigger on another layer), and on an enemy's body (a trigger on layer 14).
	[Theory]
	[InlineData("Fireball", "Fire explosion")]
	[InlineData("Arcane Missile", "Arcane explosion")]
	[InlineData("Lightning Ball", "Lightning explosion")]
	[InlineData("Dark Bolt", "Dark Bolt Explosion")]
	public void EachProjectileExplodesWithItsOwnEffect(string spell, string effect)
	{
		ToLevel(4);
		GameManager gm = GameObject.Find("Game Manager").GetComponent<GameManager>();
		Transform prefab = spell == "Fireball" ? Player.GetComponent<PlayerMain>().prefabSpell[0]
			: spell == "Arcane Missile" ? gm.arcaneMissile : spell == "Lightning Ball" ? gm.lightningBall
			: T("Dark Mage").GetComponent<EnemyAI>().spellPrefab;
		string[] effects = { "Fire explosion", "Arcane explosion", "Lightning explosion", "Dark Bolt Explosion" };

		Transform shot = Shoot(prefab, new Vector3(5, 1.25f, 29), new Vector3(-25, 0, 0));
		Assert.Contains("SOUND: ", Game.Do("wait 1"));
		Assert.False(shot.gameObject.activeSelf);
		Assert.Equal(-14.5f, Spawned(effect).Single().x, 0);
		Assert.All(effects.Where(e => e != effect), e => Assert.Empty(Spawned(e)));

		shot = Shoot(prefab, new Vector3(-55, 1.25f, 50), new Vector3(-25, 0, 0));
		Game.Do("wait 0.4");
		Assert.False(shot.gameObject.activeSelf);
		Assert.Contains(Spawned(effect), p => p.x < -58 && p.x > -60);
	}

	// An enemy's bolt (canDamagePlayer) flies through enemies and hurts the player; once back in
	// the pool it is cleared, so the same bolt spawned again explodes on the first enemy.
	[Fact]
	public void BoltsHurtThePlayerOnlyWhenTheirCasterAllowsIt()
	{
		ToLevel(4);
		Place(-60, 38, 0);
		Transform prefab = T("Dark Mage").GetComponent<EnemyAI>().spellPrefab;
		Transform bolt = Shoot(prefab, new Vector3(-60, 1.25f, 56), new Vector3(0, 0, -25));
		bolt.GetComponent<MagicCollisions>().canDamagePlayer = true;
		Game.Do("wait 1");
		Assert.True(GameManager.health < 100);
		Assert.False(bolt.gameObject.activeSelf);

		float health = GameManager.health;
		Assert.Same(bolt, Shoot(prefab, new Vector3(-60, 1.25f, 56), new Vector3(0, 0, -25)));
		Assert.False(bolt.GetComponent<MagicCollisions>().canDamagePlayer);
		Game.Do("wait 1");
		Assert.Equal(health, GameManager.health);
		Assert.Contains(Spawned("Dark Bolt Explosion"), p => p.z > 50 && p.z < 52);
	}

	// Rotating axes pass the player (and the staff's layers), and break on the wall or an enemy.
	[Fact]
	public void RotatingAxesBreakOnWallsAndEnemiesNotOnThePlayer()
	{
		ToLevel(4);
		Transform axes = GameObject.Find("Game Manager").GetComponent<GameManager>().rotatingAxes;
		Transform shot = Shoot(axes, new Vector3(5, 1.25f, -1), new Vector3(-25, 0, 0));
		Assert.Contains("SOUND: axe hit", Game.Do("wait 1"));
		Assert.False(shot.gameObject.activeSelf);
		Assert.Equal(-14.5f, Spawned("Axe Explosion").Single().x, 0);

		shot = Shoot(axes, new Vector3(-55, 1.25f, 49), new Vector3(-25, 0, 0));
		Game.Do("wait 0.4");
		Assert.False(shot.gameObject.activeSelf);
		Assert.Contains(Spawned("Axe Explosion"), p => p.x < -58 && p.x > -60);
	}

	// Job 33: touching the altar sends the crystals to their point; the exit portal appears, the
	// game is finished: the save is wiped and Hard is unlocked.
	[Fact]
	public void CrystalsOpenTheExitPortalAndFinishTheGame()
	{
		ToLevel(8);
		Assert.Null(GameObject.Find("Exit Portal"));
		Game.Do("goto Crystal Altar", "press Crystal Altar", "wait 2");
		Assert.True(T("Crystal 1").renderer.enabled);
		Game.Do("wait 6");
		Assert.False(T("Crystal 1").renderer.enabled);
		Assert.NotNull(GameObject.Find("Exit Portal"));
		Assert.True(GameObject.FindGameObjectWithTag("GameController").GetComponent<WhenLevelLoads>().gameFinished);

		Game.Do("goto Exit Portal", "wait 3", "press New Game", "wait 1");
		string menu = Game.Screen();
		Assert.Contains("scene 1 mainmenu", menu);
		Assert.Contains("Hard", menu.Split('\n').Select(l => l.Trim()));
		Assert.Contains("Hardcore (grey)", menu);
		Assert.DoesNotContain("Continue", menu);
	}

	// Job 34: the guard patrols and the crusader walks to his post; NPCs, fire, guard and mill rest
	// while no camera sees them; the mill, the quest icon and the kimera's bat turn.
	[Fact]
	public void NpcsAndSceneryMoveWhileSeen()
	{
		ToLevel(4);
		Game.Do("goto Crusader", "press Crusader", "wait 8");
		Transform crusader = T("Crusader");
		Assert.InRange(Vector3.Distance(crusader.position, T("Crusader Post").position), 0.9f, 1f);
		Assert.False(crusader.GetComponent<MoveCrusader>().enabled);
		Assert.False(crusader.GetComponent<NavMeshAgent>().enabled);
		Assert.True(crusader.animation.IsPlaying("SwordCombatReady"), "idle at his post");
		Vector3 guard = T("Guard").position;
		Assert.True(guard.x > 121 && guard.z > 18, "past the first waypoint: " + guard);

		Quaternion mill = T("Mill Rotor").rotation, icon = T("Quest Icon").rotation;
		Vector3 bat = T("Kimera Bat").position;
		Game.Do("wait 1");
		Assert.NotEqual(mill, T("Mill Rotor").rotation);
		Assert.NotEqual(icon, T("Quest Icon").rotation);
		Assert.NotEqual(bat, T("Kimera Bat").position);

		Game.Do("goto Skeleton", "wait 0.1");
		guard = T("Guard").position;
		Game.Do("wait 3");
		Assert.Equal(guard, T("Guard").position);
		Assert.False(T("Village Woman").GetComponent<NPCFemale>().enabled);
		Assert.False(T("Torch Fire").GetComponent<ParticleEmitter>().emit);
		Assert.False(T("Mill").GetComponent<rotateMill>().enabled);

		Game.Do("goto Crusader", "wait 1");
		Assert.NotEqual(guard, T("Guard").position);
		Assert.True(T("Village Woman").GetComponent<NPCFemale>().enabled);
		Assert.True(T("Torch Fire").GetComponent<ParticleEmitter>().emit);
	}

	// The level name: hidden, shown after 1 s fading in over 1.5 s, out from 7 s, hidden at 10 s.
	[Fact]
	public void LevelNameFadesInAndOut()
	{
		ToLevel(5);
		SpriteText name = T("Level Name").GetComponent<SpriteText>();
		Assert.Equal("Samples", name.Text);
		Game.Do("press Level Sign", "wait 0.9");
		Assert.True(name.IsHidden());
		Game.Do("wait 0.8");
		Assert.False(name.IsHidden());
		Assert.InRange(name.color.a, 0.2f, 0.8f);
		Game.Do("wait 2");
		Assert.Equal(1f, name.color.a, 2);
		Game.Do("wait 6");
		Assert.Equal(0f, name.color.a, 2);
		Game.Do("wait 1.5");
		Assert.True(name.IsHidden());
	}

	// The GPS arrow over the player points at the level's target, and hides within ~27 of it.
	[Fact]
	public void GpsArrowPointsAtThePortalAndHidesWhenNear()
	{
		ToLevel(4);
		Transform arrow = T("GPS Arrow");
		Renderer mesh = T("GPS Arrow Mesh").renderer;
		Assert.True(mesh.enabled);
		Assert.Equal(Mathf.Atan2(5, 90) * Mathf.Rad2Deg, arrow.eulerAngles.y, 0);

		Game.Do("goto Crusader", "wait 0.1");
		Assert.Equal(110f, arrow.position.x, 1);
		Assert.Equal(360 + Mathf.Atan2(-105, 50) * Mathf.Rad2Deg, arrow.eulerAngles.y, 0);
		Player.position = new Vector3(5, 0, 65);
		Game.Do("wait 0.1");
		Assert.False(mesh.enabled);
		Player.position = new Vector3(5, 0, 60);
		Game.Do("wait 0.1");
		Assert.True(mesh.enabled);
	}

	// Job 35: below 1280x768 the HUD, the joysticks and the stats sheet scale by the screen's ratio
	// per side; the sticks still steer.
	[Theory]
	[InlineData(1280, 600, 1, 0.78125)]
	[InlineData(1280, 768, 1, 1)]
	public void SmallScreensScaleTheHudJoysticksAndStats(int w, int h, float sx, float sy)
	{
		EngineHost.SetScreen(w, h);
		try
		{
			ToLevel(4);
			Assert.Equal(new Vector3(sx, sy, 1), T("Attack Button").localScale);
			Assert.Equal(new Vector3(sx, sy, 1), T("Slot 3").localScale);
			Assert.Equal(new Vector3(sx, sy, 1), T("Experience Bar").localScale);
			Assert.Equal(Vector3.one, T("Experience Label").localScale);	// scaled with its bar, not again
			Assert.Equal(Vector3.one, T("Stats").localScale);
			Rect left = T("LeftTouchPad").GetComponent<GUITexture>().pixelInset;
			if (sx < 1 || sy < 1)
			{
				Assert.Equal(new Rect(w * 70f / 1280, h * 60f / 768, w * 100f / 1280, h * 100f / 768), left);
				Assert.Equal(w - w * 145f / 1280, T("RightTouchPad").GetComponent<GUITexture>().pixelInset.x, 2);
			}
			else Assert.Equal(128f, left.width);
			Game.Do("stick left 0 1 1");
			Assert.True(Player.position.z > 5);
		}
		finally { EngineHost.SetScreen(1280, 768); }
	}

	// Job 36: the bells wake the kimera with boss music; death plays the game over music;
	// continuing brings the level's music back.
	[Fact]
	public void MusicFollowsTheBossTheDeathAndTheLevel()
	{
		ToLevel(4);
		Assert.Equal("GothicCastle music", Playing());
		Assert.Contains("SOUND: boss music", Game.Do("goto Bell Right", "goto Bell Left", "wait 1"));
		Assert.Equal("boss music", Playing());
		Assert.Contains("SOUND: game over music", Game.Do("goto Spear Trap"));
		Assert.Equal("game over music", Playing());
		Game.Do("wait 3", "press Continue Button", "wait 3");
		Assert.Equal("GothicCastle music", Playing());
	}

	// MusicController's numbers: 3 game over, 5/6/8 boss, 7 prologue to background, 9 background,
	// 10 prologue, others nothing (level 3 has prologue music, level 4 boss music); 5, 6 and 8 are one case.
	[Theory]
	[InlineData(4, new[] { 3 }, "game over music")]
	[InlineData(4, new[] { 8, 9 }, "GothicCastle music")]
	[InlineData(4, new[] { 8, 4 }, "boss music")]
	[InlineData(3, new[] { 10 }, "prologue music")]
	[InlineData(3, new[] { 10, 7 }, "dungeon music")]
	public void MusicNumbersPlayTheirTrack(int level, int[] numbers, string playing)
	{
		ToLevel(level);
		MusicController music = GameObject.Find("Music Manager").GetComponent<MusicController>();
		foreach (int n in numbers) music.playMusic(n);
		Assert.Equal(playing, Playing());
	}
}
