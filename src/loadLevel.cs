/*
 * Drives a loading screen: it shows a random tip in the player's language, saves or clears
 * progress according to the game controller's flags, optionally downloads asset bundles, and then
 * loads the target scene asynchronously while the progress bar follows it. Awake caches the
 * controller and the language choice. Start reads the level number and either starts the loadAsset
 * coroutine (levels above 2) or calls continueLoading directly. loadAsset also ends in
 * continueLoading, which repeats the save check only if nothing was saved yet, prepares for the
 * scene switch and starts checkProgress.
 */
using UnityEngine;
using System.Collections;

public class loadLevel : MonoBehaviour {
	public SpriteText tLoading;
	private GameObject gameControllerObj;
	private WhenLevelLoads gameController;
	private AsyncOperation asyncLoading;
	public  UIProgressBar progressBar;
	public 	SpriteText tip;
	private AudioListener cameraAudioListener;
	private Camera cameraUI;
	public 	string[] tipEnglish;
	public 	string[] tipSpanish;	
	/// <summary>
	/// The count comes from the English array alone, so the Spanish array needs at least as many
	/// entries for the random pick in Start to stay in range.
	/// </summary>
	private int totalTips;
	private bool SPANISH;
	private string assetToLoad;
	private int levelToLoad;
	private GameObject currentMusicManager;
	/// <summary>
	/// Static, so the previous level's bundle survives scene loads and can be unloaded before the
	/// next one is fetched in loadAsset.
	/// </summary>
	public static WWW assetLevel = null;
	/// <summary>
	/// Set only by saveGame; it stops continueLoading from saving a second time after Start has
	/// already saved.
	/// </summary>
	private bool gameAlreadySaved;
		
		
	void Awake () {
		totalTips = tipEnglish.Length;
		string systemLanguage = Application.systemLanguage.ToString().ToLower();
		// Spanish, Catalan and Basque systems get the Spanish tips and loading text; every other
		// language gets English.
		if (systemLanguage=="spanish" || systemLanguage=="catalan" || systemLanguage=="basque") {
			SPANISH=true;
			tLoading.Text="Cargando...";
		} else {
			SPANISH=false;
		}
		gameControllerObj = GameObject.FindGameObjectWithTag ("GameController");
		gameController = gameControllerObj.GetComponent<WhenLevelLoads>();
		cameraAudioListener = GetComponent<AudioListener>();
		// High priority gives background loading, such as the async scene load and bundle
		// downloads, more time per frame.
		Application.backgroundLoadingPriority = ThreadPriority.High;
	}
	
	/// <summary>
	/// Records the finished difficulty as a new row and deletes every save row. Each step catches
	/// its own SQLite error, so a failed insert still lets the delete run. It then clears the
	/// controller's update and finished flags.
	/// </summary>
	private void gameCompleted () {
		dbAccess DataAccess = new dbAccess();
		DataAccess.openDatabase();
		try {
			string[] values={GameManager.getDifficultyInt().ToString()};
			DataAccess.insertRow(DataAccess.tableDiffName, DataAccess.tableDiffFields, values);
		} catch (Mono.Data.Sqlite.SqliteException ex) {
			Debug.Log("Sqlite exception: " + ex);
		}
		try {
			DataAccess.deleteAllRows(DataAccess.tableSavesName);
		} catch (Mono.Data.Sqlite.SqliteException ex) {
			Debug.Log("Sqlite error when delete: "+ex);
		}
		DataAccess.closeDatabase();
		gameController.setUpdateWhenLoading(false);
		gameController.gameFinished=false;
	}
	
	/// <summary>
	/// Writes the scene, checkpoint, difficulty and the full GameManager stat block into the saves
	/// table. If the update throws a SQLite error, the database is still closed, the update flag is
	/// cleared and gameAlreadySaved is set.
	/// </summary>
	private void saveGame () {
		dbAccess DataAccess = new dbAccess();
		DataAccess.openDatabase();
		try {
			DataAccess.updateSaves(gameController.getSceneToSave(),gameController.getCheckpointToSave(),GameManager.getDifficultyInt(),GameManager.experience,GameManager.physicPoints,GameManager.magicPoints,GameManager.playerStrength,GameManager.playerDefense,GameManager.playerDexterity,
			                       GameManager.playerFaith,GameManager.piromancyLevel,GameManager.necromancyLevel, GameManager.holyLevel, GameManager.lightningLevel, GameManager.piromancyDamage, GameManager.necromancyDamage, GameManager.holyDamage,GameManager.lightningDamage, 
			                       GameManager.holyProtection, GameManager.health,GameManager.mana,GameManager.maxHealth,GameManager.maxMana,GameManager.playerLevel,GameManager.continues);		
		} catch (Mono.Data.Sqlite.SqliteException ex) {
			Debug.Log("Sqlite error: "+ex);
		}
		DataAccess.closeDatabase();
		gameController.setUpdateWhenLoading(false);
		gameAlreadySaved=true;
	}
	
