using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof (Rigidbody))]
public class EnemyWeaponHitPlayer : MonoBehaviour {
	// Player hit from an enemy
	public Transform enemyObject;
	private Transform thisTransform;
	private EnemyAI enemyScript;
	
	void Awake () {
		// enemyObject must be assigned and carry an EnemyAI, or later calls throw.
		enemyScript = enemyObject.GetComponent<EnemyAI>();
		thisTransform = transform;
	}
	
	public EnemyAI getEnemyScript () {
		return enemyScript;
	}
	
	// Control when player is hitted
	void OnTriggerEnter (Collider coli) {
		// Layer 10 is treated as the player. Damage applies only while the enemy is alive and
		// attacking. The hit point is the spot on the player's bounds closest to the weapon.
		if (coli.gameObject.layer == 10) {
			if (!enemyScript.imDead() && enemyScript.imAttacking()) {

				// Player blood emits health damage to enemies
				Vector3 hitTo = coli.ClosestPointOnBounds(thisTransform.position);

				enemyScript.OnPlayerHit(hitTo, thisTransform.rotation);
				enemyScript.playerBlood(hitTo, thisTransform.rotation);
			}
		}
	}
}
