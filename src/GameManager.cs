using UnityEngine;

/// <summary>
/// Shared state held in static fields. Awake fills the scene references, and other scripts read
/// them through the class.
/// </summary>
public class GameManager : MonoBehaviour {
	public enum magicSchool {
		Piromancy = 0, Necromancy = 1, Holy = 2, Lightning = 3
	}
	
	public enum gameDifficulty {
		normal = 0, hard = 1, hardcore = 2, heroic = 3
	}
	
	// Static objects
	public static Transform thisTransform;
	public static Transform playerTransform;
	public static Transform spellManagerTransform;
	public static bool gamePaused;
	public static bool SPANISH;
	
	// Joysticks
	public static GameObject[] joysticks;
	
	//=================================================================
	// Condiciones del player
	//=================================================================
	public static int experience;
	public static GameManager.gameDifficulty difficulty;
	public static Transform lastCheckpoint;
	public static Transform lastCameraCheckpoint;
	
	/// <summary>
	/// FadeScript lowers this on each death, showing a continue button until it goes below zero.
	/// </summary>
	public static int continues = 5;		// Max continues
	public static float rotateSpeed = 100;	// Player rotate speed
	
	// GUI Options - Extra
	public static bool showSpellsBar = true;
	public static bool canOverlayWindow = true;
	public static bool blood = true;
	
	// Player's stats
	public static int maxLevel = 20;		// Max level that the player can have
	public static int playerStrength = 10;  // Weapon Damage/Chance of being hit
	public static int playerDefense = 5;   	// Level d defense
	public static int playerDexterity = 10; // Walk faster
	public static int playerFaith = 10;   	// Level of faith / Physic
	
	//------------------------------------------
	// Stats
	public static float health = 100;		// Starting health
	public static float mana = 100;			// Starting mana
	public static float maxHealth = 100;	// Maximum health
	public static float maxMana = 100;		// Maximum mana
	public static int playerLevel = 1;		// Player level (One to twenty)
	public static int physicPoints;			// Physic points for upgrades
	public static int magicPoints;			// Magic points for upgrades
	
	// Slashes
	public Transform[] slashes;
	
	//=================================================================
	// Estrella cuando pegas
	//=================================================================
	public ParticleEmitter[] prefabHit;
	public Transform prefabScore;
	public Transform prefabMana;
	public Transform prefabExplosionDie;
	public Transform prefabShockWave;
	
	// Magias prefabs, to show when they are cast during the game
	public Transform prefabIceStorm;
	public Transform prefabFireStorm;
	public Transform arcaneMissile;
	public Transform lightningBall;
	public Transform sacredGround;
	public Transform deathExplosion;
	
	// Blood effects depending on weapon
    public Transform[] prefabRedBlood;
    public Transform prefabGreenBlood;
	
	// Rituals
	public Transform pentagramRitual;
	public Transform manaRitual;
	public Transform arcaneRitual;
	public Transform zombieArms;
	public Transform shieldGreen;
	public Transform rotatingAxes;
	
	// Random Hits
	public Transform[] hitEffects;
	private int totalHitEffects;
	private int totalRedBlood;
	
	public static int piromancyLevel;
	public static int necromancyLevel;
	public static int holyLevel;
	public static int lightningLevel;
	
	public static int piromancyDamage;
	public static int necromancyDamage;
	public static int holyDamage;
	public static int lightningDamage;
	
	public static float holyProtection;
	
	public static int checkpointToLoad;
	
	void Awake () {
		thisTransform = transform;

		// Find player just one time
		findPlayerObject();
		
		// Find basic objects just one time
		findBasicObjects();

		// Spanish or English. When it's Catalan or Basque just translate to
		// spanish
		string ownSystem = Application.systemLanguage.ToString().ToLower();

		// Catalan and Basque systems also get Spanish text; every other language gets English.
		if (ownSystem == "spanish" || ownSystem == "catalan" || ownSystem == "basque") {
			SPANISH = true;
		} else {
			SPANISH = false;
		}
		
		// Initial values
		totalRedBlood = prefabRedBlood.Length;
		totalHitEffects = hitEffects.Length;
	}
	
	public Transform randomRedBlood () {
		// The int overload of Random.Range excludes its max, so any index in the array can be
		// returned.
		return prefabRedBlood[Random.Range(0, totalRedBlood)];
	}
	
	public Transform getSlashObject (int idx) {
		return slashes[idx];
	}
	
	public Transform getRandomHit () {
		return hitEffects[Random.Range(0, totalHitEffects)];
	}
	
	/// <summary>
	/// Maps normal..heroic to 1..4; an unmatched value also yields 1.
	/// </summary>
	public static int getDifficultyInt () {
		int tempDifficulty = 1;
		
		switch (difficulty) {
			case gameDifficulty.normal:
				tempDifficulty = 1;
				break;
			case gameDifficulty.hard:
				tempDifficulty = 2;
				break;
			case gameDifficulty.hardcore:
				tempDifficulty = 3;
				break;			
			case gameDifficulty.heroic:
				tempDifficulty = 4;
				break;
			default:
				break;
		}
		
		return tempDifficulty;
	}
	
	public static void findPlayerObject () {
		// Unity's == treats a destroyed object as null, so a reference lost on a level change is
		// looked up again.
		if (playerTransform == null)
			playerTransform = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
	}
	
	public static void findBasicObjects () {
		// SpellManager
		if (spellManagerTransform == null)
			spellManagerTransform = GameObject.FindGameObjectWithTag("SpellManager").GetComponent<Transform>();
		
		// Joysticks
		if (joysticks == null)
			joysticks = GameObject.FindGameObjectsWithTag("joystick");
	}
	
	public static void pauseGame (bool enableJoysticks) {
		// Joysticks
		if (joysticks == null || joysticks[0] == null || joysticks[1] == null) 
			joysticks = GameObject.FindGameObjectsWithTag("joystick");
		
		joysticks[0].active = enableJoysticks;
		joysticks[1].active = enableJoysticks;
		
		// timeScale 0 also freezes WaitForSeconds, InvokeRepeating and deltaTime movement until
		// unPauseGame.
		Time.timeScale = 0f;
		gamePaused = true;
		
		// A collection while paused keeps its stall out of gameplay.
		System.GC.Collect();
	}
	
	public static void unPauseGame (bool enableJoysticks) {
		// Joysticks
		if (joysticks == null || joysticks[0] == null || joysticks[1] == null) 
			joysticks = GameObject.FindGameObjectsWithTag("joystick");
		
		joysticks[0].active = enableJoysticks;
		joysticks[1].active = enableJoysticks;
		
		Time.timeScale = 1;
		gamePaused = false;
	}
}
