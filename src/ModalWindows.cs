/*
 * Closes the current modal panel through the panel manager, first playing the optional close sound
 * at the player's position.
 */
using UnityEngine;

public class ModalWindows : MonoBehaviour {

	// Paneles
	public UIPanelManager panelManager;
	
	// Sonido para cerrar panel
	public AudioClip SFXClose;

	void closeModalWindow() {
		if(SFXClose != null) {
			AudioSource.PlayClipAtPoint(SFXClose, GameManager.playerTransform.position, 0.25f);
		}

		panelManager.Dismiss ();
	}
	
}
