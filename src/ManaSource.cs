/*
 * Mana well for the player. When the player (layer 10) enters without full mana, they are snapped
 * to the well's x and z, the particles and sound start, and increaseMana runs every 0.5 s. It adds
 * manaToCharge each tick, which is 5 mana per second at the default 2.5, until the mana is full or
 * the player leaves. If myCamera is set, cameraMana replaces CameraCollisions while the player is
 * inside.
 */
using UnityEngine;

public class ManaSource : MonoBehaviour {
	public Transform myCamera;

	private cameraMana newCamera;
	private CameraCollisions currentCamera;
	
	public ParticleEmitter[] objectsToActivate;
	private MyHealth myHealth;

	private Transform thisTransform;

	private int totalObjects;
	
	public AudioSource SFXMana;
	public AudioSource SFXFull;

	private bool charging = false;
	
	public float manaToCharge = 2.5f;
	
	void Awake () {
		thisTransform = transform;
		totalObjects = objectsToActivate.Length;

		if (myCamera != null) {
			newCamera = myCamera.GetComponent<cameraMana>();
			currentCamera = myCamera.GetComponent<CameraCollisions>();
		}
	}
	
	void Start () {
		myHealth = GameManager.playerTransform.GetComponent<MyHealth>();
	}
	
	void emitObjects(bool activate) {
		for (int i = 0; i < totalObjects; i++) {
			objectsToActivate[i].emit = activate;
		}
	}
	
	void increaseMana() {
		if (!myHealth.iveMaxMana ()) {
			charging = true;
			myHealth.addMana (manaToCharge);
		} else {
			deactivateCharging();
		}
	}
	
	/// <summary>
	/// CancelInvoke with no argument cancels every Invoke on this component, which stops the
	/// increaseMana repeat.
	/// </summary>
	void deactivateCharging() {
		charging = false;
		emitObjects(false);
		SFXMana.Stop ();
		// The full sound plays only when charging stopped because mana reached its maximum, not on
		// an early exit.
		if (myHealth.iveMaxMana ())
			SFXFull.Play ();
		CancelInvoke ();
	}
	
	void OnTriggerEnter (Collider coli) {
		if (coli.gameObject.layer == 10 && !myHealth.iveMaxMana()) {
			charging = true;
			
			Vector3 newPos = new Vector3(thisTransform.position.x, GameManager.playerTransform.position.y, thisTransform.position.z);
			GameManager.playerTransform.position = newPos;

			emitObjects(true);
			InvokeRepeating("increaseMana", 0.5f, 0.5f);

			SFXMana.Play ();

			if (myCamera != null) {
				currentCamera.enabled = false;
				newCamera.enabled = true;
			}
		}
	}
	
	void OnTriggerExit (Collider coli) {
		if (coli.gameObject.layer != 10)
			return;
		
		if (charging) {
			deactivateCharging();
		} else {
			charging = false;
		}
		
		if (myCamera != null) {
			currentCamera.enabled = true;
			newCamera.enabled = false;
		}
	}
}
