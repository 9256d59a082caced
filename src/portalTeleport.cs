/*
 * Sends the player to another level when a layer 10 collider enters this trigger. It resets the
 * checkpoint, sets the game controller's flags to save and load the target, fades the screen and
 * opens scene index 2 half a second later. In the editor the target is the levelToLoad field; in a
 * build it is the current level plus one.
 */
using UnityEngine;
using System.Collections;

public class portalTeleport : MonoBehaviour {
	public int levelToLoad;
	
	private PlayerMain playerScript;
	private Transform playerTransform;
	public FadeScript fadeCameraObject;
	
	void Start () {
		playerTransform = GameManager.playerTransform;
		playerScript = playerTransform.GetComponent<PlayerMain>();
		if (fadeCameraObject==null)
			fadeCameraObject = GameObject.Find("Fade Script").GetComponent<FadeScript>();
	}
	
	void OnTriggerEnter ( Collider coli )
	{
		if (coli.gameObject.layer==10)
		{
			GameManager.checkpointToLoad=0;
			if (Application.isEditor) {
				fadeCameraObject.CameraFadeIn();
				// Without a game controller, nothing is queued and no level loads.
				if (playerScript.gameController!=null) {
					playerScript.gameController.setUpdateWhenLoading(true);
					playerScript.gameController.setSceneToSave(levelToLoad);
					playerScript.gameController.setCheckpointToSave(0);			
					playerScript.gameController.setLevelToLoad(levelToLoad);
					playerScript.gameController.setSavedGame(false);
					playerScript.gameController.setLoadFromMainMenu(false);
					playerScript.gameController.setDestroyObjects(false);
					StartCoroutine ("loadDelay");
				}
			} else {
				if (playerScript.gameController!=null) {
					// levelLoaded is set by loadLevel; leaving level 3 saves and loads level 4,
					// whatever levelToLoad holds.
					int levelToSave = WhenLevelLoads.levelLoaded+1; 
					playerScript.gameController.setUpdateWhenLoading(true);
					playerScript.gameController.setSceneToSave(levelToSave);
					playerScript.gameController.setCheckpointToSave(0);
					playerScript.gameController.setLevelToLoad(levelToSave);
					playerScript.gameController.setSavedGame(false);
					playerScript.gameController.setLoadFromMainMenu(false);
					playerScript.gameController.setDestroyObjects(false);
					StartCoroutine ("loadDelay");
				}
			}
		}
	}
	
	public IEnumerator loadDelay () {
		fadeCameraObject.CameraFadeIn();
		yield return new WaitForSeconds(0.5f);
		Application.LoadLevel(2);
	}
}
