/*
 * Runs the in-game pause and options panels: opening the pause menu, toggling blood, mapping the
 * rotation slider to camera speed, storing options, restarting from the last checkpoint and
 * quitting to the main menu. GameManager.canOverlayWindow acts as a shared lock: showPauseMenu
 * opens only while it is true and then clears it, and back, resetLevel and quitMainMenu set it
 * true again.
 */
using UnityEngine;

public class pauseMenuFunctions : MonoBehaviour {
	public UIPanelManager myPanel;
	public GameObject panelToActivate;
	public AudioClip SFXClick;
	public AudioClip SFXSelect;
	public UISlider rotationSense;
	public UIButton checkBloodButton;
	public Texture2D checkTexture;
	public Texture2D uncheckTexture;
	
	private PlayerMain playerScript;
	private UIPanelManager deathPanelManager;
	public bool menuOpened;
	
	private void parseRotationSlider (IUIObject obj) {
		if (obj != null) {
			if (menuOpened==true) {
				// Maps slider values 0 to 1 onto rotation speeds 80 to 180, e.g. 0.5 gives 130.
				GameManager.rotateSpeed=rotationSense.Value*100+80;
			}
		}
	}
	
	private void switchBlood() {
		playSFXSelect();
		if (GameManager.blood==true) {
			checkBloodButton.SetTexture(uncheckTexture);
			GameManager.blood=false;
		} else {
			checkBloodButton.SetTexture(checkTexture);
			GameManager.blood=true;
		}
	}
	
	private void parseSlider (ref POINTER_INFO ptr) {
		// Only taps, presses and releases play the select sound; other pointer events are silent.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP ||
		    ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) {
			playSFXSelect();
		}
	}
	
	void Start () {
		rotationSense.AddInputDelegate(parseSlider);
		rotationSense.AddValueChangedDelegate(parseRotationSlider);
		panelToActivate.active=true;
		playerScript = GameManager.playerTransform.GetComponent<PlayerMain>();
		deathPanelManager = GameObject.Find("Fade Camera Panel Manager").GetComponent<UIPanelManager>();
	}
	
	private void quitMainMenu () {
		GameManager.canOverlayWindow=true;
		playClickSFX();
		myPanel.Dismiss();
		// Asks the controller to save the current level and checkpoint on the next load and sets
		// level 1 as the target before opening scene index 2.
		playerScript.gameController.setSceneToSave(WhenLevelLoads.levelLoaded);
		playerScript.gameController.setUpdateWhenLoading(true);
		playerScript.gameController.setCheckpointToSave(GameManager.checkpointToLoad);
		playerScript.gameController.setLevelToLoad(1);
		playerScript.gameController.setSavedGame(false);
		playerScript.gameController.setLoadFromMainMenu(false);
		playerScript.gameController.setDestroyObjects(true);
		Application.LoadLevel(2);
	}
	
	private void resetLevel() {
		GameManager.canOverlayWindow=true;
		playClickSFX();
		// Closes the death panel instead of the pause panel, then re-enables and resets the player
		// at the last checkpoint.
		deathPanelManager.Dismiss();
		playerScript.enabled=true;
		playerScript.Reset();
		playerScript.moveToLastCheckpoint();
	}
	
	public void back () {
		// Stores blood and rotation speed under the BLOOD and SENSIVITY keys; Flush writes them
		// out.
		PreviewLabs.PlayerPrefs.SetBool("BLOOD", GameManager.blood);
		PreviewLabs.PlayerPrefs.SetFloat("SENSIVITY", GameManager.rotateSpeed);
		PreviewLabs.PlayerPrefs.Flush();
		GameManager.canOverlayWindow=true;
		playClickSFX();
		myPanel.Dismiss();
		menuOpened=false;
	}
	
	private void playClickSFX() {
		AudioSource.PlayClipAtPoint(SFXClick,GameManager.playerTransform.position,0.1f);
	}
	
	private void playSFXSelect() {
		AudioSource.PlayClipAtPoint(SFXSelect,GameManager.playerTransform.position,0.4f);
	}
	
	public void showPauseMenu () {
		if (GameManager.canOverlayWindow==true) {
			menuOpened=true;
			GameManager.canOverlayWindow=false;
			playClickSFX();
			myPanel.BringIn("PauseInGame");
		}
	}
	
	private void showOptions () {
		if (GameManager.blood==true) {
			checkBloodButton.SetTexture(checkTexture);
		} else {
			checkBloodButton.SetTexture(uncheckTexture);
		}
		// The inverse of the mapping in parseRotationSlider: a speed of 130 puts the slider at
		// 0.5.
		rotationSense.Value=(GameManager.rotateSpeed-80f)/100f;
		playClickSFX();
		myPanel.Dismiss();
   		myPanel.BringIn("OptionsPanel");
	}
}
