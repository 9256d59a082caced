/*
 * Starts the boss encounter when a collider on layer 10 enters: the player is held in combat idle,
 * hidden meshes are shown, the knight plays idle1 with playMusic(6) and a camera fade, and the
 * cutscene begins 0.5 s later. prepareForBattle then enables DarkKnightAI and the parent's
 * NavMeshAgent, starts the battle and destroys this trigger.
 */
using UnityEngine;
using System.Collections;

public class triggerActivateDarkKnight : MonoBehaviour {

	public DarkKnightAI enemyScript;
	public float delay;
	private Transform thisTransform;
	private NavMeshAgent NavAgent;
	private MusicController musicScript;
	public GameObject[] meshesToShow;
	private int totalMeshes;
	public CutScene cutSceneScript;
	private PlayerMain playerScript;

	void Awake () {
	
		thisTransform = transform;
		// The NavMeshAgent is read from the parent, so this trigger must be a child of the agent's
		// object.
		NavAgent = thisTransform.parent.GetComponent<NavMeshAgent>();
		totalMeshes = meshesToShow.Length;
		
	}
	
	// Use this for initialization
	void Start () {
	
		musicScript = GameObject.Find("Music Manager").GetComponent<MusicController>();
		playerScript = GameManager.playerTransform.GetComponent<PlayerMain>();
		
	}
	
	void showEnemy () {
		
		enemyScript.enabled = true;
		enemyScript.startBattle();
		
		NavAgent.enabled = true;
		
		gameObject.active = false;
		
	}
	
	IEnumerator startCutScene () {
		
		yield return new WaitForSeconds(0.5f);
		cutSceneScript.startCutScene();
		
	}
	
	public void prepareForCutScene () {
		
		//The cutscene will prepare the battle
		for(int i=0; i<totalMeshes; i++){
			meshesToShow[i].active = true;
		}
		
		enemyScript.animation.CrossFade("idle1");
		musicScript.playMusic(6);
		playerScript.fadeCameraScript.CameraFadeIn();
		
		StartCoroutine("startCutScene");
	}
	
	public void prepareForBattle () {
		
		enemyScript.enabled = true;
		enemyScript.startBattle();
		
		NavAgent.enabled = true;
		
		// Deactivating first stops further trigger events before Destroy takes effect at the end
		// of the frame.
		gameObject.active = false;
		Destroy(gameObject);
		
	}
	
	IEnumerator showEnemyDelay () {
		
		yield return new WaitForSeconds(delay);
		showEnemy();
		
	}
	
	void preparePlayer () {
		
		playerScript.enabled = false;
		playerScript.animation.Stop();
		playerScript.animation.CrossFade("combatMode1");
		playerScript.setCombatMode(true);
		playerScript.setState(PlayerMain.state.idle);
	}
	
	void OnTriggerEnter(Collider coli) {
		
		if(coli.gameObject.layer == 10){
			
			preparePlayer();
			prepareForCutScene();
			
		}
			
	}
}
