using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// El controlador del juego (objeto con el tag GameController, creado en el menu principal y
/// conservado entre escenas). Guarda lo que la pantalla de carga necesita saber: que nivel cargar,
/// con que dificultad, si hay que guardar y donde, y si se continua la partida guardada. Al cargar
/// un nivel de juego prepara al jugador conservado.
/// </summary>
public class WhenLevelLoads : MonoBehaviour {
	// Nivel que se esta cargando (lo pone loadLevel antes de cargar la escena)
	public static int levelLoaded;

	// Bundles compartidos (jugador, camaras, GUI y managers), se descargan una vez por partida
	public static WWW PlayerAsset;
	public static WWW CameraAsset;
	public static WWW GUIAsset;
	public static WWW ManagersAsset;

	// 1 normal, 2 hard, 3 hardcore, 4 heroic
	public int difficultyToLoad = 1;

	// Fin del juego: la siguiente pantalla de carga marca la dificultad completada
	public bool gameFinished = false;

	// Escena de la pantalla de carga y ultimo nivel del juego
	private const int loadingScene = 2;
	private const int mainMenuScene = 1;
	private const int firstGameLevel = 3;
	private const int lastGameLevel = 8;

	private Transform thisTransform;

	private bool savedGame = false;
	private int levelToLoad = firstGameLevel;
	private bool loadFromMainMenu = false;
	private bool updateWhenLoading = false;
	private int sceneToSave;
	private int checkpointToSave;

	// Objetos conservados que se destruyen al llegar a la pantalla de carga (vuelta al menu)
	private List<GameObject> objectsToDestroy = new List<GameObject>();

	// Fila de la partida guardada (leida en Awake)
	private bool rowFound = false;
	private int savedScene;
	private int savedCheckpoint;
	private int savedDifficulty;
	private int[] savedInts;
	private float[] savedFloats;

	void Awake () {
		thisTransform = transform;

		DontDestroyOnLoad(this);

		readSavedGame();
		readOptions();
	}

	/// <summary>
	/// The options that the pause menu saves (pauseMenuFunctions.back), when there are any.
	/// </summary>
	private void readOptions () {
		if (PreviewLabs.PlayerPrefs.HasKey("BLOOD")) {
			GameManager.blood = PreviewLabs.PlayerPrefs.GetBool("BLOOD");
		}
		if (PreviewLabs.PlayerPrefs.HasKey("SENSIVITY")) {
			GameManager.rotateSpeed = PreviewLabs.PlayerPrefs.GetFloat("SENSIVITY");
		}
	}

	//=================================================================
	// Partida guardada
	//=================================================================

	/// <summary>
	/// Reads the save row, creating the saves table when it doesn't exist yet (as
	/// MainMenu.unlockDifficulty does with its table). A row means there is a game to continue, at
	/// the row's scene.
	/// </summary>
	private void readSavedGame () {
		dbAccess myDatabase = new dbAccess();
		myDatabase.openDatabase();

		try {
			System.Data.IDataReader reader = myDatabase.selectAllFrom(myDatabase.tableSavesName);

			if (reader.Read()) {
				// Columnas: id, scene, checkpoint, difficulty, date, y desde la 5 las estadisticas
				savedScene = readInt(reader, 1, firstGameLevel);
				savedCheckpoint = readInt(reader, 2, 0);
				savedDifficulty = readInt(reader, 3, 1);

				// experience .. lightningDamage (columnas 5 a 19), playerLevel y continues (25 y 26)
				savedInts = new int[17];
				for (int i = 0; i < 15; i++) {
					savedInts[i] = readInt(reader, 5 + i, 0);
				}
				savedInts[15] = readInt(reader, 25, 1);
				savedInts[16] = readInt(reader, 26, 0);

				// holyProtection, health, mana, maxHealth, maxMana (columnas 20 a 24)
				savedFloats = new float[5];
				for (int i = 0; i < 5; i++) {
					savedFloats[i] = readFloat(reader, 20 + i, 0f);
				}

				rowFound = true;
				savedGame = true;
				levelToLoad = savedScene;
			}
		} catch (Mono.Data.Sqlite.SqliteException) {
			// La tabla no existe, crearla
			myDatabase.createTable(myDatabase.tableSavesName, myDatabase.tableSavesFields, myDatabase.tableSavesTypes);
		}

		myDatabase.closeDatabase();
	}

