/*
 * Drives the fade and death panels through one panel manager: fade in brings in the fade panel,
 * fade out dismisses it, and loading a scene dismisses it at once. The death panel spends one
 * continue, hides the continue button once none are left, and otherwise labels it in Spanish or
 * English with the count remaining.
 */
using UnityEngine;

public class FadeScript : MonoBehaviour {
	public UIPanelManager panelManager;
	
	// Used to pass values to another level (map)
	private GameObject gameControllerObj;
	private WhenLevelLoads gameController;
	
	public UIButton continueButton;
	public UIButton exitButton;
	
	public void CameraFadeIn () {
		panelManager.BringIn("Panel Fade");
	}
	
	public void CameraFadeOut () {
		panelManager.Dismiss();
	}
	
	public void CameraFadeOutImmediate () {
		panelManager.DismissImmediate();
	}
	
	void OnLevelWasLoaded (int level) {
		if (panelManager != null)
			panelManager.DismissImmediate();
	}
	
	void Start () {
		if (panelManager != null)
			panelManager.Dismiss();
		
		// Assign pause menu function script to buttons
		continueButton.scriptWithMethodToInvoke = GameObject.Find("PauseFunctions").GetComponent<pauseMenuFunctions>();
		exitButton.scriptWithMethodToInvoke = GameObject.Find("PauseFunctions").GetComponent<pauseMenuFunctions>();
	}
	
	public void DeathPanelFadeIn () {
		// Decrease total of continues
		GameManager.continues--;
		// Continues start at 5 in GameManager; when the decrement goes below zero, the count is
		// held at zero and the button is hidden. For example, 0 becomes -1, then is reset to 0.
		if (GameManager.continues < 0) {
			GameManager.continues = 0;
			
			// Hide continue button
			continueButton.Hide(true);
		} else {
			string continuesLabel = null;
			switch (GameManager.continues) {
				case 1:
					if (GameManager.SPANISH) {
						continuesLabel = "Continuar  (" + GameManager.continues + " restante)";
					} else {
						continuesLabel = "Continue  (" + GameManager.continues + " remaining)";
					}
					break;
				// Reached when the decrement leaves exactly zero, so this is the last continue
				// that can still be used.
				case 0:
					if (GameManager.SPANISH) {
						continuesLabel = "Continuar  (ultimo intento)";
					} else {
						continuesLabel = "Continue  (last try)";
					}
					break;
				default:
					if (GameManager.SPANISH) {
						continuesLabel = "Continuar  (" + GameManager.continues + " restantes)";
					} else {
						continuesLabel = "Continue  (" + GameManager.continues + " remaining)";
					}
					break;
			}
			
			continueButton.Text = continuesLabel;
			continueButton.Hide(false);
		}
		
		// Exit
		if (GameManager.SPANISH) {
			exitButton.Text = "Salir";
		} else {
			exitButton.Text = "Exit";
		}
		
		panelManager.BringIn("Panel Death");
	}
}
