/*
 * Drives the start menu. It sets texts from the system language, reads unlocked difficulties from
 * the database and wires the difficulty buttons to their handlers by method name. Each difficulty
 * handler sets currentDifficulty and highlights that label. Starting a new game writes a fresh
 * save row, hands level 3 and the difficulty to the WhenLevelLoads controller, then fades and
 * loads scene 2. Menu transitions turn the camera 2 degrees per frame before showing a panel, and
 * Start relies on the components Awake caches from gameControllerObj and mainCamera.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour
{
	public Camera mainCamera;
	private Transform mainCameraObj;

	// Paneles
	public UIPanelManager panelManager;

	// Botones
	public UIButton difNormal;
	public UIButton difHard;
	public UIButton difHardcore;
	public UIButton difHeroic;

	// Descripcion dificultad
	public SpriteText difDescription;

	// Nombres dificultad altas
	public SpriteText difNormalText;
	public SpriteText difHardText;
	public SpriteText difHardcoreText;
	public SpriteText difHeroicText;

	// Continuar partida guardada
	public UIButton bContinue;

	// GameController
	public GameObject gameControllerObj;

	// SFX buttons
	public AudioSource clickSFX;
	public AudioSource errorSFX;

	/// <summary>
	/// Parallel to buttonSpanish: buttonSpanish[i] replaces the text of buttonEnglish[i], so
	/// buttonSpanish needs at least as many entries.
	/// </summary>
	public UIButton[] buttonEnglish;
	public string[] buttonSpanish;
	private int totalButtons;
	
	/// <summary>
	/// Parallel to labelSpanish by index, with the same length requirement as the button arrays.
	/// </summary>
	public SpriteText[] labelEnglish;
	public string[] labelSpanish;
	private int totalLabels;

	private WhenLevelLoads gameController;

	/// <summary>
	/// Target euler angle for the camera coroutines; each caller sets it right before starting one.
	/// </summary>
	private float rotateTo;

	/// <summary>
	/// Unlock flags filled by unlockDifficulty. Normal has no flag because colorsDifficulty always
	/// shows it as available.
	/// </summary>
	private bool diffHard = false;
	private bool diffHardcore = false;
	private bool diffHeroic = false;
	
	/// <summary>
	/// 1 Normal, 2 Hard, 3 Hardcore, 4 Heroic, matching the cases in colorsDifficulty; startNewGame
	/// writes it to the save row and the controller.
	/// </summary>
	private int currentDifficulty = 1;

	/// <summary>
	/// Indexed by difficulty minus one, so Hard uses entry 1 and Heroic entry 3.
	/// </summary>
	public string[] difDescSpa;

	// Texto creditos
	public SpriteText creditsText;
	public string creditsSpa;
	public string creditsEng;

	// Script para hacer scroll
	public CreditsRoll creditsScript;
	
	/// <summary>
	/// Panel name that rotateCamera brings in once the turn ends.
	/// </summary>
	private string menuToBring;
	
	/// <summary>
	/// Highlight for the chosen label; other unlocked labels are white and locked ones gray.
	/// </summary>
	private Color selectedColor = new Color(225f/255f, 200f/255f, 70f/255f, 1f);

	void errorSelect() {
		errorSFX.Play ();
	}

	void showHelp() {
		Application.OpenURL ("http://www.help-site.example/help.php");
	}
	
	/// <summary>
	/// Repaints all four labels from the unlock flags, then overrides the selected one. Example:
	/// selected 2 with only Hard unlocked gives Normal white, Hard highlighted, Hardcore and Heroic
	/// gray. A value outside 1 to 4 leaves only the unlock colors.
	/// </summary>
	void colorsDifficulty(int selected) {
		difNormalText.SetColor(Color.white);
		
		if(diffHard) {
			difHardText.SetColor(Color.white);
		} else {
			difHardText.SetColor(Color.gray);
		}
		
		if(diffHardcore) {
			difHardcoreText.SetColor(Color.white);
		} else {
			difHardcoreText.SetColor(Color.gray);
		}
		
		if(diffHeroic) {
			difHeroicText.SetColor(Color.white);
		} else {
			difHeroicText.SetColor(Color.gray);
		}
		
		switch(selected) {
			case 1:
				difNormalText.SetColor(selectedColor);
			break;
			case 2:
				difHardText.SetColor(selectedColor);
			break;
			case 3:
				difHardcoreText.SetColor(selectedColor);
			break;
			case 4:
				difHeroicText.SetColor(selectedColor);
			break;
		}
	}

	void difficultyNormal() {
		clickSFX.Play();
		currentDifficulty = 1;

		difDescription.Text = null;
		if(GameManager.SPANISH) {
			difDescription.Text = difDescSpa[0];
		} else {
			difDescription.Text = "Standard level difficulty.\n\n- Rewards:\n\tUnlock Hard mode";
		}

		colorsDifficulty(currentDifficulty);
	}
	
	/// <summary>
	/// unlockDifficulty wires difHard to this method by its name string, so renaming it breaks the
	/// button.
	/// </summary>
	void difficultyHard() {
		clickSFX.Play();
		currentDifficulty = 2;

		difDescription.Text = null;
		if(GameManager.SPANISH) {
			difDescription.Text = difDescSpa[1];
		} else {
			difDescription.Text = "Hard mode. Harder enemies. More damage from traps and pitfalls\n\n- Rewards:\n\tUnlock Hardcore mode";
		}

		colorsDifficulty(currentDifficulty);
	}
	
	/// <summary>
	/// Wired by name to difHardcore in unlockDifficulty.
	/// </summary>
	void difficultyHardcore() {
		clickSFX.Play();
		currentDifficulty = 3;

		difDescription.Text = null;
		if(GameManager.SPANISH) {
			difDescription.Text = difDescSpa[2];
		} else {
			difDescription.Text = "Hardcore mode. Traps are instant kill. Harder enemies and more damage from pitfalls.\n\n- Rewards:\n\tUnlock Heroic mode";
		}

		colorsDifficulty(currentDifficulty);
	}
	
	/// <summary>
	/// Wired by name to difHeroic in unlockDifficulty.
	/// </summary>
	void difficultyHeroic() {
		clickSFX.Play();
		currentDifficulty = 4;

		difDescription.Text = null;
		if(GameManager.SPANISH) {
			difDescription.Text = difDescSpa[3];
		} else {
			difDescription.Text = "Heroic mode. 1 life in all game, if you die you start again. No save game. Traps and pitfalls are instant kill. More enemies, faster and really hard.";
		}

		colorsDifficulty(currentDifficulty);
	}

	/// <summary>
	/// The first column of each row is an unlocked tier: 1 opens Hard, 2 Hardcore and 3 Heroic, and
	/// other values are ignored. A SqliteException is taken to mean the table is missing, so it is
	/// created empty and every tier above Normal stays locked. Unlocked buttons are pointed at
	/// their handler; locked ones keep their existing methodToInvoke.
	/// </summary>
	public void unlockDifficulty() {
		dbAccess myDatabase = new dbAccess ();
		myDatabase.openDatabase ();

		// Check if table exists
		try {
			System.Data.IDataReader reader = myDatabase.selectAllFrom(myDatabase.tableDiffName);

			while(reader.Read()) {
				int unlockedDif = (int)reader.GetValue(0);

				switch(unlockedDif) {
					case 1:
						diffHard = true;
					break;
					case 2:
						diffHardcore = true;
					break;
					case 3:
						diffHeroic = true;
					break;
				}
			}
		} catch(Mono.Data.Sqlite.SqliteException) {
			// Table doesn't exist, create it
			myDatabase.createTable(myDatabase.tableDiffName, myDatabase.tableDiffFields, myDatabase.tableDiffTypes);
		}

		myDatabase.closeDatabase ();

		if(diffHard) {
			difHardText.SetColor(Color.white);
			difHard.methodToInvoke = "difficultyHard";
		}

		if(diffHardcore) {
			difHardcoreText.SetColor(Color.white);
			difHardcore.methodToInvoke = "difficultyHardcore";
		}

		if(diffHeroic) {
			difHeroicText.SetColor(Color.white);
			difHeroic.methodToInvoke = "difficultyHeroic";
		}
	}
	
	void Awake() {
		// No dejar que la pantalla se bloquee
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// FPS
		Application.targetFrameRate = 60;

		// Referenciar el gameController para cargar el juego en determinado nivel
		gameController = gameControllerObj.GetComponent<WhenLevelLoads>();

		// Referenciar la camara para girarla
		mainCameraObj = mainCamera.GetComponent<Transform>();

		// Almacenar lenguajes
		totalButtons = buttonEnglish.Length;
		totalLabels = labelEnglish.Length;
	}
	

	/// <summary>
	/// Runs after Awake, so gameController is already cached here.
	/// </summary>
	void Start() {
		// Poner la dificultad por defecto
		gameController.difficultyToLoad = 1;

		// Obtener el idioma del sistema operativo
		string language = Application.systemLanguage.ToString ();
		language = language.ToLower ();
		
		// Catalan and Basque systems also get the Spanish texts. GameManager.SPANISH is set here
		// and read later by the difficulty handlers.
		if(language == "spanish" || language == "catalan" || language == "basque") {
			// Cargar idioma
			// Botones
			creditsText.Text = creditsSpa;
			GameManager.SPANISH = true;
			
			if(totalButtons > 0) {
				for(int i = 0; i < totalButtons; i++) {
					buttonEnglish[i].Text = buttonSpanish[i];
				}
			}
			
			// Labels
			if(totalLabels > 0) {
				for(int i = 0; i < totalLabels; i++) {
					labelEnglish[i].Text = labelSpanish[i];
				}
			}
		} else {
			creditsText.Text = creditsEng;
		}

		// Show/Hide continue game button
		// Check prefs to enable/disable continue button
		bool saved = gameController.getSavedGame ();
		
		// Without a saved game the Continue button is hidden; otherwise it stays as laid out.
		if (saved == false) {
			bContinue.Hide(true);
		}

		/** Abrir el panel principal */
		Invoke ("Begin", 0.2f);

		// Runs synchronously, before the delayed Begin fires, so the difficulty labels are colored
		// before the main panel arrives.
		unlockDifficulty ();
	}

	/// <summary>
	/// Public and kept under this name because Start invokes it by string.
	/// </summary>
	public void Begin () {
		panelManager.BringIn("Main Menu");
	}

	// Cargar el nivel
	public void loadLevel() {
		// The fade panel comes in first, and the coroutine waits 0.5 s so the fade can show before
		// scene 2 loads.
		panelManager.BringIn ("Fade");

		StartCoroutine (loadLevelDelay());
	}

	/// <summary>
	/// Loads scene 2 at once, with no fade; continueGame takes this path.
	/// </summary>
	public void loadLevelNow() {
		gameController.setLoadFromMainMenu (true);
		Application.LoadLevel(2);
	}

	private IEnumerator loadLevelDelay() {
		gameController.setLoadFromMainMenu (true);		

		yield return new WaitForSeconds (0.5f);

		Application.LoadLevel(2);
	}
	
	/// <summary>
	/// Raises the yaw 2 degrees per frame from its current value until it passes rotateTo, with
	/// pitch and roll forced to 0, then brings in menuToBring. From 0 toward 90 it sets 0, 2 … 90
	/// over 46 frames. If the yaw already exceeds rotateTo, nothing moves and no panel appears.
	/// </summary>
	private IEnumerator rotateCamera() {
		float cameraY = mainCameraObj.rotation.eulerAngles.y;

		if (cameraY <= rotateTo) {
			while(cameraY <= rotateTo) {
				mainCameraObj.eulerAngles = new Vector3(0f, cameraY, 0f);
				cameraY += 2f;
				yield return null;	

			}
			
			panelManager.BringIn(menuToBring);
		}
	}
	
	// Seleccionar dificultad
	public void chooseDifficulty() {
		rotateTo = 90f;
		menuToBring = "Difficulty";
		// Started by its string name, so renaming the coroutine breaks this call.
		StartCoroutine("rotateCamera");
	}
	
	// Ver creditos
	public void showCredits() {
		rotateTo = 90f;
		// The credits roll starts at once, not after the tilt ends.
		StartCoroutine("rotateCameraVertical");
		creditsScript.activate();
	}
	
	// Ocultar creditos
	public void backFromCredits() {
		rotateTo = 0f;
		StartCoroutine("restoreCamera");
		creditsScript.deactivate();
	}

	/// <summary>
	/// Lowers the pitch 2 degrees per frame, for example 90, 88 … 0, and only then resets the
	/// credits roll. If the pitch is already below rotateTo, the reset does not happen.
	/// </summary>
	private IEnumerator restoreCamera() {
		float cameraX = mainCameraObj.rotation.eulerAngles.x;
		
		if (cameraX >= rotateTo) {
			while(cameraX >= rotateTo) {
				mainCameraObj.eulerAngles = new Vector3(cameraX, 0f, 0f);
				cameraX -= 2f;
				yield return null;	
			}
			
			creditsScript.reset();
		}
	}
	
	/// <summary>
	/// Same stepping as rotateCamera but on the pitch, with yaw and roll held at 0; nothing runs
	/// when it finishes.
	/// </summary>
	private IEnumerator rotateCameraVertical() {
		float cameraX = mainCameraObj.rotation.eulerAngles.x;
		
		if (cameraX <= rotateTo) {
			while(cameraX <= rotateTo) {
				mainCameraObj.eulerAngles = new Vector3(cameraX, 0f, 0f);
				cameraX += 2f;
				yield return null;	
			}
		}
	}
	
	// Empezar juego nuevo
	public void startNewGame() {
		// Borrar datos anteriores
		dbAccess myDatabase = new dbAccess ();
		myDatabase.openDatabase ();
		
		try {
			// Earlier saves are removed before the new row goes in.
			myDatabase.deleteAllRows(myDatabase.tableSavesName);

			// Crear nueva partida en la BBDD (directamente en el nivel 3)
			string[] rowsToInsert = { "null", "3", "0", currentDifficulty.ToString(), myDatabase.getDateTime(), "0", "0", "0",
										"15", "6", "10", "5", "0", "0", "0", "0", "0", "0", "0", "0", "0", "100", "100", "100", "100", "1", "5"};
			
			// Values must follow the order of tableSavesFields. The second value is the starting
			// level 3, and the fourth is the chosen difficulty.
			myDatabase.insertRow(myDatabase.tableSavesName, myDatabase.tableSavesFields, rowsToInsert);
		} catch(Mono.Data.Sqlite.SqliteException e) {
			// A database error is only logged; the game still starts with the settings below.
			Debug.Log (e.ToString ()); 
		}
		
		myDatabase.closeDatabase();
		
		// The controller gets level 3 and the chosen difficulty with savedGame false, matching the
		// row just written.
		gameController.setUpdateWhenLoading(false);
		gameController.setSavedGame(false);
		gameController.setLevelToLoad(3);
		gameController.setDifficultyToLoad(currentDifficulty);
		loadLevel();
	}
	
	// Continuar juego
	public void continueGame() {
		// Continuar una etapa automatica
		gameController.setUpdateWhenLoading(false);
		// Unlike startNewGame, this marks a saved game and loads without the fade.
		gameController.setSavedGame(true);
		gameController.setLoadFromMainMenu(true);		
		loadLevelNow();
	}
	
	// Salir del juego
	public void quitGame() {
		Application.Quit();
	}

	/// <summary>
	/// Unity reports the Android back button as Escape, so back also quits from the menu.
	/// </summary>
	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			quitGame();
		}
	}
	
}