	private int readInt (System.Data.IDataReader reader, int column, int defaultValue) {
		if (reader.IsDBNull(column)) {
			return defaultValue;
		}
		return System.Convert.ToInt32(reader.GetValue(column));
	}

	private float readFloat (System.Data.IDataReader reader, int column, float defaultValue) {
		if (reader.IsDBNull(column)) {
			return defaultValue;
		}
		return System.Convert.ToSingle(reader.GetValue(column));
	}

	/// <summary>
	/// Puts the save row into GameManager's statics, before the player is set up with them.
	/// </summary>
	private void loadSavedValues () {
		if (!rowFound) {
			return;
		}

		difficultyToLoad = savedDifficulty;

		GameManager.experience = savedInts[0];
		GameManager.physicPoints = savedInts[1];
		GameManager.magicPoints = savedInts[2];
		GameManager.playerStrength = savedInts[3];
		GameManager.playerDefense = savedInts[4];
		GameManager.playerDexterity = savedInts[5];
		GameManager.playerFaith = savedInts[6];
		GameManager.piromancyLevel = savedInts[7];
		GameManager.necromancyLevel = savedInts[8];
		GameManager.holyLevel = savedInts[9];
		GameManager.lightningLevel = savedInts[10];
		GameManager.piromancyDamage = savedInts[11];
		GameManager.necromancyDamage = savedInts[12];
		GameManager.holyDamage = savedInts[13];
		GameManager.lightningDamage = savedInts[14];
		GameManager.playerLevel = savedInts[15];
		GameManager.continues = savedInts[16];

		GameManager.holyProtection = savedFloats[0];
		GameManager.health = savedFloats[1];
		GameManager.mana = savedFloats[2];
		GameManager.maxHealth = savedFloats[3];
		GameManager.maxMana = savedFloats[4];

		GameManager.checkpointToLoad = savedCheckpoint;
	}

	/// <summary>
	/// 1..4 -&gt; normal..heroic (the inverse of GameManager.getDifficultyInt).
	/// </summary>
	private void applyDifficulty () {
		switch (difficultyToLoad) {
			case 2:
				GameManager.difficulty = GameManager.gameDifficulty.hard;
				break;
			case 3:
				GameManager.difficulty = GameManager.gameDifficulty.hardcore;
				break;
			case 4:
				GameManager.difficulty = GameManager.gameDifficulty.heroic;
				break;
			default:
				GameManager.difficulty = GameManager.gameDifficulty.normal;
				break;
		}
	}

	//=================================================================
	// Carga de niveles
	//=================================================================

	void OnLevelWasLoaded (int level) {
		if (level == loadingScene) {
			// Camino del menu principal: fuera el jugador y lo demas que se conservaba
			if (objectsToDestroy.Count > 0) {
				destroyKeptObjects();
			}

			// Desde el menu principal: la dificultad elegida y, al continuar, los valores guardados
			if (loadFromMainMenu) {
				if (savedGame) {
					loadSavedValues();
				}
				applyDifficulty();
				loadFromMainMenu = false;
			}
		} else if (level >= firstGameLevel) {
			prepareLevel();
		}
	}

	/// <summary>
	/// Sets up the kept player for the level just loaded, before its own OnLevelWasLoaded (the
	/// controller exists since the main menu).
	/// </summary>
	private void prepareLevel () {
		foreach (PlayerMain player in findAll(typeof(PlayerMain))) {
			player.reAssignGameObjects();
		}
	}

