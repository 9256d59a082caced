/*
 * When a collider on layer 10 enters, starts the skeleton battle at once if delay is 0, otherwise
 * after delay seconds. showEnemy turns off the listed objects, renderers and traps, plays the
 * optional vanish and door sounds, closes the door and deactivates this trigger.
 */
using UnityEngine;
using System.Collections;

public class triggerActivateEnemy : MonoBehaviour {
	
	public SkeletonAI enemyScript;
	public AudioClip SFXVanish;
	public Animation closeDoor;
	public AudioClip SFXCloseDoor;
	private Transform thisTransform;
	public float delay;
	
	public GameObject[] deactivateObjects;
	public SkinnedMeshRenderer[] deactivateSkinnedMeshRenderer;
	public ActivateTrap[] deactivateTrap;
	private int totalObjectsToDeactivate;
	
	void Awake () {
		
		thisTransform = transform;
		totalObjectsToDeactivate = deactivateObjects.Length;
		
	}

	void showEnemy () {
		
		if(totalObjectsToDeactivate > 0){
			
			// The three arrays are read with one index, so deactivateSkinnedMeshRenderer and
			// deactivateTrap need at least as many entries as deactivateObjects.
			for(int i=0; i<totalObjectsToDeactivate; i++){
			
				deactivateSkinnedMeshRenderer[i].enabled = false;
				
				deactivateObjects[i].active = false;
				deactivateTrap[i].enabled = false;
			}
			
		}
		
		if(SFXVanish != null)
			AudioSource.PlayClipAtPoint(SFXVanish, thisTransform.position);
			
		enemyScript.startBattle();
			
			
		if(closeDoor != null){
				
			closeDoor.CrossFade("CloseSingleDoor");
			
			if(SFXCloseDoor != null)
				AudioSource.PlayClipAtPoint(SFXCloseDoor, GameManager.playerTransform.position, 
										0.4f);
				
		}
			
		
		gameObject.active = false;
	}
	
	IEnumerator showEnemyDelay () {
		
		yield return new WaitForSeconds(delay);
		showEnemy();
		
	}
	
	void OnTriggerEnter(Collider coli) {
		
		if(coli.gameObject.layer == 10){
			
			if(delay == 0){
				showEnemy();
			}
			else {
				StartCoroutine("showEnemyDelay");
			}
			
		}
			
	}
}
