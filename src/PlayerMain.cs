/*
 * Drives the player character: touch and keyboard input, movement and falling, melee attacks,
 * blocking, spell casting, damage taken, experience and level-ups, and the HUD panels tied to
 * them. The component survives scene loads, so reAssignGameObjects must run once per session to
 * look up the scene's cameras, buttons and panels by name or tag before Update, the button
 * handlers or the spell code use them. Button delegates only raise flags (buttonAttack,
 * buttonMagic), and Update consumes them through playerAnimations on the next frame. Most timed
 * effects are named coroutines, so they can be stopped by name before being restarted. Much of the
 * combat state lives in static GameManager fields and in the sibling MyHealth component.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The CharacterController is read in Awake and drives all movement through SimpleMove and
/// isGrounded.
/// </summary>
[RequireComponent (typeof (CharacterController))]
public class PlayerMain : MonoBehaviour
{
	public pauseMenuFunctions pauseMenuScript;
	public SpriteText levelHUD;
	/// <summary>
	/// Cached from the "Player Level HUD" object so fixPlayerLevelHUDPosition can shift it without
	/// another scene search.
	/// </summary>
	private Transform levelHUDTransform;
	
	private UIPanelManager dialogPanelManager;
	
	private Camera cameraUI;
	public UIPanelManager panelText;
	public UIPanelManager panelHitPoints;
	public SpriteText spriteHitPoints;
	/// <summary>
	/// Length of the current hit combo: showHitPoints raises it, and delayDismissHitPoints resets
	/// it to 0 three seconds after the last hit.
	/// </summary>
	private int currentHitPoints;
	/// <summary>
	/// Time.time of the last counted hit; a hit more than 1.5 s later restarts the combo at 1.
	/// </summary>
	private float lastHit;
	
	private GameManager gameManagerScript;
	
	public Transform slashTransform;
	
	public Joystick moveJoystick;
	public Joystick cameraHeadJoystick;
	
	public Transform cameraPivot;
	public Transform headCamera;
	public Transform ancientPowerCamera;
	
	public UIButton attackButton;
	public UIButton magicButton;
	public UIButton blockButton;
	
	public Transform minimapCamera;
	public Transform minimapIcon;
	
	private Camera overlayCamera;
	
	public FadeScript fadeCameraScript;
	
	/// <summary>
	/// Both durations are in seconds and are passed to WaitForSeconds after the effect's intro, so
	/// they run in scaled time.
	/// </summary>
	public int ancientPowerDuration = 15;
	public int divineStrengthDuration = 15;
	
	public float ancientPowerMultiplier = 2f;
	public float divineStrengthMultiplier = 2f;
	
	public float speed = 10f;
	public float walkingBackSpeed = 4f;
	public float SFXVolume = 0.4f;
	public float fireballSpeed = 25f;
	public float tornadoSpeed = 3f;
	/// <summary>
	/// Written each moving frame by imDoingSomething; false while attacking, casting, blocking or
	/// pushed against a blocking enemy, and it stops joystick movement.
	/// </summary>
	private bool canRun = true;
	/// <summary>
	/// animLastIdle, animLastAttack and animLastSpell are 1-based cursors for rotating animations:
	/// idle cycles 1..2, attack cycles 1..3, and spell alternates 1..2 across every projectile
	/// spell.
	/// </summary>
	private int animLastIdle = 1;
	private int animLastAttack = 1;
	private int animLastSpell = 1;
	
	public float enemyCheckRadius = 25f;
	
	//Leveling up
	public Transform prefabLevelUp;
	public UIPanelManager panelLevelUp;
	public SpriteText levelUpNumber;
	public AudioClip levelUpSFX;
	
	/// <summary>
	/// Cumulative experience needed to leave each level, indexed by playerLevel - 1; addExperience
	/// compares the running total against it.
	/// </summary>
	public int[] experienceLevels;
	private int howManyExperienceLevels;
	
	//Abilities
	protected bool ancientPower = false;
	public Transform ancientPowerGroundEffect;
	public ParticleEmitter[] prefabAncientPower;
	public ParticleEmitter divineStrengthEmitter;
	public UIPanelManager ancientPowerPanelManager;
	public UIPanelManager divineStrengthPanelManager;
	
	public AudioClip[] SFXGetHit;
	public AudioClip SFXAttackSwing;
	public AudioClip SFXAttackBlock;
	public AudioClip[] SFXAttackVoice;
	public AudioClip SFXDie;
	public AudioClip SFXGameOver;
	
	private int lastSFXGetHit;
	/// <summary>
	/// Index of the last SFXGetHit clip, set in Awake; getHit wraps lastSFXGetHit back to 0 after
	/// it.
	/// </summary>
	private int totalSFXGetHit;
	
	public Transform teleportEffect;
	public ParticleEmitter smokeEffect;
	
	public Transform targetSpell;
	
	public AudioClip[] SFXMagicSpell;
	/// <summary>
	/// Remembers the previous voice clip index so two attacks in a row never pick the same one.
	/// </summary>
	private int lastAttackSFX = 1;
	public ParticleEmitter[] prefabRuneGlyph;
	public ParticleEmitter[] prefabBlessedGlyph;
	public ParticleEmitter[] prefabHeal;
	public Transform prefabArcaneCircle;
	
	/// <summary>
	/// Layer mask bitfield used by the CheckSphere in checkEnemyDistance to decide combatMode.
	/// </summary>
	private LayerMask enemyLayer = 16384;
	
	public Transform[] prefabSpell;
	
	public Transform musicControllerObject;
	private MusicController musicControllerScript;
	
	private Transform thisTransform;
	/// <summary>
	/// Input flags raised by the button delegates and cleared by playerAnimations, which decouples
	/// UIButton events from the Update cycle.
	/// </summary>
	private bool buttonAttack = false, buttonMagic = false;
	private CharacterController controller;
	
	private Camera ancientPowerCameraObj;
	
	private Camera mainCameraObj;
	private Camera headCameraObj;
	
	private CameraAncientPower ancientPowerCameraScript;
	private CameraHead headCameraScript;
	
	private newMinimapCamera minimapCameraScript;
	private MinimapIconRotate minimapIconScript;
	
	private CameraDeath cameraDeathScript;
	private CameraCollisions cameraCollisionsScript;
	
	/// <summary>
	/// Idle buttons are drawn at 25% opacity; they switch to normalColor while pressed or dragged.
	/// </summary>
	private Color alphaColor = new Color (1f, 1f, 1f, 0.25f);
	private Color normalColor = new Color (1f, 1f, 1f, 1f);
	/// <summary>
	/// True during the 0.5 s window after an accepted attack press, so faster presses are ignored.
	/// </summary>
	private bool attackCD = false;
	
	private Transform trPrefabLevelUp;
	
	//SpellManager
	private bool combatMode = false;
	/// <summary>
	/// Found by name in reAssignGameObjects; mSpell supplies the current spell, its mana cost and
	/// whether it uses a ground target.
	/// </summary>
	public GameObject spellManagerGameObject;
	private SpellManager mSpell;
		
	//MyHealth
	private MyHealth mHealth;
		
	/// <summary>
	/// The trigger collider that last set someoneBlocking; imDoingSomething clears the block when
	/// it is destroyed or deactivated.
	/// </summary>
	private Transform enemyBlocking;
	private Transform shieldBall;
	/// <summary>
	/// One cull distance per Unity layer (32 layers); entries left at 0 make that layer use the
	/// camera's far clip plane.
	/// </summary>
	private float[] cameraDistances = new float[32];
	
	/// <summary>
	/// Time until which further enemy hits cause no damage; getEnemyHit pushes it
	/// canReceiveDamageAfter seconds ahead on each damaging hit.
	/// </summary>
	private float lastTimeReceivedDamage;
	
	[HideInInspector]
	public bool imDead = false;
	
	/// <summary>
	/// Flat amounts subtracted from each enemy hit; they are derived from GameManager.playerDefense
	/// in calculatePlayerDefenseReduction, so call it again after defense changes.
	/// </summary>
	private float playerDefenseReduction;
	private float playerBlockingReduction;
	
	public float canReceiveDamageAfter = 0.5f;
	
	/// <summary>
	/// True while an enemy collider on layer 12 or 14 is within 60 degrees of the way the player
	/// moves; it stops forward movement.
	/// </summary>
	private bool someoneBlocking = false;
	
	/// <summary>
	/// falling is set only by checkFalling and cleared on landing in OnControllerColliderHit; while
	/// it holds, Update skips input and animations.
	/// </summary>
	public enum state : int	{ idle, running, walkingBack, falling };
	public state playerState;
	
	public WhenLevelLoads gameController;
	
	/// <summary>
	/// Found once by name and cached, so a later scene reuses the old reference unless it is null
	/// again.
	/// </summary>
	private GameObject SpawnPoint;
	private GameObject SpawnCameraPoint;
	
	public MeleeWeaponTrail weaponTrail;
	
	//Falling
	Vector3 vectorFalling = new Vector3 ();
	private RaycastHit hit;
	private LayerMask fallingMask = 131328;
	
	private UIPanelManager panelBackground;
	private UIPanelManager panelModalWindow;
	
	private SpriteText modalWindowTitle;
	private SpriteText modalWindowDescription;
	
	private UIButton modalWindowIcon;
	private SpriteText modalWindowIconText;
	
	/// <summary>
	/// Set at the end of reAssignGameObjects so the scene lookups and button delegate registration
	/// happen only once.
	/// </summary>
	public bool alreadyReassigned = false;
	
	private UIButton arrowIcon;
	
	//Dialog Window
	public void showDialogWindow(string description)
	{
		// The dialog opens unconditionally and does not check canOverlayWindow, but it still
		// clears the flag so a modal window cannot stack on top.
		GameManager.canOverlayWindow = false;
		
		overlayCamera.enabled = true;
				
		dialogPanelManager.BringIn ("Panel Talking");
	}
	
	//Modal Window
	public void showModalWindow(string title, string description)
	{
		// canOverlayWindow works as a single-window lock: a call while another overlay is open is
		// dropped, not queued.
		if(GameManager.canOverlayWindow)
		{
			GameManager.canOverlayWindow = false;
			
			overlayCamera.enabled = true;
			
			// The new-spell icon and its caption belong to the same panel and are hidden for plain
			// text windows.
			modalWindowIcon.Hide(true);
			modalWindowIconText.Hide(true);
			
			modalWindowTitle.Text = title;
			modalWindowDescription.Text = description;
			
			panelBackground.BringIn ("Black background");
			panelModalWindow.BringIn ("Help Panel");			
			
			GameManager.pauseGame(false);
		}
	}
	
	public void showPanelText () 
	{
		panelText.BringIn("Text Panel");
		// The panel dismisses itself after 15 seconds unless hidePanelText stops this coroutine
		// first.
		StartCoroutine ("dismissPanelText");
	}
	
	public void hidePanelText ()
	{
		StopCoroutine ("dismissPanelText");
		
		panelText.Dismiss ();
	}
	
	IEnumerator dismissPanelText () 
	{
		yield return new WaitForSeconds (15);
		panelText.Dismiss ();
	}
	
	public void moveToLastCheckpoint ()
	{
		// With no checkpoint yet, fall back to the spawn point, which also records it as the
		// checkpoint.
		if(GameManager.lastCheckpoint == null)
		{
			moveToSpawnPoint ();
		}
		else
		{
			thisTransform.position = GameManager.lastCheckpoint.position;
			thisTransform.rotation = GameManager.lastCheckpoint.rotation;
			
			// The camera checkpoint is not null-checked separately; it is always written together
			// with lastCheckpoint in both spawn and saved-checkpoint paths.
			cameraPivot.position = GameManager.lastCameraCheckpoint.position;
			cameraPivot.rotation = GameManager.lastCameraCheckpoint.rotation;
		}
		
		// Refresh the minimap after the jump so it does not stay at the old position.
		minimapCameraScript.MoveMinimap();
		minimapIconScript.rotateIcon ();
	}
	
	public void moveToSpawnPoint ()
	{
		// The named spawn objects are looked up once; after a scene change the cached reference is
		// reused while it is non-null.
		if(SpawnPoint == null)
		{
			SpawnPoint = GameObject.Find ("Spawn Point");
			SpawnCameraPoint = GameObject.Find ("Spawn Camera Point");
		}
		
		
		Transform SpawnTransform = SpawnPoint.transform;
		Transform SpawnCameraTransform = SpawnCameraPoint.transform;
		
		transform.position = SpawnTransform.position;
		transform.rotation = SpawnTransform.rotation;
		
		cameraPivot.position = SpawnCameraTransform.position;
		cameraPivot.rotation = SpawnCameraTransform.rotation;
		
		// Spawning counts as reaching a checkpoint, so a later death returns here.
		GameManager.lastCheckpoint = SpawnTransform;
		GameManager.lastCameraCheckpoint = SpawnCameraTransform;
		
		// Only a fresh, unsaved game forgets the saved checkpoint id; a loaded game keeps it for
		// paramsLevel.
		if(gameController != null && gameController.getSavedGame() == false)
		{
			GameManager.checkpointToLoad = 0;
		}
	}
	
	public void moveToCheckpointSaved ()
	{
		GameObject CheckpointsParent = GameObject.Find ("Checkpoints");
		if(CheckpointsParent != null)
		{
			Transform checkpointsTr = CheckpointsParent.GetComponent <Transform> ();
			
			if(checkpointsTr != null)
			{
				// Each child of "Checkpoints" must carry a Checkpoint component, and its first
				// child is the matching camera position.
				foreach (Transform checkpointTr in checkpointsTr)
				{
					Checkpoint checkpoint = checkpointTr.GetComponent <Checkpoint> ();
			
					// The first checkpoint whose id matches checkpointToLoad wins; if none match,
					// the player stays where moveToSpawnPoint put them.
					if(checkpoint.checkpointId == GameManager.checkpointToLoad)
					{						
						transform.position = checkpointTr.position;
						transform.rotation = checkpointTr.rotation;
						
						GameManager.lastCheckpoint = checkpointTr;
						GameManager.lastCameraCheckpoint = checkpointTr.GetChild (0).GetComponent <Transform> ();
						
						cameraPivot.position = GameManager.lastCameraCheckpoint.position;
						cameraPivot.rotation = GameManager.lastCameraCheckpoint.rotation;
						break;
					}
				}
			}
		}
	}
	
	void OnLevelWasLoaded(int level)
	{
		// Unity calls this after each scene load; the scene index goes straight to paramsLevel.
		paramsLevel (level);
	}
	
	public void paramsLevel(int level)
	{
		// -1 lets callers reuse the index stored by WhenLevelLoads instead of passing one.
		if(level == -1)
		{
			level = WhenLevelLoads.levelLoaded;
		}
		
		// Only scene indices above 2 are set up as gameplay levels; lower indices leave cameras
		// and position untouched.
		if(level > 2)
		{
			Shader.WarmupAllShaders();
			
			//Set player position and camera to spawn position
			moveToSpawnPoint ();
			
			mainCameraObj.enabled = true;
			cameraUI.enabled = true;
			
			cameraCollisionsScript.enabled = true;
			
			// moveToSpawnPoint already set lastCheckpoint; this repeats it whenever the spawn
			// object was found.
			if(SpawnPoint != null)
			{
				GameManager.lastCheckpoint = SpawnPoint.transform;
			}
			
			//If its not the loading level, reset left Joystick (tapCount = 0)
			if(level > 3)
			{
				moveJoystick.Restart ();
				moveJoystick.tapCount = 0;
				
				minimapCameraScript.MoveMinimap();
				minimapIconScript.setVariables();
				minimapIconScript.rotateIcon ();
			}
			
			// Each level gets the same distance for layer culling and the far clip plane, for
			// example level 7 gets 300 and level 3 gets 55 plus a 0.75 step offset.
			switch(level)
			{
				//OnTown
				case 3 : controller.stepOffset = 0.75f;
						 changeCameraCulling (55);
						 changeCameraFarClipPlane (55);
						 
						 break;
						 
				//OnDungeon One
				case 4 : changeCameraCulling (160);
						 changeCameraFarClipPlane (160);
						 break;
						 
				//OnOverworldOne
				case 5 : changeCameraCulling (120);
						 changeCameraFarClipPlane (120);
						 break;
						 
				//OnOverworldTwo
				case 6 : changeCameraCulling (120);
						 changeCameraFarClipPlane (120);
						 break;
						 
				//OnDungeonTwo
				case 7 : changeCameraCulling (300);
						 changeCameraFarClipPlane (300);
						 break;
						 
				//OnVillage
				case 8 : changeCameraCulling (200);
						 changeCameraFarClipPlane (200);
						 break;
			}
			
			// A loaded game with a stored checkpoint id above 0 overrides the spawn position set
			// earlier.
			if(gameController != null && gameController.getSavedGame () && GameManager.checkpointToLoad > 0)
			{
				moveToCheckpointSaved ();
			}
		}
	}
	
	public float getWeaponDamage ()
	{
		// Base damage is the strength stat; divine strength multiplies it before any crit bonus is
		// added.
		float damageWeapon = GameManager.playerStrength;
						
		if(mHealth.iveDivineStrength ())
		{
			damageWeapon = damageWeapon * divineStrengthMultiplier;
		}
		
		// Int Range excludes the upper bound, so the roll is 1..299 and a dexterity of 20 crits on
		// 20 of 299 rolls; with strength 10, divine strength and a crit, damage is 10 * 2 + 20 / 2
		// + 5 = 35.
		int critRandom = UnityEngine.Random.Range (1, 300);
		if(critRandom <= GameManager.playerDexterity)
		{
			damageWeapon = damageWeapon + (GameManager.playerDexterity / 2) + 5;
		}
		
		return damageWeapon;
	}

	void Awake()
	{
		// The player object persists across scene loads, which is why scene references are rebound
		// in reAssignGameObjects.
		DontDestroyOnLoad (this);
		
		//Assign variables
		thisTransform = transform;
		controller = GetComponent<CharacterController>();
		
		ancientPowerCameraObj = ancientPowerCamera.GetComponent <Camera>();
		ancientPowerCameraScript = ancientPowerCamera.GetComponent <CameraAncientPower>();
				
		mHealth = GetComponent<MyHealth>();
		
		// The last index, not the length, because getHit wraps once lastSFXGetHit reaches it.
		totalSFXGetHit = SFXGetHit.Length -1 ;
		
		// WhenLevelLoads is optional; every use of gameController checks it for null.
		GameObject WhenLevelLoadsObject = GameObject.FindGameObjectWithTag ("GameController");
		if(WhenLevelLoadsObject != null)
		{
			gameController = WhenLevelLoadsObject.GetComponent <WhenLevelLoads>();
		}

		howManyExperienceLevels = experienceLevels.Length;
	}
	
	void Start()
	{
		playerState = state.idle;
		
		// Starting at the current time means the very first hit, at a later time, is always
		// allowed to cause damage.
		lastTimeReceivedDamage = Time.time;
		
		// Defense reductions are cached once here; they go stale if playerDefense changes without
		// another call.
		calculatePlayerDefenseReduction ();
	}
	
	public Camera getMainCameraObj () 
	{
		return mainCameraObj;
	}
	
	public Camera getHeadCameraObj () 
	{
		return headCameraObj;
	}
	
	public Camera getUICameraObj () 
	{
		return cameraUI;
	}
	
	public void reAssignGameObjects ()
	{
		// Runs its lookups only once per session; the persistent player keeps these references
		// afterwards.
		if(alreadyReassigned)
			return;
		
		gameManagerScript = GameManager.thisTransform.GetComponent <GameManager>();
		
		mainCameraObj = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		// cameraPivot is rebound to the scene's main camera transform, replacing any inspector
		// value.
		cameraPivot = mainCameraObj.transform;
		
		cameraUI = GameObject.Find ("UI Camera").GetComponent <Camera>();
		
		cameraCollisionsScript = mainCameraObj.GetComponent <CameraCollisions> ();
		
		cameraDeathScript = mainCameraObj.GetComponent <CameraDeath>();
		
		headCameraObj = headCamera.GetComponent<Camera> ();
		headCameraScript = headCamera.GetComponent <CameraHead> ();
		
		minimapIcon = GameObject.Find ("Player icon").transform;
		if(minimapIcon != null)
		{
			minimapIconScript = minimapIcon.GetComponent <MinimapIconRotate> ();
		}
		
		minimapCamera = GameObject.Find ("new Minimap Camera").transform;
		minimapCameraScript = minimapCamera.GetComponent <newMinimapCamera> ();
		
		spellManagerGameObject = GameObject.Find ("Spell Manager");
		
		if(spellManagerGameObject != null)
		{
			mSpell = spellManagerGameObject.GetComponent <SpellManager>();
		}
		
		addLayersAnimations ();
		
		// The buttons and touch pads are searched by tag and name only when the inspector left
		// them unset, and then the head camera is given the new right pad.
		if(attackButton == null)
		{
			attackButton = GameObject.FindGameObjectWithTag ("GUIAttackButton").GetComponent <UIButton>();
			blockButton = GameObject.FindGameObjectWithTag ("GUIBlockButton").GetComponent <UIButton>();
			magicButton = GameObject.FindGameObjectWithTag ("GUICastButton").GetComponent <UIButton>();
	
			moveJoystick = GameObject.Find ("LeftTouchPad").GetComponent <Joystick>();
			cameraHeadJoystick = GameObject.Find ("RightTouchPad").GetComponent <Joystick>();
		
			headCameraScript.reAssignJoystick (cameraHeadJoystick);
		}
		
		// Registering the delegates here is tied to the alreadyReassigned guard, so each handler
		// is added once.
		attackButton.AddInputDelegate(parseAttackButton); 
		magicButton.AddInputDelegate(parseMagicButton); 
		blockButton.AddInputDelegate(parseBlockButton); 
		
		attackButton.SetColor(alphaColor);
		magicButton.SetColor(alphaColor);
		blockButton.SetColor(alphaColor);
		
		ancientPowerPanelManager = GameObject.Find ("Ancient Power Manager").GetComponent <UIPanelManager>();
		divineStrengthPanelManager = GameObject.Find ("Divine Strength Manager").GetComponent <UIPanelManager>();
		
		mHealth.healthBar = GameObject.FindGameObjectWithTag ("GUIHealthBar").GetComponent<UIProgressBar>();
		mHealth.manaBar = GameObject.FindGameObjectWithTag ("GUIManaBar").GetComponent<UIProgressBar>();
		
		levelHUDTransform = GameObject.Find ("Player Level HUD").GetComponent <Transform>();
		
		// The persistent GameManager values become the starting health and mana in the new scene's
		// bars.
		mHealth.setHealth (GameManager.health);
		mHealth.setMana (GameManager.mana);
		
		languageButtons lButtons = GameObject.Find ("Spanish Translations").GetComponent <languageButtons>();
		
		lButtons.doTranslations();
		
		pauseMenuScript = GameObject.Find ("PauseFunctions").GetComponent <pauseMenuFunctions>();
		levelHUD = GameObject.Find ("Player Level HUD").GetComponent <SpriteText>();
		panelText = GameObject.Find ("PText").GetComponent <UIPanelManager>();
		
		fadeCameraScript = GameObject.Find ("Fade Script").GetComponent <FadeScript>();
		
		panelLevelUp = GameObject.Find ("Level Up Text").GetComponent <UIPanelManager>();
		levelUpNumber = GameObject.Find ("Level Number").GetComponent <SpriteText>();
		
		musicControllerObject = GameObject.Find ("Music Manager").GetComponent <Transform>();
		musicControllerScript = musicControllerObject.GetComponent <MusicController>();
		
		panelHitPoints = GameObject.Find ("Hit points").GetComponent <UIPanelManager>();
		spriteHitPoints = GameObject.Find ("Hit text").GetComponent <SpriteText>();
		
		panelBackground = GameObject.Find ("Panel Background").GetComponent <UIPanelManager>();
		panelModalWindow = GameObject.Find ("Help Panel Manager").GetComponent <UIPanelManager>();
		
		modalWindowTitle = GameObject.Find ("Title Modal").GetComponent <SpriteText>();
		modalWindowDescription = GameObject.Find ("Description Modal").GetComponent <SpriteText>();
		
		modalWindowIcon = GameObject.Find ("New Spell Icon").GetComponent <UIButton>();
		modalWindowIconText = GameObject.Find ("New Spell Text").GetComponent <SpriteText>();
		
		overlayCamera = GameObject.Find ("Overlay Camera").GetComponent <Camera>();
		
		dialogPanelManager = GameObject.Find ("Dialog Manager").GetComponent <UIPanelManager>();
		
		levelHUD.Text = GameManager.playerLevel.ToString();
		
		arrowIcon = GameObject.Find ("Arrow Icon").GetComponent <UIButton>();
		
		// Two-digit levels need the HUD number shifted; addExperience does the same when level 9
		// rises to 10.
		if(GameManager.playerLevel > 9)
		{
			fixPlayerLevelHUDPosition();
		}
		
		alreadyReassigned = true;
	}
	
	/// <summary>
	/// Only the listed layer indices get the new distance; every other entry stays at 0 and falls
	/// back to the far clip plane.
	/// </summary>
	public void changeCameraCulling (int max)
	{
		cameraDistances [0] = max;
		cameraDistances [8] = max;
		cameraDistances [12] = max;
		cameraDistances [14] = max;
		cameraDistances [22] = max;
		cameraDistances [23] = max;
		cameraDistances [26] = max;
		cameraDistances [27] = max;
		
		// All three cameras share the same array, so one call keeps main, head and ancient power
		// views consistent.
		mainCameraObj.layerCullDistances = cameraDistances;
		headCameraObj.layerCullDistances = cameraDistances;
		ancientPowerCameraObj.layerCullDistances = cameraDistances;
	}

	/// <summary>
	/// The ancient power camera keeps its own far clip plane; only main and head cameras change.
	/// </summary>
	public void changeCameraFarClipPlane(int max)
	{
		mainCameraObj.farClipPlane = max;
		headCameraObj.farClipPlane = max;	
	}

	void fixPlayerLevelHUDPosition ()
	{
		Vector3 newPos = levelHUDTransform.localPosition;
		// Moves the level text left so a second digit fits in the HUD slot.
		newPos.x = -0.01f;
		levelHUDTransform.localPosition = newPos;
	}
	
	public int getPlayerExperienceNextLevel () 
	{
		// Array index playerLevel - 1 holds the total needed to leave the current level; level 1
		// reads index 0.
		return experienceLevels [GameManager.playerLevel - 1];
	}
	
	IEnumerator touchSkillPointsHint ()
	{
		// Waits 2 s before the hint so the level-up panel shows first.
		yield return new WaitForSeconds (2f);
		
		arrowIcon.Hide (false);
		
		string titleHint;
		string descriptionHint;
		
		if(GameManager.SPANISH)
		{
			titleHint = "Consejo";
			descriptionHint = "Toca este icono para repartir tus puntos de habilidad";
		}
		else
		{
			titleHint = "Hint";
			descriptionHint = "Touch this icon to manage your skill points";
		}
		
		// If another overlay is open, showModalWindow drops the hint while the arrow icon still
		// shows.
		showModalWindow (titleHint, descriptionHint);
		
		yield return new WaitForSeconds (30);
		
		// The arrow is hidden after 30 s unless something else hid it first.
		if(!arrowIcon.IsHidden ())
		{
			arrowIcon.Hide (true);
		}
	}

	public void addExperience (int howMuch)
	{
		// Dead players and players at maxLevel gain no experience at all, not even the running
		// total.
		if(!imDead && GameManager.playerLevel != GameManager.maxLevel)
		{
			int level = GameManager.playerLevel - 1;
			// Experience is cumulative: the total including this award is compared, and the award
			// is added to GameManager.experience afterwards whether or not a level is gained.
			int total = GameManager.experience + howMuch;
			
			// At most one level is gained per call; an award past two thresholds levels up once
			// now and again on the next award.
			if(level < howManyExperienceLevels && total >= experienceLevels[level])
			{
				//Fix player level HUD position
				if(GameManager.playerLevel == 9)
				{
					fixPlayerLevelHUDPosition();
				}
				
				GameManager.playerLevel ++;
				
				string levelStr = GameManager.playerLevel.ToString ();
				
				// Each level grants 2 physic points and 1 magic point; reaching level 20 grants
				// one extra magic point.
				GameManager.physicPoints += 2;
				GameManager.magicPoints ++;
				
				if(GameManager.playerLevel == 20)
				{
					GameManager.magicPoints ++;
				}
				
				levelUpNumber.Text = "-" + levelStr + "-";
				
				levelHUD.Text = levelStr;
				
				if(levelUpSFX != null)
					AudioSource.PlayClipAtPoint (levelUpSFX, thisTransform.position);
				
				trPrefabLevelUp = Instantiate (prefabLevelUp, thisTransform.position, thisTransform.rotation) as Transform;
				
				panelLevelUp.BringIn ("Level Up Panel");
				
				StartCoroutine ("dismissLevelUpPanel");
				
				// playerLevel is an int, so this is integer division: reaching level 3 adds 30 / 5
				// = 6 health and 30 / 4 = 7 mana (7.5 truncated), to both the maximum and current
				// values.
				float newHealthMana = (GameManager.playerLevel * 10) / 5;
				mHealth.addMaxHealth (newHealthMana);
				mHealth.addHealth (newHealthMana);
				
				newHealthMana = (GameManager.playerLevel * 10) / 4;
				mHealth.addMaxMana (newHealthMana);
				mHealth.addMana (newHealthMana);
				
				// The skill points hint runs once, on reaching level 2.
				if(GameManager.playerLevel == 2)
				{
					StartCoroutine ("touchSkillPointsHint");
				}
				
			}
			
			GameManager.experience += howMuch;
			
		}
		
	}
	
	IEnumerator dismissLevelUpPanel () 
	{
		// Hides the panel and removes the level-up effect 4 s after it appeared.
		yield return new WaitForSeconds (4);
		panelLevelUp.Dismiss ();
		if(trPrefabLevelUp != null)
		{
			Destroy (trPrefabLevelUp.gameObject);
		}
	}
	
	public void instantKill ()
	{
		mHealth.instantKill ();
	}
	
	public void GameOver ()
	{
		// imDead makes game over run once; later calls do nothing until Reset clears it.
		if(!imDead)
		{
			imDead = true;
			
			// Shields are stopped before destroyShieldBall so a pending cast cannot re-create one
			// after death.
			StopCoroutine ("castShield");
			StopCoroutine ("castShieldGreen");
			
			destroyShieldBall ();
			// Picks die1 or die2 with equal odds, since Range(0, 100) yields 0..99.
			int die = Random.Range (0, 100);		
			if(die < 50)
			{
				animation.CrossFade ("die1");
			}
			else
			{
				animation.CrossFade ("die2");
			}
			
			AudioSource.PlayClipAtPoint (SFXDie, thisTransform.position, SFXVolume);
			musicControllerScript.playMusic (3);
			
			// The spell target marker is hidden and the view is forced to the main camera, where
			// CameraDeath takes over.
			targetSpell.renderer.enabled = false;
			headCameraScript.enabled = false;
			
			cameraCollisionsScript.enabled = false;
			
			headCameraObj.enabled = false;
			mainCameraObj.enabled = true;
			
			cameraDeathScript.enabled = true;
			fadeCameraScript.DeathPanelFadeIn ();
			
			// Disabling this component stops Update, so no input or movement is processed until it
			// is enabled again.
			enabled = false;
		}
	}
	
	public void Reset ()
	{
		// Returns cameras to normal play and refills health and mana from GameManager's maxima.
		cameraDeathScript.enabled = false;
		
		mainCameraObj.enabled = true;
		cameraCollisionsScript.enabled = true;
		
		headCameraObj.enabled = false;
		mHealth.enabled = true;
		
		mHealth.setShield (false);
		mHealth.setHealth (GameManager.maxHealth);
		mHealth.setMana (GameManager.maxMana);
		
		// The target marker is shown again only when the selected spell uses a ground target.
		targetSpell.renderer.enabled = mSpell.isCurrentSpellTarget ();
		
		imDead = false;
		playerState = state.idle;
		
		animation.Stop ();
		animation.Play ("idle1");
		
		musicControllerScript.playBackgroundMusic();
		
		minimapCameraScript.MoveMinimap();
		minimapIconScript.rotateIcon();
	}
	
	public void getHit ()
	{
		//No esta bloqueando y por ello puede recibir danno
		if(!imBlocking ())
		{
			animation.CrossFade ("takingHit");
			
			AudioSource.PlayClipAtPoint (SFXGetHit [lastSFXGetHit], thisTransform.position, SFXVolume);
				
			// Hit sounds play in round-robin order: with 3 clips, indices go 0, 1, 2, 0, and so
			// on.
			if(lastSFXGetHit == totalSFXGetHit)
			{
				lastSFXGetHit = 0;
			}
			else
			{
				lastSFXGetHit ++;	
			}
		}
	}
	
	public float getDivineStrengthMultiplier ()
	{
		return divineStrengthMultiplier;
	}
	
	public float getAncientPowerMultiplier ()
	{
		return ancientPowerMultiplier;
	}
	
	public void setDivineStrengthMultiplier (float newValue)
	{
		divineStrengthMultiplier = newValue;
	}
	
	public void setAncientPowerMultiplier (float newValue)
	{
		ancientPowerMultiplier = newValue;
	}
	
	public int getPlayerDefense ()
	{
		return GameManager.playerDefense;
	}

	IEnumerator retroceso ()
	{
		// Waits 0.1 s, then pushes the player backwards at run speed for two frames.
		yield return new WaitForSeconds(.1f);
		int frames = 0;
		while(frames < 2)
		{
			Vector3 backDirection = thisTransform.TransformDirection(Vector3.forward * -1);
			controller.SimpleMove(backDirection * speed);
			frames ++;
			yield return null;
		}
	}
	
	public void setHealthValue (float howMuch)
	{
		mHealth.setHealthValue (howMuch);
	}
	
	public void setManaValue (float howMuch)
	{
		mHealth.setManaValue (howMuch);
	}

	public void addHealth (float howMuch)
	{
		mHealth.addHealth (howMuch);
	}
	
	public void addMana (float howMuch)
	{
		mHealth.addMana (howMuch);
	}
	
	public void delHealth (float howMuch)
	{
		mHealth.delHealth (howMuch);
	}
	
	public void showBlood (Vector3 position, Quaternion rotation)
	{		
		// Blood respects the GameManager.blood setting and is skipped while blocking.
		if(GameManager.blood && !imBlocking ())
		{	
			PoolManager.Pools["Effects"].Spawn (gameManagerScript.randomRedBlood(), position, rotation);
		}
	}
	
	public void calculatePlayerDefenseReduction ()
	{
		// playerDefense is an int, so blocking uses integer division: defense 10 gives a 65 / 60 ≈
		// 1.08 reduction normally and 40 / 6 = 6 while blocking.
		playerDefenseReduction = (GameManager.playerDefense * 0.65f) / 6;
		
		playerBlockingReduction = (GameManager.playerDefense * 4) / 6;
	}
	
	public void getEnemyHit (float howMuch, Vector3 position, Quaternion rotation)
	{
		//Do not calculate the same hit twice and don't make particles when ancientPowerCamera enabled
		if(!imDead && !ancientPowerCameraObj.enabled)
		{			
			PoolManager.Pools["Effects"].Spawn (gameManagerScript.getRandomHit (), position, rotation);
		
			float nowTime = Time.time;
			
			// Only one hit per canReceiveDamageAfter window does damage; the impact effect still
			// spawns for every call.
			if(nowTime > lastTimeReceivedDamage)
			{
				lastTimeReceivedDamage = nowTime + canReceiveDamageAfter;
				
				//Usa un shield y por ello sufre menos danno
				if(imBlocking ()) 
				{
					// Example with defense 10 and a 15-point hit: 15 - 6 = 9 while blocking, 15 -
					// 1.08 ≈ 13.9 otherwise; a result of 0 or less deals no damage.
					howMuch = howMuch - playerBlockingReduction;
				}
				else
				{
					howMuch = howMuch - playerDefenseReduction;	
				}
		
				if(howMuch>0)
				{
					mHealth.delHealth (howMuch);
				}
			}
		}
	}

	public void showHitPoints (bool enemyKilled)
	{
		float nowTime = Time.time;
		
		// Any pending dismissal is cancelled so a running combo stays visible.
		StopCoroutine ("delayDismissHitPoints");
		
		// A hit within 1.5 s of the last one, or the first hit after the counter was reset to 0,
		// extends the combo; a later hit restarts it at 1.
		if((nowTime - lastHit <= 1.5f) || currentHitPoints == 0)
		{
			lastHit = Time.time;
			
			currentHitPoints ++;
			
			if(currentHitPoints < 2)
			{
				spriteHitPoints.Text = "1 hit";
			}
			else
			{
				// A kill replaces the counter with an exclamation picked at random from the list.
				if(enemyKilled)
				{
					switch (Random.Range (1, 8))
					{
						case 1: 
							spriteHitPoints.Text = "Nice!";
							break;
						
						case 2: 
							spriteHitPoints.Text = "Good!";
							break;
						
						case 3: 
							spriteHitPoints.Text = "Yes!";
							break;
						
						case 4: 
							spriteHitPoints.Text = "Killer!";
							break;
							
						case 5: 
							spriteHitPoints.Text = "Yeah!";
							break;
						
						case 6: 
							spriteHitPoints.Text = "Fuck yeah!";
							break;
						
						case 7: 
							spriteHitPoints.Text = "Superb!";
							break;
						
						case 8: 
							spriteHitPoints.Text = "Awesome!";
							break;
						
						default: 
							spriteHitPoints.Text = "Nice!";
							break;
					}
				}
				else
				{
					spriteHitPoints.Text = currentHitPoints.ToString () + " hits";
					
					// Checked from 20 down to 5 so the largest matching milestone wins: 40 shows
					// Awesome, 30 shows Perfect, 10 shows Master and 25 shows Combo.
					if(currentHitPoints % 20 == 0)
					{
						spriteHitPoints.Text = "Awesome!";
					}
					else
					{
						if(currentHitPoints % 15 == 0)
						{
							spriteHitPoints.Text = "Perfect!";
						}
						else
						{
							if(currentHitPoints % 10 == 0)
							{
								spriteHitPoints.Text = "Master!";
							}
							else
							{
								if(currentHitPoints % 5 == 0)
								{
									spriteHitPoints.Text = "Combo!";
								}
							}
						}
					}
				}
				
			}
			
			// Dismissing first restarts the panel's entrance so each hit replays it.
			panelHitPoints.DismissImmediate();
			
			panelHitPoints.BringIn ("Panel Hit Points");
			
			StartCoroutine ("delayDismissHitPoints");
			
		}
		else
		{
			lastHit = Time.time;
			
			currentHitPoints = 1;
			spriteHitPoints.Text = "1 hit";
			
			panelHitPoints.DismissImmediate();
			
			panelHitPoints.BringIn ("Panel Hit Points");
			
			StartCoroutine ("delayDismissHitPoints");
		}
	}
	
	IEnumerator delayDismissHitPoints ()
	{
		// Three seconds without a hit resets the counter, so the next hit starts again at 1.
		yield return new WaitForSeconds (3);
		
		currentHitPoints = 0;
		
		panelHitPoints.Dismiss();
	}
	
	private void parseAttackButton(ref POINTER_INFO ptr)
	{
		// Touch input is ignored while paused or during the ancient power cinematic.
		if(!GameManager.gamePaused && !ancientPowerCameraObj.enabled)
		{
			// A press triggers the attack; dragging or holding keeps the button opaque, and any
			// other event, such as release, fades it back.
			if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
			{
				attackButton.SetColor (normalColor);
				touchAttackButton();
			}
			else
			{
				if(ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE)
				{
					attackButton.SetColor (normalColor);
				}
				else
				{
					attackButton.SetColor (alphaColor);
				}
			}
		}
	}
	
	public void playAnimation (string animString)
	{
		animation.CrossFade (animString);
	}
	
	private void parseBlockButton(ref POINTER_INFO ptr)
	{
		if(!GameManager.gamePaused && !ancientPowerCameraObj.enabled)
		{
			if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
			{
				blockButton.SetColor(normalColor);
				// A new block starts only when no block is already playing, no spell is being cast
				// and the player is alive.
				if(!animation.IsPlaying ("staffBlock") && !imCastingSpell () && !imDead)
				{
					if(!iveDivineStrength ())
					{
						StartCoroutine ("flashStaff");
					}

					// The trail coroutines are stopped before restarting so an earlier one cannot
					// switch the trail off in the middle of this block.
					StopCoroutine ("showWeaponTrail");
					StopCoroutine ("blockWeaponTrail");
						
					StartCoroutine ("blockWeaponTrail");
					animation.CrossFade ("staffBlock");
					
					AudioSource.PlayClipAtPoint (SFXAttackBlock, thisTransform.position, SFXVolume);
				}
			}
			else
			{
				if(ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE)
				{
					blockButton.SetColor (normalColor);
				}
				else
				{
					blockButton.SetColor (alphaColor);
				}
			}
		}
	}
	
	private void parseMagicButton(ref POINTER_INFO ptr)
	{
		if(!GameManager.gamePaused && !ancientPowerCameraObj.enabled)
		{
			if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
			{
				magicButton.SetColor(normalColor);
				touchMagicButton ();
			}
			else
			{
				if(ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE)
				{
					magicButton.SetColor (normalColor);
				}
				else
				{
					magicButton.SetColor (alphaColor);
				}
			}
		}
	}
	
	IEnumerator flashStaff()
	{
		// Flashes the staff for 1 s; callers skip it when divine strength already keeps the
		// emitter on.
		divineStrengthEmitter.emit = true;
		yield return new WaitForSeconds (1f);
		divineStrengthEmitter.emit = false;
	}
	
	IEnumerator delayedDivineStrengthEmission ()
	{
		yield return new WaitForSeconds (0.6f);
		// Turns emission on for the whole divine strength buff; divineStrengthEffect turns it off
		// when the buff ends.
		divineStrengthEmitter.emit = true;
	}
			
	IEnumerator divineStrengthEffect()
	{
		attackButton.SetColor(alphaColor);
		animation.CrossFade ("magicHelixSpell");
		
		StartCoroutine ("delayedDivineStrengthEmission");
		
		ancientPowerCameraObj.enabled = true;
		mainCameraObj.enabled = false;
		
		ancientPowerCameraScript.enabled = true;
		
		yield return new WaitForSeconds (0.3f);
		
		// WaitForSeconds runs in scaled time, so at timeScale 0.1 the 0.15 s wait below lasts
		// about 1.5 s of real time.
		Time.timeScale = 0.1f;
		
		Vector3 newPosition = new Vector3 (
												thisTransform.position.x,
												thisTransform.position.y + 1,
												thisTransform.position.z
											);
		// Expects prefabAncientPower to hold at least seven emitters, spawned together one unit
		// above the player.
		for(int i = 0; i < 7; i ++)
		{
			PoolManager.Pools["AncientPower"].Spawn (prefabAncientPower[i], newPosition, thisTransform.rotation);
		}
		
		yield return new WaitForSeconds (0.15f);
		
		Time.timeScale = 1;
		
		mainCameraObj.enabled = true;
		ancientPowerCameraObj.enabled = false;
		
		ancientPowerCameraScript.enabled = false;
		
		divineStrengthPanelManager.BringIn ("Divine Strength");
		
		// The buff flag in MyHealth is cleared only after the full duration; randomDivineStrength
		// will not roll again until then.
		yield return new WaitForSeconds (divineStrengthDuration);
		
		mHealth.setDivineStrength (false);
		divineStrengthPanelManager.Dismiss();
		
		divineStrengthEmitter.emit = false;
	}
	
	IEnumerator ancientPowerEffect()
	{
		//Cambio de color en el boton
		magicButton.SetColor(alphaColor);
		//Cambio de camaras
		ancientPowerCameraObj.enabled = true;
		mainCameraObj.enabled = false;
		//Activo el script de la camara ancientPower mientras dura el efecto
		ancientPowerCameraScript.enabled = true;
		//Espero antes de crear el efecto
		yield return new WaitForSeconds (0.3f);
		//Ralentizo el tiempo
		Time.timeScale = 0.1f;
		//Creo el efecto
		Vector3 newPosition = new Vector3 (
												thisTransform.position.x,
												thisTransform.position.y + 1,
												thisTransform.position.z
											);
		for(int i = 0; i < 7; i ++)
		{
			PoolManager.Pools["AncientPower"].Spawn (prefabAncientPower[i], newPosition, thisTransform.rotation);
		}
		yield return new WaitForSeconds (0.15f);
		//Tiempo normal
		Time.timeScale = 1;
		//Cambio de camaras devuelta
		mainCameraObj.enabled = true;
		ancientPowerCameraObj.enabled = false;
		//Desactivo los scripts de este modo
		ancientPowerCameraScript.enabled = false;
		//Coloco el boton de ancientPower
		ancientPowerPanelManager.BringIn ("Ancient Power");
		yield return new WaitForSeconds (ancientPowerDuration);
		// Clearing the flag ends the shortened cast delays and the alternate cast animations.
		mHealth.setAncientPower (false);
		//Quito el boton de ancientPower
		ancientPowerPanelManager.Dismiss ();
	}
	
	public bool iveAncientPower ()
	{
		return mHealth.iveAncientPower ();
	}
	
	public float getShieldDamageReduction ()
	{
		return mSpell.getSpellDamage ("Shield");
	}
	
	public bool iveDivineStrength ()
	{
		return mHealth.iveDivineStrength ();
	}
	
	private void randomDivineStrength ()
	{
		if(!iveDivineStrength ())
		{
			// Range(0, 200) yields 0..199, so dexterity 20 triggers on 21 of 200 rolls; the roll
			// happens on every imAttacking call made during an attack.
			int crit = UnityEngine.Random.Range (0, 200);
			if(crit <= GameManager.playerDexterity)
			{
				mHealth.setDivineStrength (true);
				// The large trail replaces any short attack or block trail that is currently
				// running.
				StopCoroutine ("blockWeaponTrail");
				StopCoroutine ("showWeaponTrail");
				StopCoroutine ("largeWeaponTrail");
				StartCoroutine ("largeWeaponTrail");
				StartCoroutine ("divineStrengthEffect");
			}
		}
	}
	
	private void randomAncientPower ()
	{
		if(!iveAncientPower ())
		{
			// Range(0, 100) yields 0..99, so a faith of 10 triggers on 11 of 100 casts.
			int crit = UnityEngine.Random.Range (0, 100);
			if(crit <= GameManager.playerFaith)
			{
				mHealth.setAncientPower (true);
				StartCoroutine ("ancientPowerEffect");
			}
		}
	}

	private void touchMagicButton ()
	{
		// Only raises the flag; mana, cast checks and spell choice happen in playerAnimations.
		buttonMagic = true;
	}
	
	private void touchAttackButton ()
	{
		if(!imCastingSpell ())
		{
			// A new coroutine is started per press, but attackCoolDown itself does nothing while
			// attackCD is set.
			StartCoroutine (attackCoolDown ());
		}
	}
	
	private void addLayersAnimations ()
	{
		// Higher layers override lower ones, so attacks, blocks and hits on layer 2 play over
		// running or walking on layer 0.
		animation["dodgeToLeft"].layer = 2;
		animation["dodgeToRight"].layer = 2;
		animation["duckBelowSwing"].layer = 1;
		//Se reproducen de forma simultanea con correr o caminar
		animation["attack1"].layer = 2;
		animation["attack2"].layer = 2;
		animation["attack3"].layer = 2;
		animation["runAttack1"].layer = 2;
		animation["runAttack2"].layer = 2;
		animation["runAttack3"].layer = 2;
		animation["takingHit"].layer = 2;
		animation["staffBlock"].layer = 2;
		
		//Nivel alto, siempre tienen que sonar
		animation["magicLightSpell"].layer = 3;
		animation["magicShootStright"].layer = 3;
		animation["drinkingPotion"].layer = 3;
		animation["spellCast1"].layer = 3;
		animation["spellCast2"].layer = 3;
		animation["spellCast3"].layer = 3;
		animation["spellCast4"].layer = 3;
		animation["fireballSpell"].layer = 3;
		animation["staffEarthquakeSpell"].layer = 3;
		animation["buffSpell1"].layer = 3;
		animation["buffSpell2"].layer = 3;
		
		animation["magicHelixSpell"].layer = 4;
		
		animation["die1"].layer = 10;
		animation["die2"].layer = 10;
	}
	
	void OnTriggerStay (Collider coli)
	{
		//enemyAttacking  enemyBlocking  BossBlocking
		int layer = coli.gameObject.layer;
		
		// Layers 12 and 14 are the enemy attacking and blocking layers from the comment above; an
		// inactive collider clears the block.
		if(layer == 12 || layer == 14) //enemyAttacking  enemyBlocking
		{
			if (coli.gameObject.active == false)
			{
				someoneBlocking = false;
				
			}
			else
			{
				enemyBlocking = coli.transform;
				Vector3 direction = (coli.transform.position - thisTransform.position);
				float angle = 0;
				
				//Si estas haciendo el gesto de correr hacia atras, mides el angulo respecto a (transform.forward * -1)
				 
				if (playerState.Equals (state.walkingBack))
				{
					angle = Vector3.Angle (direction, (thisTransform.forward * -1));
				}
				else
				{
					angle = Vector3.Angle (direction, (thisTransform.forward));
				}
				
				// Enemies within 60 degrees of the movement direction block it; those further to
				// the side do not.
				if(angle > 60)
				{
					someoneBlocking = false;
				}
				else
				{
					someoneBlocking = true;
				}
			}
		}
		else
		{
			if(layer == 22) //BossBlocking
			{
				someoneBlocking = false;
			}
		}
	}
	
	/// <summary>
	/// Leaving an enemy trigger always releases the block, whatever its angle was.
	/// </summary>
	void OnTriggerExit (Collider coli)
	{
		int layer = coli.gameObject.layer;
		
		if(layer == 12 || layer == 14) //enemyAttacking  enemyBlocking
		{
			someoneBlocking = false;
		}
	}
	
	IEnumerator checkEnemyDistance ()
	{
		// Update starts this every frame, so combatMode follows the enemy check taken 8 s after
		// each start.
		yield return new WaitForSeconds (8);
		
		// Any collider on enemyLayer within enemyCheckRadius switches the idle animation to the
		// combat stance.
		if(Physics.CheckSphere (thisTransform.position, enemyCheckRadius, enemyLayer)) 
		{
			combatMode = true;
		}
		else
		{
			combatMode = false;
		}
			
	}

	public void setCombatMode (bool activate)
	{
		combatMode = activate;
	}
	
	//Falling
	void OnControllerColliderHit (ControllerColliderHit colliderHit)
	{
		// Landing is handled only for falls that checkFalling started and only on colliders in
		// layers 8 or 17.
		if(playerState == state.falling)
		{
			if(colliderHit.gameObject.layer == 8 || colliderHit.gameObject.layer == 17)
			{
				// Drops under 6 units are free; falling from y 20 to y 5 costs 15 health on
				// normal, 30 on hard, and kills on hardcore or heroic.
				float fallingHeight = vectorFalling.y - thisTransform.position.y;
				
				if(fallingHeight<0)
				{
					fallingHeight = fallingHeight * -1;
				}
				
				if(fallingHeight>=6)
				{
					switch (GameManager.difficulty)
					{
						case GameManager.gameDifficulty.normal : mHealth.delHealth (fallingHeight);
									 							 break;
						
						case GameManager.gameDifficulty.hard : mHealth.delHealth (fallingHeight * 2);
													 		   break;
													 
						case GameManager.gameDifficulty.hardcore : mHealth.instantKill ();
													    		   break;
															
						case GameManager.gameDifficulty.heroic : mHealth.instantKill ();
															     break;
					}
					
				}
				// Dying from the fall leaves the state as falling; otherwise the player returns to
				// idle.
				if(!imDead)
				{
					playerState = state.idle;
				}
			}
		}
	}
	
	void checkFalling ()
	{
		if(!controller.isGrounded)
		{	
			// A fall starts only when airborne and the nearest surface in fallingMask is at least
			// 8 units below, within a 500-unit ray.
			if(Physics.Raycast (thisTransform.position, Vector3.down, out hit, 500, fallingMask))
			{
				if(hit.distance >= 8 && playerState != state.falling)
				{
					playerState = state.falling;
					// The start position is taken once per fall, since the state check blocks a
					// second start.
					vectorFalling = thisTransform.position;
					
					animation.CrossFade ("falling");
				}
			}
		}
	}

	void Update ()
	{
		if(Input.GetKeyDown (KeyCode.Escape))
		{
			// Escape opens the pause menu, or backs out of it, only while the main camera is the
			// active view.
			if(pauseMenuScript != null && mainCameraObj.enabled)
			{
				if(!pauseMenuScript.menuOpened)
				{
					pauseMenuScript.showPauseMenu();
					
				}
				else
				{
					pauseMenuScript.back();
				}
			}
		}
		
		StartCoroutine ("checkEnemyDistance");
		
		// Holding the right touch pad switches to the head camera; once no tap is on it, the main
		// camera returns.
		if(Input.touchCount > 0)
		{
			if(cameraHeadJoystick.tapCount > 0)
			{
				if(!headCameraObj.enabled && !headCameraScript.enabled)
				{
					headCameraScript.enabled = true;
					headCameraObj.enabled = true;
					
					mainCameraObj.enabled = false;
				}
			}
			else
			{
				if(!mainCameraObj.enabled)
				{
					mainCameraObj.enabled = true;
					
					headCameraObj.enabled = false;
					headCameraScript.enabled = false;
				}
			}
		}
		
		
		if(controller.isGrounded)
		{
			if(moveJoystick.tapCount > 0)
			{
				float rotation = moveJoystick.position.x;
				
				// Steering is mirrored while the stick is held backwards past -0.5, so turning
				// feels like reversing a vehicle.
				if(moveJoystick.position.y < -0.5)
				{
					rotation = rotation * -1;
				}
				
				// Turning happens only on the ground and updates the minimap icon heading.
				thisTransform.Rotate (0, rotation * GameManager.rotateSpeed * Time.deltaTime, 0);
				
				minimapIconScript.rotateIcon ();
			}
		}
		
		checkFalling ();
		
		// While falling, only gravity is applied through SimpleMove with a zero vector, and no
		// input or animation is processed.
		if(playerState == state.falling)
		{
			controller.SimpleMove (Vector3.zero);
			return;
		}
		
		playerAnimations ();
		
		if(moveJoystick.tapCount > 0)
		{
			float speedMove = moveJoystick.position.y;
			
			// A dead zone of ±0.5 stops forward movement, which matches the thresholds that
			// playerAnimations uses to choose run and walkBack.
			if(speedMove < 0.5 && speedMove > -0.5)
			{
				speedMove = 0;
			}
			
			imDoingSomething ();
			
			if(canRun == true)
			{
				Vector3 forward = thisTransform.TransformDirection (Vector3.forward);
				
				if(playerState == state.walkingBack)
				{
					// Movement follows the animation: the player moves only while walkBack or a
					// run animation plays, and speedMove is negative here, so the forward vector
					// becomes a backward step.
					if(animation.IsPlaying ("walkBack"))
					{
						controller.SimpleMove (forward * walkingBackSpeed * speedMove);	
						minimapCameraScript.MoveMinimap();
					}
				}
				else
				{	
					if(animation.IsPlaying ("run") || animation.IsPlaying ("runAttack1") || 
						animation.IsPlaying ("runAttack2") || animation.IsPlaying ("runAttack3"))
					{
						controller.SimpleMove (forward * speed * speedMove);
						minimapCameraScript.MoveMinimap ();
					}	
				}
			}
			
		}
		else
		{
			// With no touch on the move pad, SimpleMove is called with a zero vector so gravity
			// still applies.
			controller.SimpleMove (Vector3.zero);
		}

	}
	
	public void simpleRun ()
	{
		Vector3 forward = thisTransform.TransformDirection (Vector3.forward);
		// Moves forward at half run speed for one call; it must be called every frame to keep
		// moving.
		controller.SimpleMove (forward * speed * 0.5f);
	}
	
	public bool imBlocking ()
	{
		return animation.IsPlaying ("staffBlock");
	}
	
	public int imAttacking (int colliderLayer)
	{
		// The return value encodes the attack kind: 24 for third swings, 21 for the other attacks
		// and the helix, and 0 when not attacking.
		if(animation.IsPlaying ("magicHelixSpell") || animation.IsPlaying ("attack1") || animation.IsPlaying ("attack2") || 
					animation.IsPlaying ("attack3") || animation.IsPlaying ("runAttack1") || 
					animation.IsPlaying ("runAttack2") || animation.IsPlaying ("runAttack3"))
		{
			//Siempre que estes atacando y te salga un golpe te aplicara o no divinestrenght
			randomDivineStrength ();
		
			if(animation.IsPlaying ("attack3") || animation.IsPlaying ("runAttack3"))
			{
				return 24;
			}
			
			return 21;
		}
			
		return 0;
	}
	
	private void imDoingSomething ()
	{
		if(animation.IsPlaying ("attack1") || animation.IsPlaying ("attack2") 
					|| animation.IsPlaying ("attack3") || animation.IsPlaying ("takingHit")
					|| imCastingSpell () || someoneBlocking || imBlocking ())
		{
			if(someoneBlocking)
			{
				// A blocking enemy that was destroyed or deactivated no longer counts, so movement
				// resumes.
				if(enemyBlocking == null || (enemyBlocking != null && !enemyBlocking.gameObject.active))
				{
					someoneBlocking = false;
					canRun = true;
				}
				else
				{
					canRun = false;
				}
			}
			else
			{
				canRun = false;
			}
		}
		else
		{
			canRun = true;
		}
	}
	
	public bool imCastingSpell ()
	{
		// Covers every spell and potion animation; while any plays, new spells and attacks are
		// refused.
		if(animation.IsPlaying ("spellCast1") || animation.IsPlaying ("spellCast2") 
					|| animation.IsPlaying ("spellCast3") || animation.IsPlaying ("spellCast4") 
					|| animation.IsPlaying ("fireballSpell") || animation.IsPlaying ("drinkingPotion") 
					|| animation.IsPlaying ("magicShootStright") || animation.IsPlaying ("magicLightSpell")
					|| animation.IsPlaying ("magicHelixSpell") || animation.IsPlaying ("staffEarthquakeSpell"))
		{
			return true;
		}
		return false;
	}

	IEnumerator attackCoolDown ()
	{
		// The flag is raised only at the start of a cooldown window, which limits accepted attacks
		// to one per 0.5 s.
		if(!attackCD)
		{
			attackCD = true;
			buttonAttack = true;
			yield return new WaitForSeconds (0.5f);
			attackCD = false;
		}
	}
	
	private void makeNightmareRitual ()
	{
		AudioSource.PlayClipAtPoint (SFXMagicSpell [11], thisTransform.position, SFXVolume);
		PoolManager.Pools["Effects"].Spawn (gameManagerScript.pentagramRitual, thisTransform.position, thisTransform.rotation);
	}
	
	private void makeManaRitual ()
	{
		AudioSource.PlayClipAtPoint (SFXMagicSpell [0], thisTransform.position, SFXVolume);
		PoolManager.Pools["Effects"].Spawn (gameManagerScript.manaRitual, thisTransform.position, thisTransform.rotation);
	}
	
	private void makeArcaneRitual ()
	{
		AudioSource.PlayClipAtPoint (SFXMagicSpell [0], thisTransform.position, SFXVolume);
		PoolManager.Pools["Effects"].Spawn (gameManagerScript.arcaneRitual, thisTransform.position, thisTransform.rotation);
	}
	
	private void makeBlessedGlyph ()
	{
		AudioSource.PlayClipAtPoint (SFXMagicSpell [0], thisTransform.position, SFXVolume);
		
		// Expects prefabBlessedGlyph to hold at least six emitters.
		for(int i = 0; i < 6; i ++)
		{
			PoolManager.Pools["Spells"].Spawn (prefabBlessedGlyph[i], thisTransform.position, thisTransform.rotation);
		}
		
		PoolManager.Pools["Effects"].Spawn (gameManagerScript.sacredGround, thisTransform.position, thisTransform.rotation);
	}
	
	IEnumerator MakeFireball ()
	{
		// Waits an extra 0.25 s while the ancient power cinematic is on screen.
		if(ancientPowerCameraObj.enabled)
		{
			yield return new WaitForSeconds (0.25f);
		}
		
		// Ancient power shortens the wait before launch from 1.6 s to 0.5 s.
		if(iveAncientPower ())
		{
			yield return new WaitForSeconds (0.5f);
		}
		else
		{
			// With ancient power off but its camera still on, StopCoroutine is called on this
			// coroutine's own name instead of the 1.6 s wait.
			if(ancientPowerCameraObj.enabled)
			{
				StopCoroutine ("MakeFireball");
			}
			else
			{
				yield return new WaitForSeconds (1.6f);
			}
		}
		
		AudioSource.PlayClipAtPoint (SFXMagicSpell [1], thisTransform.position, SFXVolume);
		
		Vector3 fireballPosition = thisTransform.position;
		fireballPosition.y += 1.25f;

		// Projectiles start 1.25 units up and one unit ahead of the player and fly straight
		// forward at fireballSpeed.
		Transform newFireball = PoolManager.Pools["Spells"].Spawn (prefabSpell [0], fireballPosition + thisTransform.forward, thisTransform.rotation);
		Rigidbody fireballRB = newFireball.GetComponent <Rigidbody>();

		fireballRB.velocity = (thisTransform.TransformDirection (Vector3.forward * fireballSpeed));
	}
	
	IEnumerator MakeArcaneMissile ()
	{
		// Same timing rules as MakeFireball; only the pooled prefab differs.
		if(ancientPowerCameraObj.enabled)
		{
			yield return new WaitForSeconds (0.25f);
		}
		
		if(iveAncientPower ())
		{
			yield return new WaitForSeconds (0.5f);
		}
		else
		{
			if(ancientPowerCameraObj.enabled)
			{
				StopCoroutine ("MakeArcaneMissile");
			}
			else
			{
				yield return new WaitForSeconds (1.6f);
			}
		}
		
		AudioSource.PlayClipAtPoint (SFXMagicSpell [1], thisTransform.position, SFXVolume);
		
		Vector3 missilePosition = thisTransform.position;
		missilePosition.y += 1.25f;

		Transform newMissile = PoolManager.Pools["Spells"].Spawn (gameManagerScript.arcaneMissile, missilePosition + thisTransform.forward, thisTransform.rotation);
		Rigidbody missileRB = newMissile.GetComponent <Rigidbody>();

		missileRB.velocity = (thisTransform.TransformDirection (Vector3.forward * fireballSpeed));
	}
	
	private void arcaneMissileSpell ()
	{
		if(iveAncientPower ())
		{
			// Int Range excludes 4, so ancient power casts use spellCast2 or spellCast3 and skip
			// the ritual effect.
			animation.CrossFade ("spellCast" + UnityEngine.Random.Range (2, 4));
			StartCoroutine ("MakeArcaneMissile");
		}
		else
		{
			makeArcaneRitual ();
			
			// Without ancient power, casts alternate spellCast1 and fireballSpell through
			// animLastSpell, which all projectile spells share.
			switch (animLastSpell)
			{
				case 1: animation.CrossFade ("spellCast1");
						StartCoroutine ("MakeArcaneMissile");
						break;
						
				case 2: animation.CrossFade ("fireballSpell");
						StartCoroutine ("MakeArcaneMissile");
						break;
					
			}
			
			if(animLastSpell >= 2)
			{
				animLastSpell = 1;
			}
			else
			{
				animLastSpell ++;
			}
		}
	}
	
	private void rotatingAxesSpell ()
	{
		if(iveAncientPower ())
		{
			animation.CrossFade ("spellCast" + UnityEngine.Random.Range (2, 4));
			StartCoroutine ("MakeRotatingAxes");
		}
		else
		{
			// Uses the nightmare ritual; otherwise it mirrors arcaneMissileSpell.
			makeNightmareRitual ();
			
			switch (animLastSpell)
			{
				case 1: animation.CrossFade ("spellCast1");
						StartCoroutine ("MakeRotatingAxes");
						break;
						
				case 2: animation.CrossFade ("fireballSpell");
						StartCoroutine ("MakeRotatingAxes");
						break;
					
			}
			
			if(animLastSpell >= 2)
			{
				animLastSpell = 1;
			}
			else
			{
				animLastSpell ++;
			}
		}
	}
	
	IEnumerator MakeRotatingAxes ()
	{
		// Same timing rules as MakeFireball, launching the rotating axes prefab.
		if(ancientPowerCameraObj.enabled)
		{
			yield return new WaitForSeconds (0.25f);
		}
		
		if(iveAncientPower ())
		{
			yield return new WaitForSeconds (0.5f);
		}
		else
		{
			if(ancientPowerCameraObj.enabled)
			{
				StopCoroutine ("MakeRotatingAxes");
			}
			else
			{
				yield return new WaitForSeconds (1.6f);
			}
		}
		
		AudioSource.PlayClipAtPoint (SFXMagicSpell [1], thisTransform.position, SFXVolume);
		
		Vector3 axesPosition = thisTransform.position;
		axesPosition.y += 1.25f;

		Transform newAxes = PoolManager.Pools["Spells"].Spawn (gameManagerScript.rotatingAxes, axesPosition + thisTransform.forward, thisTransform.rotation);
		Rigidbody axesRB = newAxes.GetComponent <Rigidbody>();

		axesRB.velocity = (thisTransform.TransformDirection (Vector3.forward * fireballSpeed));
	}
	
	
	IEnumerator MakeLightningBall ()
	{
		// Same timing rules as MakeFireball, launching the lightning ball prefab.
		if(ancientPowerCameraObj.enabled)
		{
			yield return new WaitForSeconds (0.25f);
		}
		
		if(iveAncientPower ())
		{
			yield return new WaitForSeconds (0.5f);
		}
		else
		{
			if(ancientPowerCameraObj.enabled)
			{
				StopCoroutine ("MakeLightningBall");
			}
			else
			{
				yield return new WaitForSeconds (1.6f);
			}
		}
		
		AudioSource.PlayClipAtPoint (SFXMagicSpell [1], thisTransform.position, SFXVolume);
		
		Vector3 ballPosition = thisTransform.position;
		ballPosition.y += 1.25f;

		Transform newBall = PoolManager.Pools["Spells"].Spawn (gameManagerScript.lightningBall, ballPosition + thisTransform.forward, thisTransform.rotation);
		Rigidbody ballRB = newBall.GetComponent <Rigidbody>();

		ballRB.velocity = (thisTransform.TransformDirection (Vector3.forward * fireballSpeed));
	}
	
	IEnumerator MakeZombieArms ()
	{
		if(ancientPowerCameraObj.enabled)
		{
			yield return new WaitForSeconds (0.25f);
		}
		
		if(iveAncientPower ())
		{
			yield return new WaitForSeconds (0.5f);
		}
		else
		{
			if(ancientPowerCameraObj.enabled)
			{
				StopCoroutine ("MakeZombieArms");
			}
			else
			{
				yield return new WaitForSeconds (1.6f);
			}
		}
		
		AudioSource.PlayClipAtPoint (SFXMagicSpell [1], thisTransform.position, SFXVolume);

		// Spawns at the ground target marker and not in front of the player, with no velocity.
		PoolManager.Pools["Spells"].Spawn (gameManagerScript.zombieArms, targetSpell.position, thisTransform.rotation);
	}
	
	private void zombieArmsSpell ()
	{
		if(iveAncientPower ())
		{
			// With ancient power this spell always uses spellCast2 rather than a random pick.
			animation.CrossFade ("spellCast2");
			StartCoroutine ("MakeZombieArms");
		}
		else
		{
			makeNightmareRitual ();
			
			switch (animLastSpell)
			{
				case 1: animation.CrossFade ("spellCast1");
						StartCoroutine ("MakeZombieArms");
						break;
						
				case 2: animation.CrossFade ("fireballSpell");
						StartCoroutine ("MakeZombieArms");
						break;
					
			}
			
			if(animLastSpell >= 2)
			{
				animLastSpell = 1;
			}
			else
			{
				animLastSpell ++;
			}
		}
	}
	
	private void lightningBallSpell ()
	{
		if(iveAncientPower ())
		{
			animation.CrossFade ("spellCast" + UnityEngine.Random.Range (2, 4));
			StartCoroutine ("MakeLightningBall");
		}
		else
		{
			// Uses the mana ritual; otherwise it mirrors arcaneMissileSpell.
			makeManaRitual ();
			
			switch (animLastSpell)
			{
				case 1: animation.CrossFade ("spellCast1");
						StartCoroutine ("MakeLightningBall");
						break;
						
				case 2: animation.CrossFade ("fireballSpell");
						StartCoroutine ("MakeLightningBall");
						break;
					
			}
			
			if(animLastSpell >= 2)
			{
				animLastSpell = 1;
			}
			else
			{
				animLastSpell ++;
			}
		}
	}
	
	private void fireballSpell ()
	{
		if(iveAncientPower ())
		{
			animation.CrossFade ("spellCast" + UnityEngine.Random.Range (2, 4));
			StartCoroutine ("MakeFireball");
		}
		else
		{
			// The fireball's ritual is the blessed glyph set.
			makeBlessedGlyph ();
			
			switch (animLastSpell)
			{
				case 1: animation.CrossFade ("spellCast1");
						StartCoroutine ("MakeFireball");
						break;
						
				case 2: animation.CrossFade ("fireballSpell");
						StartCoroutine ("MakeFireball");
						break;
					
			}
			
			if(animLastSpell >= 2)
			{
				animLastSpell = 1;
			}
			else
			{
				animLastSpell ++;
			}
		}
	}
	
	IEnumerator MakeTornado ()
	{
		if(ancientPowerCameraObj.enabled)
		{
			yield return new WaitForSeconds (0.25f);
		}
		
		// With ancient power, magicLightSpell is played again; both branches then wait 0.5 s.
		if(iveAncientPower ())
		{
			animation.CrossFade ("magicLightSpell");
			yield return new WaitForSeconds (0.5f);
		}
		else
		{
			yield return new WaitForSeconds (0.5f);
		}
		
		PoolManager.Pools["Explosions"].Spawn (smokeEffect, thisTransform.position, thisTransform.rotation);
		
		AudioSource.PlayClipAtPoint (SFXMagicSpell [7], thisTransform.position, SFXVolume);
		Vector3 tornadoPosition = thisTransform.position;
		Transform newTornado = PoolManager.Pools["Spells"].Spawn (prefabSpell [4], tornadoPosition + thisTransform.forward, thisTransform.rotation);

		// The tornado stays in place for 1.5 s before being given its forward speed.
		yield return new WaitForSeconds (1.5f);

		Rigidbody tornadoRB = newTornado.GetComponent <Rigidbody>();
		// VelocityChange ignores mass, so the tornado gets exactly tornadoSpeed units per second
		// forward.
		tornadoRB.AddForce (thisTransform.TransformDirection (Vector3.forward * tornadoSpeed), ForceMode.VelocityChange);
	}
	private void tornadoSpell ()
	{
		animation.CrossFade ("magicLightSpell");
		StartCoroutine ("MakeTornado");
	}
	
	private void magmaSpell ()
	{
		animation.CrossFade ("staffEarthquakeSpell");
		StartCoroutine ("MakeMagma");
	}
	
	private void teleportSpell ()
	{
		animation.CrossFade ("magicShootStright");
		StartCoroutine ("MakeTeleport");
	}
	
	private void fireStorm ()
	{
		animation.CrossFade ("magicShootStright");
		StartCoroutine ("makeFireStorm");
	}
	
	IEnumerator makeFireStorm ()
	{
		// The storm appears 0.5 s after the cast, 5 units above the target marker.
		yield return new WaitForSeconds (0.5f);
		Vector3 newPosition = targetSpell.position;
		newPosition.y += 5f;
		PoolManager.Pools["Spells"].Spawn (gameManagerScript.prefabFireStorm, newPosition, targetSpell.rotation);
	}
	
	IEnumerator MakeTeleport ()
	{
		yield return new WaitForSeconds (0.2f);
		
		AudioSource.PlayClipAtPoint (SFXMagicSpell [9], thisTransform.position);
		
		yield return new WaitForSeconds (0.5f);
		
		// After 0.7 s the player jumps to the target marker; the effect plays 1.5 units above the
		// new position.
		thisTransform.position = targetSpell.position;
		Vector3 effectPosition = new Vector3 (thisTransform.position.x, thisTransform.position.y + 1.5f, thisTransform.position.z);
			
		PoolManager.Pools["Explosions"].Spawn (teleportEffect, effectPosition, thisTransform.rotation);
		
		minimapCameraScript.MoveMinimap();
	}
	
	IEnumerator MakeMagma ()
	{
		if(ancientPowerCameraObj.enabled)
		{
			yield return new WaitForSeconds (0.31f);
		}
		
		yield return new WaitForSeconds (0.15f);
		
		AudioSource.PlayClipAtPoint (SFXMagicSpell [8], thisTransform.position, SFXVolume);
		
		yield return new WaitForSeconds (0.25f);
		
		// Timeline: sound at 0.15 s, camera shake at 0.4 s and the strike at 0.65 s, each 0.31 s
		// later during the cinematic.
		cameraCollisionsScript.shakeLow ();
		
		yield return new WaitForSeconds (0.25f);
		
		PoolManager.Pools["Explosions"].Spawn (smokeEffect, targetSpell.position, thisTransform.rotation);
		
		// The strike is instantiated rather than pooled and destroyed 2.5 s later.
		Transform magmaStrike = Instantiate (prefabSpell[5], targetSpell.position, thisTransform.rotation) as Transform;
		
		Destroy (magmaStrike.gameObject, 2.5f);
	}
	
	IEnumerator castHolyStrikeSpell ()
	{
		if(ancientPowerCameraObj.enabled)
		{
			yield return new WaitForSeconds (0.21f);
		}
		
		yield return new WaitForSeconds (0.2f);
		
		AudioSource.PlayClipAtPoint (SFXMagicSpell [2], thisTransform.position, SFXVolume);
		
		yield return new WaitForSeconds (0.5f);
		
		// Lands 0.7 s after the cast and is destroyed after 1.5 s.
		Transform holyStrike = Instantiate (prefabSpell[1], targetSpell.position, thisTransform.rotation) as Transform;
		
		Destroy (holyStrike.gameObject, 1.5f);
	}
	
	IEnumerator castLightningSpell ()
	{
		if(ancientPowerCameraObj.enabled)
		{
			yield return new WaitForSeconds (0.21f);
		}
		
		yield return new WaitForSeconds (0.2f);
		
		AudioSource.PlayClipAtPoint (SFXMagicSpell [3], thisTransform.position);
		
		yield return new WaitForSeconds (0.5f);
		
		// Lands 0.7 s after the cast and is destroyed after 4 s.
		Transform lightningSpell = Instantiate (prefabSpell[2], targetSpell.position, thisTransform.rotation) as Transform;
		
		Destroy (lightningSpell.gameObject, 4f);
	}
	
	IEnumerator castHealSpell ()
	{
		// Heal applies 0.85 s after the cast, with five effect emitters 1.5 units up; prefabHeal
		// needs at least five.
		yield return new WaitForSeconds (0.85f);
		Vector3 newPos = new Vector3 (
												thisTransform.position.x,
												thisTransform.position.y + 1.5f,
												thisTransform.position.z
											);
		
		for(int i = 0; i < 5; i ++)
		{
			PoolManager.Pools["HealSpell"].Spawn (prefabHeal [i], newPos, thisTransform.rotation);
		}
		
		// Adds a flat 20; healSpell only starts this when health is below the maximum.
		mHealth.addHealth (20); 
	}
	
	private void healSpell ()
	{
		AudioSource.PlayClipAtPoint (SFXMagicSpell [4], thisTransform.position, SFXVolume);
		
		animation.CrossFade ("drinkingPotion");
		
		StartCoroutine ("castHealSpell");
	}
	
	IEnumerator castHealSpellHigh ()
	{
		yield return new WaitForSeconds (0.85f);
		Vector3 newPos = new Vector3 (
												thisTransform.position.x,
												thisTransform.position.y + 1.5f,
												thisTransform.position.z
											);
		for(int i = 0; i < 5; i ++)
		{
			PoolManager.Pools["HealSpell"].Spawn (prefabHeal [i], newPos, thisTransform.rotation);
		}
		
		// The higher heal adds a flat 45 with the same timing and effects.
		mHealth.addHealth (45); 
	}
	
	private void healSpellHigh ()
	{
		AudioSource.PlayClipAtPoint (SFXMagicSpell [4], thisTransform.position, SFXVolume);

		animation.CrossFade ("drinkingPotion");
		
		StartCoroutine ("castHealSpellHigh");
	}

	/// <summary>
	/// Short trail for a swing; blockWeaponTrail is the 0.7 s version and largeWeaponTrail the 2 s
	/// one for divine strength.
	/// </summary>
	IEnumerator showWeaponTrail ()
	{
		weaponTrail.Emit = true;
		
		yield return new WaitForSeconds (0.5f);
		
		weaponTrail.Emit = false;
	}
	
	IEnumerator blockWeaponTrail ()
	{
		weaponTrail.Emit = true;
		
		yield return new WaitForSeconds (0.7f);
		
		weaponTrail.Emit = false;
	}
	
	IEnumerator largeWeaponTrail ()
	{
		weaponTrail.Emit = true;
		
		yield return new WaitForSeconds (2);
		
		weaponTrail.Emit = false;
	}
	
	IEnumerator castShield ()
	{
		yield return new WaitForSeconds (0.2f);
		
		AudioSource.PlayClipAtPoint (SFXMagicSpell [5], thisTransform.position, SFXVolume);
		
		yield return new WaitForSeconds (0.5f);
		
		Vector3 shieldPos = new Vector3 (
												thisTransform.position.x,
												thisTransform.position.y - 0.3f,
												thisTransform.position.z
											);
		
		// The shield is parented to the player so it follows movement, and the MyHealth flag marks
		// it active for damage and destroyShieldBall.
		shieldBall = Instantiate (prefabSpell[3], shieldPos, thisTransform.rotation) as Transform;
		shieldBall.transform.parent = thisTransform;
		mHealth.setShield (true);
		
		// The plain shield lasts 30 s and the green one 45 s, unless GameOver removes it first.
		yield return new WaitForSeconds (30);
		
		destroyShieldBall ();
	}
	
	IEnumerator castShieldGreen ()
	{
		yield return new WaitForSeconds (0.2f);
		
		AudioSource.PlayClipAtPoint (SFXMagicSpell [5], thisTransform.position, SFXVolume);
		
		yield return new WaitForSeconds (0.5f);
		
		Vector3 shieldPos = new Vector3 (
												thisTransform.position.x,
												thisTransform.position.y + 1.15f,
												thisTransform.position.z
											);
		
		shieldBall = Instantiate (gameManagerScript.shieldGreen, shieldPos, thisTransform.rotation) as Transform;
		shieldBall.transform.parent = thisTransform;
		mHealth.setShield (true);
		
		yield return new WaitForSeconds (45);
		
		destroyShieldBall ();
	}

	IEnumerator showWeaponSlash ()
	{
		yield return new WaitForSeconds (0.4f);

		Quaternion finalRotation = new Quaternion ();
		// Picks the slash rotation from whichever attack animation is playing 0.4 s after the
		// start.
		if (animation.IsPlaying ("attack1") || animation.IsPlaying ("runAttack1"))
		{
			finalRotation = new Quaternion (1, 0, 0, 1);
		}
		else
		{
			if (animation.IsPlaying ("attack2") || animation.IsPlaying ("runAttack2"))
			{
				finalRotation = new Quaternion (0, 0, 0,0);
			}
			else
			{
				if (animation.IsPlaying ("attack3") || animation.IsPlaying ("runAttack3"))
				{
					finalRotation = new Quaternion (0, 0, 0,0);
				}
			}
		}	
		
		PoolManager.Pools["Slashes"].Spawn (gameManagerScript.getSlashObject (1), slashTransform.position + thisTransform.forward, finalRotation);
	}
	
	public void destroyShieldBall ()
	{
		// Destruction depends on the MyHealth shield flag, which is set in the same step the
		// shield object is created.
		if(mHealth.iveShield ())
		{
			Destroy (shieldBall.gameObject);
			mHealth.setShield (false);
		}
	}
	
	public void setState (state newState)
	{
		playerState = newState;
	}
	
	IEnumerator MakeIceStorm ()
	{
		yield return new WaitForSeconds (0.5f);
		
		AudioSource.PlayClipAtPoint (SFXMagicSpell [10], thisTransform.position, SFXVolume);
				
		PoolManager.Pools["Spells"].Spawn (gameManagerScript.prefabIceStorm, targetSpell.position, thisTransform.rotation);
	}
	
	public void iceStormSpell ()
	{
		animation.CrossFade ("magicLightSpell");
		StartCoroutine ("MakeIceStorm");
	}
	
	private void playerAnimations ()
	{
		if(buttonMagic)
		{
			// Pressing magic while a spell plays is consumed without effect, since buttonMagic is
			// cleared below either way.
			if(!imCastingSpell())
			{
				// Mana is checked before casting but deducted only after the switch, and only if
				// the switch did not return early.
				if(mHealth.iveMana (mSpell.getManaCost ()))
				{
					if(!iveDivineStrength ())
					{
						StartCoroutine ("flashStaff");
					}
					
					switch(mSpell.getCurrentSpell ())
					{
							case SpellManager.Spells.Fireball :
								randomAncientPower ();
								fireballSpell();
								break;
								
							case SpellManager.Spells.HolyStrike :
								randomAncientPower ();
								animation.CrossFade ("magicShootStright");
								StartCoroutine ("castHolyStrikeSpell");
								break;
							
							case SpellManager.Spells.Lightning :
								randomAncientPower ();
								animation.CrossFade ("magicShootStright");
								StartCoroutine ("castLightningSpell");
								break;
								
							case SpellManager.Spells.Heal :
								// Heal at full health, or a shield while one is up, plays the fail
								// sound and returns without spending mana.
								if(mHealth.getHealth () < mHealth.getMaxHealth())
								{
									healSpell();
								}
								else
								{
									AudioSource.PlayClipAtPoint (SFXMagicSpell [6], thisTransform.position, SFXVolume);
									buttonMagic = false;
									return;
								}

								break;
								
							case SpellManager.Spells.Shield :
								if(!mHealth.iveShield ())
								{
									animation.CrossFade ("magicLightSpell");
									StartCoroutine ("castShield");
								}
								else
								{
									AudioSource.PlayClipAtPoint (SFXMagicSpell [6], thisTransform.position, SFXVolume);
									buttonMagic = false;
									return;
								}
								break;
							
							case SpellManager.Spells.Tornado :
								randomAncientPower ();
								tornadoSpell ();
								break;

							case SpellManager.Spells.Magma :
								randomAncientPower ();
								magmaSpell ();
								break;
						
							// Teleport is the only offensive-style spell that never rolls for
							// ancient power.
							case SpellManager.Spells.Teleport :
								teleportSpell ();
								break;
								
							case SpellManager.Spells.IceStorm :
								randomAncientPower ();
								iceStormSpell ();
								break;
							
							case SpellManager.Spells.ArcaneMissile :
								randomAncientPower ();
								arcaneMissileSpell ();
								break;
							
							case SpellManager.Spells.LightningBall :
								randomAncientPower ();
								lightningBallSpell ();
								break;
							
							case SpellManager.Spells.ZombieArms :
								randomAncientPower ();
								zombieArmsSpell ();
								break;
								
							case SpellManager.Spells.ShieldGreen :
								if(!mHealth.iveShield ())
								{
									animation.CrossFade ("magicLightSpell");
									StartCoroutine ("castShieldGreen");
								}
								else
								{
									AudioSource.PlayClipAtPoint (SFXMagicSpell [6], thisTransform.position, SFXVolume);
									buttonMagic = false;
									return;
								}
								break;
				
							case SpellManager.Spells.RotatingAxes :
								randomAncientPower ();
								rotatingAxesSpell ();
								break;
								
							case SpellManager.Spells.HealHigh :
								if(mHealth.getHealth () < mHealth.getMaxHealth())
								{
									healSpellHigh();
								}
								else
								{
									AudioSource.PlayClipAtPoint (SFXMagicSpell [6], thisTransform.position, SFXVolume);
									buttonMagic = false;
									return;
								}

								break;
							
							case SpellManager.Spells.FireStorm :
									randomAncientPower ();
									fireStorm ();
									break;
					}
					
					mHealth.delMana (mSpell.getManaCost ());
				}
				else
				{
					// Not enough mana plays the same fail sound and spends nothing.
					AudioSource.PlayClipAtPoint (SFXMagicSpell [6], thisTransform.position, SFXVolume);
				}
			}
			buttonMagic = false;
		}
		else
		{
			//Si presionas el boton de ataque
			if(buttonAttack)
			{
				if(!iveDivineStrength ())
				{
					StartCoroutine ("flashStaff");
				}
				
				//Si estas animando
				if(animation.IsPlaying ("run"))
				{
					animation.CrossFade ("runAttack" + animLastAttack);
				}
				else
				{
					animation.CrossFade ("attack" + animLastAttack);
				}
				
				StopCoroutine ("blockWeaponTrail");
				StopCoroutine ("showWeaponTrail");
				
				StartCoroutine ("showWeaponTrail");
				
				// Int Range gives 0..8, and a repeat of the last pick is bumped by one, so indices
				// reach 9 and SFXAttackVoice needs at least ten clips.
				int soundAttack = UnityEngine.Random.Range (0, 9);
				
				if(soundAttack == lastAttackSFX)
				{
					if(soundAttack == 9)
					{
						soundAttack = 0;
					}
					else
					{
						soundAttack ++;
					}
				}
				
				lastAttackSFX = soundAttack;
				
				AudioSource.PlayClipAtPoint (SFXAttackSwing, thisTransform.position, SFXVolume);
				AudioSource.PlayClipAtPoint (SFXAttackVoice [soundAttack], thisTransform.position, SFXVolume);
				
				// Attack animations cycle 1, 2, 3, 1 across presses.
				if(animLastAttack >= 3)
				{
					animLastAttack = 1;
				}
				else
				{
					animLastAttack ++;
				}
				
				buttonAttack = false;
				
			}
			else
			{
				if(playerState != state.falling)
				{
					if(moveJoystick.position.y >= 0.5)
					{
						// Starting a run may turn the player 180 degrees when the camera asks for
						// it, and always resets the camera pivot to running forward.
						if(playerState != state.running)
						{
							if(cameraCollisionsScript.needToRotate())
							{
								thisTransform.Rotate (new Vector3 (0, 180, 0));
							}
							
							cameraCollisionsScript.changeRunningForwardPivot ();
						}
						
						playerState = state.running;
						if(!animation.IsPlaying ("run"))
						{
							animation.CrossFade ("run");
						}
					
					}
					else
					{
						if(moveJoystick.position.y <= -0.5)
						{
							playerState = state.walkingBack;
							if(!animation.IsPlaying ("walkBack"))
							{
								animation.CrossFade ("walkBack");
							}
						}
						else
						{
							playerState = state.idle;
							// Idle shows the combat stance while combatMode is set; otherwise
							// idle1 and idle2 alternate, each switch happening only after the
							// current idle clip ends.
							if(combatMode)
							{
								animation.CrossFade ("combatMode1");
							}
							else
							{
								if(!animation.IsPlaying ("idle1") && !animation.IsPlaying ("idle2") && !animation.IsPlaying ("idle" + animLastIdle))
								{
									animation.CrossFade ("idle" + animLastIdle);
									if(animLastIdle >= 2)
									{
										animLastIdle = 1;
									}
									else
									{
										animLastIdle ++;
									}	
								}	
							}
							
						}
					}
				}
			}
		}
	}
}
