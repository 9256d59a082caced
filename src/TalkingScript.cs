/*
 * Shows one conversation line in the "Panel Talking" panel, choosing Spanish or English by
 * GameManager.SPANISH. While the panel is up, both joysticks, the UI camera and the
 * canOverlayWindow flag are off, and the overlay camera is on. closePanel must be called twice
 * before it restores them, dismisses the panel and turns the overlay camera off half a second
 * later.
 */
using UnityEngine;
using System.Collections;

public class TalkingScript : MonoBehaviour 
{
	public UIPanelManager panelManager;
	public SpriteText text;
	public GUITexture leftJoystick, rightJoystick;
	public string[] conversationSpa, conversationEng;
	private Camera overlayCamera, UICamera;
	private int numTouches;

	void Start () 
	{
		overlayCamera = GameObject.Find("Overlay Camera").GetComponent <Camera>();
		UICamera = GameObject.Find("UI Camera").GetComponent <Camera>();
	}

	public void showPanel(int conversationIndex){
		if (GameManager.SPANISH) 
			text.Text = conversationSpa[conversationIndex];
		else
			text.Text = conversationEng[conversationIndex];
		GameManager.canOverlayWindow = false;
		leftJoystick.enabled = false;
		rightJoystick.enabled = false;
		UICamera.enabled = false;
		overlayCamera.enabled = true;
		panelManager.BringIn ("Panel Talking") ;
	}

	public void closePanel(){
		// Only every second call closes the panel, after which the counter goes back to 0.
		numTouches++;
		if (numTouches > 1) {
			numTouches = 0;
			GameManager.canOverlayWindow = true;
			leftJoystick.enabled = true;
			rightJoystick.enabled = true;
			UICamera.enabled = true;
			StartCoroutine ("dismissCamera");
			panelManager.Dismiss ();
		}

	}

	/// <summary>
	/// The overlay camera keeps rendering for 0.5 s while the panel is being dismissed.
	/// </summary>
	IEnumerator dismissCamera() {
		yield return new WaitForSeconds (0.5f);	
		overlayCamera.enabled = false;
	}
}
