using UnityEngine;
using System.Collections;

/// <summary>
/// Plays a sequence of dialogs. dialogCharacters, dialogTextEng and dialogTextSpa are read by the
/// same index currentDialog. The count comes from dialogCharacters, so both text arrays need at
/// least that many entries.
/// </summary>
public class DialogManager : MonoBehaviour {
	
	public float typingSpeed = 0.05f;
	public int dialogNumber = 1;	// Posición de la cámara
	public int timeout = 45;
	
	private Transform cameraDialogPosition;
	private Camera cameraDialog;
	private Camera mainCamera;
	private Camera headCamera;
	private Camera UICamera;
	private PlayerMain playerScript;
	
	public UIPanelManager dialogPanelManager;
	public SpriteText dialogSpriteText;
	
	private EZScreenPlacement dialogSpriteTextScreen; // Screen position & pixel offset reference to dynamically move text box
	private string currentText;
	private int totalDialogs;    // How many dialogs we have?
	
	public GameObject[] dialogCharacters;
	public string[] dialogTextEng;
	public string[] dialogTextSpa;
	
	private int currentDialog = 0; // Auxiliar para cambiar entre los diferentes diálogos
	private int touches = 0;       // Toques en la pantalla
	private bool isTyping;         // Is the box Drawing the text?
	
	public bool repositionOnStart;
	
	// Object that activates the Dark Knight battle. It's used after end of dialog
	public triggerActivateDarkKnight triggerDarkKnight;
	// Object that starts the Dark Mage battle
	public activateDarkmage triggerActivateDarkMage;
	
	void Awake () {
		// About Dialog
		totalDialogs = dialogCharacters.Length;
		
		// Enable camera for the dialog scene
		cameraDialog = GameObject.Find("Camera dialog").GetComponent<Camera>();
		
		// Posiciona la camara dialogo en la posición correspondiente
		string cameraPositionName = "Camera dialog position " + dialogNumber;
		// Needs a scene object named "Camera dialog position N", where N is dialogNumber. For
		// example, dialogNumber 3 looks up "Camera dialog position 3". If no such object exists,
		// Find returns null and this line throws.
		cameraDialogPosition = GameObject.Find(cameraPositionName).GetComponent<Transform>();
	}
	
	public void repositionCamera () {
		// Posiciona la position
		cameraDialog.transform.position = cameraDialogPosition.position;

		// Ex Get Panel Text related Text2D & Screen Position Component
		dialogSpriteText.renderCamera = cameraDialog;

		// Posiciona el panel de texto
		dialogSpriteTextScreen = dialogSpriteText.GetComponent<EZScreenPlacement>();
		// Both the text and its placement must use the dialog camera before PositionOnScreen, so
		// the box is placed in that camera's view.
		dialogSpriteTextScreen.renderCamera = cameraDialog;
		dialogSpriteTextScreen.PositionOnScreen();
	}
	
	//==================================================================
	// Algunas cosas para usar por defecto en los scripts
	//==================================================================
	void Start () {
		// When repositionOnStart is false, startDialog repositions instead. Start then disables
		// this component, so Update ignores touches until startDialog enables it.
		if (repositionOnStart)
			repositionCamera();
		
		// Asigna componentes del player
		playerScript = GameManager.playerTransform.GetComponent<PlayerMain>();
		// GameManager.playerTransform must already be set, which GameManager.Awake does, before
		// this Start runs.
		mainCamera = playerScript.getMainCameraObj();
		headCamera = playerScript.getHeadCameraObj();
		UICamera = playerScript.getUICameraObj();
		
		// Activar este script desdepués de que otro activado se ejecute
		enabled = false;
	}
	
	//==================================================================
	//Es llamado cada N segundos automáticamente para ir por el próximo
	//diálogo
	//==================================================================
	IEnumerator autoNextDialog () {
		// timeout is in seconds. nextDialog restarts this coroutine on every advance, so each
		// dialog gets its own full timeout.
		yield return new WaitForSeconds(timeout);
		nextDialog();
	}
	
	//==================================================================
	// Si tocá on click la pantalla ejecuta el próximo diálogo
	//==================================================================
	void Update () {
		// On the first tap, typing is completed if still running. From the second tap on, the
		// dialog advances, or the text is completed if still typing. A first tap after typing has
		// finished does nothing, so advancing then takes two taps. touches is reset only when
		// advancing.
		if (Input.touchCount > 0) {
			if (Input.GetTouch(0).phase == TouchPhase.Began) {
				touches += 1;
				
				if (touches == 1) {
					if (isTyping) {
						completeText();
					}
				}
				
				if (touches >= 2) {
					if (!isTyping) {
						StopCoroutine("startFade");
						touches = 0;
						
						nextDialog();
					} else {
						completeText();
					}
				}
			}
		}
	}
	
	//==================================================================
	// Asigna que texto se ejecutará dependiendo del lenguaje
	//==================================================================
	void assignCurrentText () {
		if (GameManager.SPANISH) {
			currentText = dialogTextSpa[currentDialog];
		} else {
			currentText = dialogTextEng[currentDialog];
		}
	}
	
