/*
 * Scripts a training fight with a wizard. startInitialQuest freezes the player and switches to the
 * wizard's camera; startBattle returns control and lets the wizard chase the player with its
 * NavMeshAgent. Trigger contacts on layer 13 make it teleport behind the player and counter with
 * its staff, and qualifying melee contacts on layers 21 or 24 make it block. Six teleports or
 * twenty-one blocks end the training, open the door and show the end dialog. initialBattleStart
 * gates both the chase in Update and the trigger reactions.
 */
using UnityEngine;
using System.Collections;

public class phase1Wizard : MonoBehaviour {
	
	public Transform deadPosition;
	public float closestDistance = 5f;
	public UIPanelManager dialogPanelManager;
	public Camera mainCamera;
	public Camera headCamera;
	public Camera talkingCamera;
	public Transform teleportEffect;
	private Transform thisTransform;
	private Transform playerTransform;
	private PlayerMain playerScript;
	public GameObject door;
	public Camera cameraWizard;
	public AudioClip SFXTeleport;
	
	private bool initialBattleStart;
	private int magicHits;
	private int staffHits;
	private NavMeshAgent AIAgent;
	private float lastDamage;
	private CameraCollisions mainCameraScript;
	
	// Use this for initialization
	void Awake () {
		thisTransform=transform;
		playerTransform=GameManager.playerTransform;
		playerScript=playerTransform.GetComponent<PlayerMain>();
		AIAgent=GetComponent<NavMeshAgent>();
		mainCameraScript=mainCamera.GetComponent<CameraCollisions>();
		// Higher animation layers override lower ones, so staffHit (5) and staffBlock (3) play
		// over thinking (1) and the base clips.
		animation["thinking"].layer=1;
		animation["staffBlock"].layer=3;
		animation["staffHit"].layer=5;
	}
	
	public void makeHit(float damage, Vector3 position, Quaternion rotation) {
		playerScript.getEnemyHit(damage,position,rotation);
	}

	public void startInitialQuest() {
		playerScript.enabled=false;
		headCamera.enabled=false;
		mainCamera.enabled=false;
		mainCameraScript.targetLookAtOffset.y=2f;
		cameraWizard.enabled=true;
		animation.CrossFade("thinking");
		playerScript.playAnimation("idle1");
		playerTransform.LookAt(thisTransform);
	}
	
	public void startBattle() {
		AIAgent.enabled=true;
		// lastDamage holds the earliest time the next block may count; starting it at now lets the
		// first hit register at once.
		lastDamage = Time.time;
		AIAgent.enabled=true;
		playerScript.enabled=true;
		playerScript.setCombatMode(true);
		playerScript.addMana(100f);
		gameObject.layer=14;
		initialBattleStart=true;
		animation.CrossFade("combatModeA");
	}
	
	private float calculateDistance() {
		// The distance is squared, so closestDistance 5 means the wizard stops within about 2.24
		// units.
		return (playerTransform.position-thisTransform.position).sqrMagnitude;
	}
	
	// Update is called once per frame
	void Update () {
		// Using the wizard's own height as the target y turns it toward the player on the
		// horizontal plane only.
		Vector3 newPos = new Vector3(playerTransform.position.x,thisTransform.position.y,playerTransform.position.z);
		thisTransform.LookAt(newPos);	
		if (initialBattleStart==true) {
			if (calculateDistance() > closestDistance) {
				// Chasing waits while a block or staff strike is still playing, so those
				// animations are not cut off.
				if (!animation.IsPlaying("staffBlock") && !animation.IsPlaying("staffHit")) {
					animation.CrossFade("run");
					AIAgent.SetDestination(playerTransform.position);
				}
			}
			else {
				AIAgent.Stop();
				animation.CrossFade("combatModeA");
			}
		}
	}
	
	public void dieNow() {
		// Moves the body to deadPosition, plays die1 and disables this script, which ends the
		// turning and chasing in Update.
		thisTransform.position=deadPosition.position;
		gameObject.layer=22;
		animation.Play("die1");
		enabled=false;
	}
	
	public void enablePlayerScript (bool activate) {
		playerScript.enabled=activate;
	}
	
	private void MakeTeleport () {
		AudioSource.PlayClipAtPoint(SFXTeleport,playerTransform.position);
		// direction is in world space: the wizard lands 1.5 units behind the player, whichever way
		// he faces.
		Vector3 direction = playerTransform.TransformDirection (Vector3.forward*-1);
		
		Vector3 teleportPos = playerTransform.position+direction*3f;
		teleportPos -= direction*1.5f;
		thisTransform.position=teleportPos;
		Vector3 spawnPosition = new Vector3(thisTransform.position.x, thisTransform.position.y+1.5f, thisTransform.position.z);
		PoolManager.Pools["Explosions"].Spawn(teleportEffect, spawnPosition, thisTransform.rotation);
		magicHits++;
		if (magicHits>5) {
			endTraining();
		}
		else {
			// The counterattack starts 0.5 seconds after the wizard reappears.
			StartCoroutine("attack");
		}
	}
	
	IEnumerator attack () {
		yield return new WaitForSeconds(0.5f);
		animation.CrossFade("staffHit");
	}
	
	private void endTraining () {
		// Clearing this flag stops showPauseMenu from opening over the end dialog.
		GameManager.canOverlayWindow=false;
		initialBattleStart=false;
		AIAgent.enabled=false;
		playerScript.enabled=false;
		playerScript.setCombatMode(false);
		playerScript.playAnimation("idle1");
		gameObject.layer=12;
		animation.Stop();
		animation.CrossFade("idle");
		openDoor();
		// disableDelay turns this script off 2 seconds later instead of at once.
		StartCoroutine("disableDelay");
		mainCamera.enabled=false;
		playerScript.changeCameraCulling(200);
		talkingCamera.enabled=true;
		dialogPanelManager.BringIn("End battle");
		AIAgent.enabled=false;
	}
	
	IEnumerator disableDelay () {
		yield return new WaitForSeconds(2.0f);
		this.enabled=false;
	}
	
	private void openDoor() {
		door.active=false;
	}
	
	private void MakeDefense() {
		animation.CrossFade("staffBlock");
		staffHits++;
		if (staffHits>20) {
			endTraining();
		}
	}
	
	void OnTriggerEnter ( Collider coli )
	{
		if (initialBattleStart==true) {
			int layer = coli.gameObject.layer;
			if (layer==13)
			{
				MakeTeleport();
			} else if (layer==21 || layer==24) {
				// A contact counts only when imAttacking returns the queried value for 21 or 24.
				if (playerScript.imAttacking(21)==21 || playerScript.imAttacking(24)==24) {
					// lastDamage is pushed 0.25 seconds ahead, so repeated contacts count as one
					// block; e.g. a block at 10.0 blocks more until 10.25.
					if (Time.time>=lastDamage) {
						lastDamage=Time.time+0.25f;
						MakeDefense();
					}
				}
			}
		}
	}
}
