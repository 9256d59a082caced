// The scenes built into the player: 0 the installer (or the boot scene), 1 the main menu, 2 the loading screen.
using UnityEngine;

static class Scenes
{
	/// <summary>
	/// Kept in a static field because the scene builders registered below take no arguments.
	/// Installer reads it, so Register must run before scene 0 is built.
	/// </summary>
	static PreLoad.typeCompression compression;	// the build's texture compression (the download sub-domain)

	public static void Register(bool boot, PreLoad.typeCompression textureCompression)
	{
		compression = textureCompression;
		// Scene 0 gets one of two builders. With boot set, it gets only the preloadInitialScene
		// object; otherwise it gets the full installer. The cast gives the conditional operator a
		// delegate type, since two bare method groups have no type of their own.
		EngineHost.RegisterScene(0, "preload", boot ? (System.Action)Boot : Installer);
		EngineHost.RegisterScene(1, "mainmenu", MainMenuScene);
		EngineHost.RegisterScene(2, "loading", Loading);
	}

	/// <summary>
	/// Creates an object with no parent at the origin, passes the MainCamera tag, and adds a Camera
	/// component. Each caller adds its own AudioListener.
	/// </summary>
	static GameObject Camera(string name)
	{
		GameObject c = Make.Obj(name, null, Vector3.zero, "MainCamera");
		c.AddComponent<Camera>();
		return c;
	}

	static void Boot()
	{
		// In the boot variant, scene 0 holds only this object. There is no camera, no audio and no
		// installer UI.
		Make.Obj("Boot").AddComponent<preloadInitialScene>();
	}

	// The asset files on the download server, with their sizes (stubs/downloads/files).
	public static readonly string[] Assets = { "Player.obb", "Camera.obb", "GUI.obb", "Managers.obb",
		"level3.obb", "level4.obb", "level5.obb", "level6.obb", "level7.obb", "level8.obb" };
	/// <summary>
	/// Sizes[i] belongs to Assets[i], so both arrays must keep the same length (ten) and the same
	/// order. The values rise by 17000 from 217000 to 370000, for a total of 2935000. Installer
	/// hands PreLoad these same array objects, not copies.
	/// </summary>
	public static readonly int[] Sizes = { 217000, 234000, 251000, 268000, 285000, 302000, 319000, 336000, 353000, 370000 };

	static void Installer()
	{
		// The listener sits on the installer's camera so that the music source added below can be
		// heard.
		Camera("Camera").AddComponent<AudioListener>();
		GameObject go = Make.Obj("Installer");
		AudioSource music = go.AddComponent<AudioSource>();
		music.clip = Make.Clip("installer music");
		// Off, so the installer music stays silent until something calls Play on this source.
		music.playOnAwake = false;
		PreLoad p = go.AddComponent<PreLoad>();
		Transform t = go.transform;
		p.textureCompression = compression;
		p.gameVersion = 2;
		p.assetToDownload = Assets;
		p.assetSize = Sizes;
		p.downloadCompletedSFX = Make.Clip("download completed");
		p.SFXClick = Make.Clip("click");
		p.topText = Make.Text("Top Text", t);
		p.partialDownload = Make.Text("Partial Label", t);
		p.partialText = Make.Text("Partial Text", t);
		p.progressBar = Make.Bar("Partial Progress", t);
		p.totalDownload = Make.Text("Total Label", t);
		p.totalText = Make.Text("Total Text", t);
		p.totalProgressBar = Make.Bar("Total Progress", t);
		p.bottomText = Make.Text("Bottom Text", t);
		// The method name is plain text passed along with p, so the compiler never checks it
		// against PreLoad. Renaming startFetchData, launchGame, pauseDownload or exitInstaller
		// would silently break these buttons.
		p.installButton = Make.Button("Install", t, p, "startFetchData", "Install");
		p.startButton = Make.Button("Start", t, p, "launchGame", "Start");
		p.pauseButton = Make.Button("Pause", t, p, "pauseDownload", "Pause");
		p.exitButton = Make.Button("Exit", t, p, "exitInstaller", "Exit");
		// Every label, bar and button starts hidden. Only topText and bottomText are left visible
		// here.
		p.partialText.Hide(true);
		p.totalText.Hide(true);
		p.partialDownload.Hide(true);
		p.totalDownload.Hide(true);
		p.progressBar.Hide(true);
		p.totalProgressBar.Hide(true);
		p.installButton.Hide(true);
		p.startButton.Hide(true);
		p.pauseButton.Hide(true);
		p.exitButton.Hide(true);
		// The numbered comments give each entry's index, and entry 0 carries the %SIZE
		// placeholder. spanishText below lists the same 18 messages in the same order, so a
		// message added here needs its translation at the same index there.
		p.englishText = new[] {
			"The game needs to download %SIZE MB of data. Touch Install to begin.",	// 0
			"The memory card is not available. Insert or mount it and start again.",	// 1
			"Install",								// 2
			"Downloading...",							// 3
			"Connecting...",							// 4
			"Checking files...",							// 5
			"Start",								// 6
			"Download completed",							// 7
			"Current file",								// 8
			"Total",								// 9
			"Pause",								// 10
			"Download paused",							// 11
			"Exit",									// 12
			"Loading...",								// 13
			"A game update is available",						// 14
			"The update list is not valid. Try again later.",			// 15
			"No Internet connection. Connect and try again.",			// 16
			"There is not enough free space to install the game." };		// 17
		p.spanishText = new[] {
			"El juego necesita descargar %SIZE MB de datos. Toca Instalar para empezar.",
			"La tarjeta de memoria no está disponible. Insértala o móntala y vuelve a empezar.",
			"Instalar",
			"Descargando...",
			"Conectando...",
			"Comprobando archivos...",
			"Empezar",
			"Descarga completada",
			"Archivo actual",
			"Total",
			"Pausa",
			"Descarga en pausa",
			"Salir",
			"Cargando...",
			"Hay una actualización del juego",
			"La lista de actualización no es válida. Inténtalo más tarde.",
			"No hay conexión a Internet. Conéctate y vuelve a intentarlo.",
			"No hay espacio libre suficiente: el juego necesita %SIZE MB." };
	}

