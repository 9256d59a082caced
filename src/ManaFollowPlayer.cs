/*
 * Pooled mana pickup from the "Effects" pool. When the pool spawns it, it waits
 * secondsToFollowPlayer and then homes in on the player until it is despawned. Touching a collider
 * on layer 10, 21 or 24 collects it: it despawns itself, attaches a glow to the player for 3
 * seconds, plays the pickup sound and adds howManyMana.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ManaFollowPlayer : MonoBehaviour {
	private Transform thisTransform;
	
	private Rigidbody thisRigidbody;

	private PlayerMain playerScript;
	
	public AudioClip SFXPickUp;

	public Transform glowPrefab;
	private Transform glowEffect;

	public float secondsToFollowPlayer = 5f;
	public float speed = 6f;
	
	/// <summary>
	/// Mana granted on pickup; set it through setHowManyMana before collection.
	/// </summary>
	private int howManyMana = 10;

	public void setHowManyMana(int newMana) {
		howManyMana = newMana;
	}
	
	void Awake() {
		thisTransform = transform;
	}
	
	void Start() {
	   	// Encontrar el script playerMain (para la salud)
		playerScript = GameManager.playerTransform.GetComponent<PlayerMain>();
	}
	
	void OnSpawned() {
		StartCoroutine("goToPlayer");
	}

	/// <summary>
	/// Homing runs at speed units per second, with the height pinned 1.5 above the player's feet.
	/// The loop ends on its own once the pool despawns this object.
	/// </summary>
	private IEnumerator goToPlayer() {
		yield return new WaitForSeconds (secondsToFollowPlayer);

		while (PoolManager.Pools["Effects"].IsSpawned(thisTransform)) {
			thisTransform.LookAt(GameManager.playerTransform.position);
			thisTransform.Translate(0f, 0f, speed*Time.deltaTime);

			thisTransform.position = new Vector3(thisTransform.position.x, GameManager.playerTransform.position.y + 1.5f, thisTransform.position.z);

			yield return null;	
		}
	}

	private IEnumerator despawnGlow() {
		yield return new WaitForSeconds (3f);

		PoolManager.Pools["Effects"].Despawn(glowEffect);
	}
	
	void OnTriggerEnter(Collider coli) {
		if(coli.gameObject.layer == 10 || coli.gameObject.layer == 21 || coli.gameObject.layer == 24) {
			// The spawned check keeps a second trigger hit from collecting the same pickup twice.
			if (PoolManager.Pools["Effects"].IsSpawned(thisTransform)) {
				PoolManager.Pools["Effects"].Despawn(thisTransform);

				Vector3 newPos = new Vector3(GameManager.playerTransform.position.x, GameManager.playerTransform.position.y + 1.5f, GameManager.playerTransform.position.z); 

				// Spawned at the player's position plus 1.5 on y and parented to the player, so
				// the glow moves with them.
				glowEffect = PoolManager.Pools["Effects"].Spawn(glowPrefab, newPos, thisTransform.rotation);
				glowEffect.parent = GameManager.playerTransform;
				// This object is despawned (inactive) by now, so the player runs the glow's despawn.
				playerScript.StartCoroutine(despawnGlow());
			
				// Play sound
				AudioSource.PlayClipAtPoint(SFXPickUp, GameManager.playerTransform.position, 0.4f);
				
				playerScript.addMana(howManyMana);
			}
		}
	}
}