	private List<Object> findAll (System.Type type) {
		List<Object> list = new List<Object>();
		Object[] found = FindObjectsOfType(type);

		if (found != null) {
			list.AddRange(found);
		}
		return list;
	}

	//=================================================================
	// Vuelta al menu principal
	//=================================================================

	/// <summary>
	/// Notes what the game keeps across loads (player, cameras, GUI, managers), to be destroyed
	/// when the loading screen comes; the level's own objects go with the load anyway.
	/// </summary>
	private void markKeptObjects () {
		// El jugador se conserva con su propio DontDestroyOnLoad
		addRoot(GameObject.FindGameObjectWithTag("Player"));

		// Los joysticks pueden estar desactivados (pauseGame)
		if (GameManager.joysticks != null) {
			foreach (GameObject joystick in GameManager.joysticks) {
				addRoot(joystick);
			}
		}

		// Todo lo que se conserva con DontDestroy (camaras, GUI, managers)
		foreach (Object kept in findAll(typeof(DontDestroy))) {
			addRoot(((Component) kept).gameObject);
		}
	}

	/// <summary>
	/// So the next game starts clean: the kept objects go, and the shared bundles are fetched
	/// again for it. The controller itself is destroyed by the loading screen.
	/// </summary>
	private void destroyKeptObjects () {
		foreach (GameObject root in objectsToDestroy) {
			if (root != null) {
				Destroy(root);
			}
		}
		objectsToDestroy.Clear();

		GameManager.spellManagerTransform = null;
		GameManager.joysticks = null;

		PlayerAsset = null;
		CameraAsset = null;
		GUIAsset = null;
		ManagersAsset = null;

		// Las campanas (flags estaticos) sin tocar para la siguiente partida
		TouchBell.bellRightSideTouched = false;
		TouchBell.bellLeftSideTouched = false;
	}

	private void addRoot (GameObject obj) {
		if (obj == null) {
			return;
		}

		GameObject root = obj.transform.root.gameObject;

		// El controlador no (lo destruye loadLevel)
		if (root.transform == thisTransform.root) {
			return;
		}

		if (!objectsToDestroy.Contains(root)) {
			objectsToDestroy.Add(root);
		}
	}

	//=================================================================
	// Get / Set
	//=================================================================

	public bool getSavedGame () {
		return savedGame;
	}

	public void setSavedGame (bool value) {
		savedGame = value;
	}

	public int getLevelToLoad () {
		return levelToLoad;
	}

	/// <summary>
	/// A level after the last one (the end-of-game portal asks for the next level) leads back to
	/// the main menu.
	/// </summary>
	public void setLevelToLoad (int level) {
		if (level > lastGameLevel) {
			level = mainMenuScene;
			markKeptObjects();
		}
		levelToLoad = level;
	}

	public void setDifficultyToLoad (int difficulty) {
		difficultyToLoad = difficulty;
		applyDifficulty();
	}

	public void setLoadFromMainMenu (bool value) {
		loadFromMainMenu = value;
	}

	public void setUpdateWhenLoading (bool value) {
		updateWhenLoading = value;
	}

	public bool haveToUpdateWhenLoad () {
		return updateWhenLoading;
	}

	public int getSceneToSave () {
		return sceneToSave;
	}

	public void setSceneToSave (int scene) {
		sceneToSave = scene;
	}

	public int getCheckpointToSave () {
		return checkpointToSave;
	}

	public void setCheckpointToSave (int checkpoint) {
		checkpointToSave = checkpoint;
	}

	/// <summary>
	/// true when quitting to the main menu: the kept objects are destroyed on the way there, when
	/// the loading screen comes. false (going to another level) keeps them.
	/// </summary>
	public void setDestroyObjects (bool value) {
		if (value) {
			markKeptObjects();
		}
	}
}