	static void MainMenuScene()
	{
		// The menu camera also holds the scene's AudioListener. Its Camera component is handed to
		// MainMenu below as mainCamera.
		GameObject cam = Camera("Main Camera");
		cam.AddComponent<AudioListener>();
		// Tagged GameController and given to MainMenu as gameControllerObj.
		GameObject controller = Make.Obj("GameController", null, Vector3.zero, "GameController");
		controller.AddComponent<WhenLevelLoads>();

		// Placed six units along z from the camera, which the Camera helper puts at the origin.
		// MainMenuWizardAnimation gets that camera's transform.
		GameObject wizard = Make.Obj("Wizard", null, new Vector3(0, 0, 6));
		Make.Clips(wizard, "idle2", "combatMode1", "dodgeToRight");
		wizard.AddComponent<MainMenuWizardAnimation>().myCamera = cam.transform;

		GameObject menu = Make.Obj("Menu");
		MainMenu m = menu.AddComponent<MainMenu>();
		Transform t = menu.transform;
		m.mainCamera = cam.GetComponent<Camera>();
		m.gameControllerObj = controller;
		// Both sound sources are child objects of the menu with playOnAwake off, so they only
		// sound when explicitly played.
		m.clickSFX = Make.Obj("Click SFX", t).AddComponent<AudioSource>();
		m.clickSFX.clip = Make.Clip("click");
		m.clickSFX.playOnAwake = false;
		m.errorSFX = Make.Obj("Error SFX", t).AddComponent<AudioSource>();
		m.errorSFX.clip = Make.Clip("error");
		m.errorSFX.playOnAwake = false;
		// These three panel names must match the strings passed to Transform.Find below. Find
		// returns null for a child name it cannot find.
		m.panelManager = Make.Panels("Menu Panels", t, "Main Menu", "Difficulty", "Fade");

		Transform main = m.panelManager.transform.Find("Main Menu");
		UIButton newGame = Make.Button("New Game", main, m, "chooseDifficulty", "New game");
		m.bContinue = Make.Button("Continue", main, m, "continueGame", "Continue");
		UIButton credits = Make.Button("Credits", main, m, "showCredits", "Credits");
		UIButton help = Make.Button("Help", main, m, "showHelp", "Help");
		UIButton quit = Make.Button("Quit", main, m, "quitGame", "Quit");

		Transform dif = m.panelManager.transform.Find("Difficulty");
		SpriteText choose = Make.Text("Choose Difficulty", dif, "Choose the difficulty");
		// Only Normal is wired to difficultyNormal. Hard, Hardcore and Heroic all call
		// errorSelect, and their labels are greyed out just below.
		m.difNormal = Make.Button("Normal", dif, m, "difficultyNormal");
		m.difHard = Make.Button("Hard", dif, m, "errorSelect");
		m.difHardcore = Make.Button("Hardcore", dif, m, "errorSelect");
		m.difHeroic = Make.Button("Heroic", dif, m, "errorSelect");
		m.difNormalText = Make.Text("Normal Text", dif, "Normal");
		m.difHardText = Make.Text("Hard Text", dif, "Hard");
		m.difHardcoreText = Make.Text("Hardcore Text", dif, "Hardcore");
		m.difHeroicText = Make.Text("Heroic Text", dif, "Heroic");
		m.difHardText.SetColor(Color.gray);
		m.difHardcoreText.SetColor(Color.gray);
		m.difHeroicText.SetColor(Color.gray);
		m.difDescription = Make.Text("Difficulty Description", dif, "Standard level difficulty.\n\n- Rewards:\n\tUnlock Hard mode");
		UIButton start = Make.Button("Start Game", dif, m, "startNewGame", "Start");
		// Spanish descriptions in button order: Normal, Hard, Hardcore, Heroic. Only the English
		// text for Normal is set here, on difDescription above.
		m.difDescSpa = new[] {
			"Dificultad estándar.\n\n- Recompensa:\n\tDesbloquea el modo Difícil",
			"Modo difícil. Enemigos más duros. Más daño de trampas y caídas.\n\n- Recompensa:\n\tDesbloquea el modo Hardcore",
			"Modo hardcore. Las trampas matan al instante. Enemigos más duros y más daño de caídas.\n\n- Recompensa:\n\tDesbloquea el modo Heroico",
			"Modo heroico. Una vida en todo el juego: si mueres, empiezas de nuevo. Sin partida guardada. Trampas y caídas matan al instante. "
				+ "Más enemigos, más rápidos y muy duros." };

		Make.Text("Fade", m.panelManager.transform.Find("Fade"));

		// The credits roll is a separate child of the menu, placed ten units up and six along z.
		// It carries the CreditsRoll script, its text and its own Back button.
		GameObject roll = Make.Obj("Credits", t, new Vector3(0, 10, 6));
		m.creditsText = Make.Text("Credits Text", roll.transform);
		m.creditsScript = roll.AddComponent<CreditsRoll>();
		m.creditsEng = "Credits\nProgramming, art and music: the game's team\nThanks for playing";
		m.creditsSpa = "Créditos\nProgramación, arte y música: el equipo del juego\nGracias por jugar";
		UIButton back = Make.Button("Credits Back", roll.transform, m, "backFromCredits", "Back");

		// These are parallel arrays. buttonSpanish[i] is the Spanish label for buttonEnglish[i]
		// (seven each), and labelSpanish[i] is the one for labelEnglish[i] (five each). A new
		// button or label must go into both arrays at the same position.
		m.buttonEnglish = new[] { newGame, m.bContinue, credits, help, quit, start, back };
		m.buttonSpanish = new[] { "Nueva partida", "Continuar", "Créditos", "Ayuda", "Salir", "Empezar", "Volver" };
		m.labelEnglish = new[] { choose, m.difNormalText, m.difHardText, m.difHardcoreText, m.difHeroicText };
		m.labelSpanish = new[] { "Elige la dificultad", "Normal", "Difícil", "Hardcore", "Heroico" };
	}