	/// <summary>
	/// Restores a fresh character: base attributes, 100 health and mana, level 1, no checkpoint and
	/// 5 continues; continueLoading calls it before returning to level 1.
	/// </summary>
	public void putDefaultValues() {
		GameManager.experience = 0;
		GameManager.physicPoints=0;
		GameManager.magicPoints=0;
		GameManager.playerStrength=10;
		GameManager.playerDefense=5;
		GameManager.playerDexterity=10;
		GameManager.playerFaith=10;
		GameManager.piromancyLevel=0;
		GameManager.necromancyLevel=0;
		GameManager.holyLevel=0;
		GameManager.lightningLevel=0;
		GameManager.piromancyDamage=0;
		GameManager.necromancyDamage=0;
		GameManager.holyDamage=0;
		GameManager.lightningDamage=0;
		GameManager.holyProtection=0;
		GameManager.health=100f;
		GameManager.mana=100f;
		GameManager.maxHealth=100f;
		GameManager.maxMana=100f;
		GameManager.playerLevel=1;
		GameManager.checkpointToLoad=0;
		GameManager.lastCheckpoint=null;
		GameManager.lastCameraCheckpoint=null;
		GameManager.continues=5;
	}
	
	IEnumerator loadAsset() {
		// The shared player, camera, GUI and managers bundles are fetched only while the static
		// PlayerAsset is still null, so once per run.
		if (WhenLevelLoads.PlayerAsset==null && levelToLoad!=1) {
			// In the editor, bundles are read relative to the working directory and unloaded with
			// Unload(false) right after download, which keeps their loaded objects; in a build
			// they come from persistentDataPath and stay loaded.
			if (Application.isEditor) {
				WhenLevelLoads.PlayerAsset = new WWW ("file://Player.obb");
				yield return WhenLevelLoads.PlayerAsset;
				WhenLevelLoads.PlayerAsset.assetBundle.Unload(false);
				
				WhenLevelLoads.CameraAsset = new WWW ("file://Camera.obb");
				yield return WhenLevelLoads.CameraAsset;
				WhenLevelLoads.CameraAsset.assetBundle.Unload(false);
			
				WhenLevelLoads.GUIAsset = new WWW ("file://GUI.obb");
				yield return WhenLevelLoads.GUIAsset;
				WhenLevelLoads.GUIAsset.assetBundle.Unload(false);
				
				WhenLevelLoads.ManagersAsset	= new WWW ("file://Managers.obb");
				yield return WhenLevelLoads.ManagersAsset;
				WhenLevelLoads.ManagersAsset.assetBundle.Unload(false);
			} else {
				WhenLevelLoads.PlayerAsset = new WWW ("file://"+Application.persistentDataPath+"/Player.obb");
				yield return WhenLevelLoads.PlayerAsset;
			
				WhenLevelLoads.CameraAsset = new WWW ("file://"+Application.persistentDataPath+"/Camera.obb");
				yield return WhenLevelLoads.CameraAsset;
			
				WhenLevelLoads.GUIAsset = new WWW ("file://"+Application.persistentDataPath+"/GUI.obb");
				yield return WhenLevelLoads.GUIAsset;
			
				WhenLevelLoads.ManagersAsset	= new WWW ("file://"+Application.persistentDataPath+"/Managers.obb");
				yield return WhenLevelLoads.ManagersAsset;
			}
		}
		
		currentMusicManager = GameObject.Find("MusicManager");
		
		// Unload(true) also destroys the objects loaded from the previous level bundle before the
		// static reference is replaced.
		if (assetLevel != null)
			assetLevel.assetBundle.Unload(true);
		assetLevel = new WWW (assetToLoad);
		yield return assetLevel;
		
		// The old music manager is destroyed only after the new bundle finishes downloading.
		if (currentMusicManager != null)
			Destroy ( currentMusicManager );
		
		// Loads every asset of the level bundle before continueLoading starts the scene load.
		assetLevel.assetBundle.LoadAll();		
		continueLoading();
	}

