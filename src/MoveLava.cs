/*
 * Scrolls the lava texture while its renderer is visible and damages the player on a fixed
 * interval while they are inside its trigger. The player takes damage once on entry and then every
 * timeInterval, which is 2 health per second at the defaults of 3 every 1.5 s.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (MeshCollider))]
public class MoveLava : MonoBehaviour {

	public float offsetX = 0.06f;
	public float offsetY = -0.05f;
	
	public float damage = 3.0f;
	public float timeInterval = 1.5f;

	private Material lavaMaterial;
	
	private float offX;
	private float offY;
	
	private PlayerMain playerScript;
	
	void Awake() {
		lavaMaterial = transform.renderer.material;
	}
	
	void Start () {
		playerScript = GameManager.playerTransform.GetComponent<PlayerMain>();
	}
	
	// Corrutina para animar el shader
	private IEnumerator animateLava() {
		while (true) {
			// The offset comes from Time.time rather than being accumulated, so pausing while
			// invisible adds no drift.
			offX = Time.time * offsetX;
			offY = Time.time * offsetY;
			
			if(lavaMaterial != null) {
				lavaMaterial.mainTextureOffset = new Vector2 (offX, offY);
			}
			
			yield return null;
		}
	}
	
	// Corrutina para hacer daño al player
	private IEnumerator damageOverTime() {
		while (true) {
			playerScript.delHealth(damage);
			yield return new WaitForSeconds (timeInterval);
		}
	}
	
	void OnBecameVisible() {
		// Both coroutines start by string name because StopCoroutine(string) only stops coroutines
		// started that way.
		StartCoroutine ("animateLava");
	}
	
	void OnBecameInvisible() {
		StopCoroutine ("animateLava");
	}
	
	void OnTriggerEnter (Collider coli) {
		if (coli.gameObject.layer == 10) {
			StartCoroutine ("damageOverTime");
		}
	}
	
	void OnTriggerExit (Collider coli) {
		if (coli.gameObject.layer == 10) {
			StopCoroutine("damageOverTime");
		}
	}
}