	static void Loading()
	{
		// The loading scene hangs everything on its camera. loadLevel, the texts, the bar and the
		// spinning sprite are all attached to it or parented under it.
		GameObject cam = Camera("Loading Camera");
		cam.AddComponent<AudioListener>();
		loadLevel l = cam.AddComponent<loadLevel>();
		Transform t = cam.transform;
		l.tLoading = Make.Text("Loading Text", t, "Loading...");
		l.progressBar = Make.Bar("Loading Progress", t);
		l.tip = Make.Text("Tip", t);
		// tipSpanish holds the same five tips in the same order, so the tip at index i has its
		// translation at index i.
		l.tipEnglish = new[] {
			"Tip: hold the block button to take less damage.",
			"Tip: touch a spell slot to choose the spell you cast.",
			"Tip: spend your skill points in the stats sheet.",
			"Tip: touching a checkpoint saves where you continue after dying.",
			"Tip: mana pickups fly to you after a few seconds." };
		l.tipSpanish = new[] {
			"Consejo: mantén el botón de bloqueo para recibir menos daño.",
			"Consejo: toca una ranura de hechizo para elegir el hechizo que lanzas.",
			"Consejo: reparte tus puntos de habilidad en la hoja de estadísticas.",
			"Consejo: tocar un punto de control guarda dónde continúas al morir.",
			"Consejo: el maná que sueltan los enemigos vuela hacia ti tras unos segundos." };
		Make.Obj("Loading Sprite", t).AddComponent<rotateLoadingSprite>();
	}
}