	void Start () {
		gameAlreadySaved=false;
		if (SPANISH==true) {
			// Random.Range with int arguments excludes the upper bound; with 4 tips the index is 0
			// to 3.
			tip.Text=tipSpanish[Random.Range(0,totalTips)];
		} else {
			tip.Text=tipEnglish[Random.Range(0,totalTips)];
		}
		progressBar.Value=0;
		
		if (gameAlreadySaved==false) {
			shouldSaveGame();	
		}
		
		System.GC.Collect();
		
		levelToLoad = gameController.getLevelToLoad();
		// Levels 1 and 2 load their scene directly; higher levels need their bundle first, e.g.
		// level 4 reads level4.obb.
		if (levelToLoad>2) {
			if (Application.isEditor) {
				assetToLoad = "file://level"+levelToLoad+".obb";
			} else {
				assetToLoad = "file://"+Application.persistentDataPath+"/level"+levelToLoad+".obb";	
			}
			StartCoroutine("loadAsset");
		}
		else {
			continueLoading();
		}
	}
	
	void shouldSaveGame () {
		if (gameController.haveToUpdateWhenLoad()) {
			if (gameController.gameFinished==true) {
				gameCompleted ();
			}
			else if (GameManager.health>0) {
				saveGame();
			}
			else if (GameManager.health<=0 && GameManager.continues>0) {					
				GameManager.health=GameManager.maxHealth;
				GameManager.mana=GameManager.maxMana;
				saveGame();
			}				
		}
	}
	
	void continueLoading () {
		if (gameAlreadySaved==false) {
			shouldSaveGame();
		}
		
		// Going to level 1 removes the music manager, resets the player's stats and destroys the
		// game controller's object.
		if (levelToLoad==1) {
			currentMusicManager = GameObject.Find("MusicManager");
			if (currentMusicManager!=null)
				Destroy (currentMusicManager);
			putDefaultValues();
			Destroy(gameController.gameObject);
		}
		
		// If a player from the previous level still exists, its main camera, camera script and UI
		// camera are turned off; otherwise this object's audio listener is turned on.
		if (GameManager.playerTransform!=null) {
			cameraAudioListener.enabled=false;
			Camera cameraPlayer = GameObject.Find("Main Camera").GetComponent<Camera>();
			cameraPlayer.enabled=false;
			CameraCollisions cameraPlayerScript = GameObject.Find("Main Camera").GetComponent<CameraCollisions>();
			cameraPlayerScript.enabled=false;
			
			GameObject uiCameraObj = GameObject.Find("UI Camera");
			if (uiCameraObj!=null) {
				cameraUI = uiCameraObj.GetComponent<Camera>();
				cameraUI.enabled=false;
			}
		}
		else {
			cameraAudioListener.enabled=true;
		}
		// Stored globally; portalTeleport derives the next level from this value.
		WhenLevelLoads.levelLoaded=levelToLoad;
		string sceneToLoad = getLevelString(levelToLoad);
		asyncLoading = Application.LoadLevelAsync(sceneToLoad);
		StartCoroutine("checkProgress");
	}
	
	/// <summary>
	/// Maps level numbers to scene names; any number not listed, including 2, falls back to
	/// mainmenu.
	/// </summary>
	private string getLevelString (int value) {
		string returnString = "mainmenu";
		switch (value) {
			case 1: returnString = "mainmenu"; break;
			case 3: returnString = "dungeon"; break;
			case 4: returnString = "GothicCastle"; break;
			case 5: returnString = "Samples"; break;
			case 6: returnString = "new dungeon"; break;
			case 7: returnString = "UndergroundPassage"; break;
			case 8: returnString = "MoltenChasm"; break;
		}
		return returnString;
	}
	
	IEnumerator checkProgress () {
		// Copies the operation's progress, from 0 to 1, into the bar each frame until loading is
		// done.
		while(!asyncLoading.isDone) {
			progressBar.Value=asyncLoading.progress;
			yield return null;
		}
	}
}
