/*
 * Switches the menu character's animation by cross-fading named clips; the combat and idle poses
 * first turn it toward the camera.
 */
using UnityEngine;

public class MainMenuWizardAnimation : MonoBehaviour {

	public Transform myCamera;
	
	private Transform thisTransform;
	private Vector3 cameraPos;

	void Awake() {
		thisTransform = transform;
		// Keeps the character's own height so that LookAt only turns it horizontally. It is
		// captured once, so later camera moves are not followed.
		cameraPos = new Vector3(myCamera.position.x, thisTransform.position.y, myCamera.position.z);
	}
	
	public void changeToCombatMode() {
		thisTransform.LookAt(cameraPos);
		animation.CrossFade("combatMode1");
	}
	
	public void changeToGo() {
		animation.CrossFade("dodgeToRight");
	}
	
	public void changeToIdle() {
		thisTransform.LookAt(cameraPos);
		animation.CrossFade("idle2");
	}

}