	//==================================================================
	// Principal Coroutine, it's used to type the current text inside
	// the text panel
	//==================================================================
	IEnumerator typeText () {
		// Each character waits typingSpeed, plus extra pauses. A '.' waits 1s unless the next char
		// is also '.' or it is the last char, so "..." pauses only after the final dot. A ',' or
		// '!' waits 0.5s. A '?' waits 0.5s unless followed by '!' or it ends the text.
		int len = currentText.Length;
		
		// Clear SpriteText
		dialogSpriteText.Text = string.Empty;
		isTyping = true;
		
		for (int i = 0; i < len; i++) {
            string nextChar = currentText.Substring(i, 1);
            dialogSpriteText.Text += nextChar;
			
			if (nextChar == ".") {
			    // esperar hasta nextPunto
			    int nextPoint = i + 1;
				if (nextPoint < len) {
			        string charAfterPoint = currentText.Substring(nextPoint, 1);
					if (charAfterPoint != ".") {
						yield return new WaitForSeconds(1.0f);
					}
				}
			} else if (nextChar == ",") {
				yield return new WaitForSeconds(0.5f);
			} else if (nextChar == "?") {
				// esperar hasta nextPunto
			    int nextSign = i + 1;
				if (nextSign < len) {
			        string charAfterSign = currentText.Substring(nextSign, 1);
					if (charAfterSign != "!") {
						yield return new WaitForSeconds(0.5f);
					}
				}
			} else if (nextChar == "!") {
				yield return new WaitForSeconds(0.5f);
			}

            yield return new WaitForSeconds(typingSpeed);
        }
		
		isTyping = false;
	}
	
	//==================================================================
	// Desactiva la corrutina de efecto máquina de escribir (typeText)
	// y escribe el texto entero
	//==================================================================
	public void completeText () {
		// Detenemos la corrutina
		StopCoroutine("typeText");
		// Stopping by name works only because typeText is always started with
		// StartCoroutine("typeText").
		isTyping = false;
		dialogSpriteText.Text = currentText;
	}
	
	//==================================================================
	// Methodo que se ejecuta al cambiar de diálogo. Se detiene la corrutina
	// de autoNextDialog() para evitar fallos en el cambio de textos entrantes
	//==================================================================
	IEnumerator startFade () {
		// Cierra panel texto y espera para abrir de nuevo
		dialogPanelManager.Dismiss();
		
		// Desabilita los diálogos previos
		if (currentDialog > 0) {
			// Only the immediately previous character is turned off, which relies on dialogs
			// advancing one step at a time. It goes before the wait, so a tap that stops this
			// coroutine during the wait cannot leave it on.
			int previousCharacter = (currentDialog - 1);
			dialogCharacters[previousCharacter].animation.Stop();
			dialogCharacters[previousCharacter].SetActiveRecursively(false);
		}
		
		// The panel stays closed for half a second before the next text starts typing.
		yield return new WaitForSeconds(0.5f);
		
		assignCurrentText();
		StartCoroutine("typeText");
		
		assignCurrentAnimation();
		dialogPanelManager.BringIn("Panel Text Dialog");
	}
	
	//==================================================================
	// Empieza a mostrar la secuencia de diálogos y ejecuta la corrutina
	// principal -> startFade
	//==================================================================
	public void startDialog () {
		if (!repositionOnStart)
			repositionCamera();
		
		dialogSpriteText.Text = string.Empty;
		cameraDialog.enabled = true;
		dialogPanelManager.BringIn("Panel Text Dialog");

		// Deshabilita otros scripts y cámara principal
		mainCamera.enabled = false;
		headCamera.enabled = false;
		UICamera.enabled = false;
		playerScript.enabled = false;
		
		// Restarts the sequence from the first dialog each time startDialog is called.
		currentDialog = 0;
		assignCurrentText();
		
		assignCurrentAnimation();
		StartCoroutine("startFade");
		
		// Reset todos los touches para evitar fallos
		touches = 0;
		
		// Activa este script y empieza el auto camboio automático de los diálogos
		enabled = true;
		// Enabling the component lets Update read touches; the timeout now starts counting.
		StartCoroutine("autoNextDialog");
	}
	
	//==================================================================
	// Habilita el personaje del diálogo actual y su animación
	//==================================================================
	void assignCurrentAnimation () {
		dialogCharacters[currentDialog].animation.Play();
		dialogCharacters[currentDialog].SetActiveRecursively(true);
	}
	
	public void nextDialog () {
		if (isTyping) {
			completeText();
		}
		
		// With 3 dialogs, indices 0..2 are shown; advancing from index 2 ends the sequence.
		if (currentDialog < (totalDialogs - 1)) {
			currentDialog++;
			
			// Detener todas las loops
			StopCoroutine("autoNextDialog");
			
			// Start coroutines again
			StartCoroutine("startFade");
			// Restarted after the stop above, so the timeout counts from this dialog, not the
			// previous one.
			StartCoroutine("autoNextDialog");
		} else {
			endDialog();
		}
	}
	
	//==================================================================
	// Cierra todos los diálogos y vuelve a habilitar los scripts desactivados
	//==================================================================
	public void endDialog () {
		// Stop coroutine automático para que no se ejecute la última vez en el dialogo
		StopCoroutine("autoNextDialog");
		dialogPanelManager.Dismiss();
		
		// Reactiva los scripts para que puedas caminar
		playerScript.enabled = true;
		mainCamera.enabled = true;
		cameraDialog.enabled = false;
		UICamera.enabled = true;
		
		// Desactiva este script
		enabled = false;
		
		// Fade		
		playerScript.fadeCameraScript.CameraFadeOut();
		
		// Prepara la batalla del caballero oscuro
		if (triggerDarkKnight != null)
			triggerDarkKnight.prepareForBattle();
		
		// Prepara la batalla del mago oscuro
		if (triggerActivateDarkMage != null)
			triggerActivateDarkMage.startBattle();
	}
}
