/*
 * Caches its own transform on wake and logs the root of its hierarchy to the console.
 */
using UnityEngine;

public class EnemyWeaponHit : MonoBehaviour {
	// Player hit from an enemy
	private PlayerMain playerScript;
	private Transform thisTransform;
	
	void Awake () {
		thisTransform = transform;
		Debug.Log(thisTransform.root);
	}
	
	void OnTriggerEnter (Collider coli) {
		if (coli.gameObject.layer == 10) {
		}
	}
}
