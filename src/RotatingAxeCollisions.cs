/*
 * Hit handler for a pooled spell: on touching chosen layers it returns parentTransform to the
 * "Spells" pool, spawns an explosion from the "Explosions" pool and plays a hit sound.
 */
using UnityEngine;

public class RotatingAxeCollisions : MonoBehaviour {
	public Transform parentTransform, prefabExplosion;
    public AudioClip SFXHit;

	Transform thisTransform;

	void Awake () {
		thisTransform=transform;
	}

	public void makeExplosion (Vector3 position)
	{
		// Skips the despawn when parentTransform is no longer spawned, as after an earlier hit.
		if (PoolManager.Pools["Spells"].IsSpawned(parentTransform))
		{
			PoolManager.Pools["Spells"].Despawn(parentTransform);
		}
		
		PoolManager.Pools["Explosions"].Spawn (prefabExplosion,position,thisTransform.rotation);
		AudioSource.PlayClipAtPoint(SFXHit,thisTransform.position);
	}
	
	void OnTriggerEnter(Collider coli) {
		if (coli.gameObject.layer==14 || coli.gameObject.layer==22)
		{
			// Triggers explode at the nearest point on the other collider's bounds; solid hits use
			// the axe's own position.
			Vector3 position = coli.ClosestPointOnBounds(thisTransform.position);
			
			makeExplosion (position);
		}
	}
	
	void OnCollisionEnter(Collision coli) {
		if (coli.collider.gameObject.layer!=10 && coli.collider.gameObject.layer!=21 && coli.collider.gameObject.layer!=24)
		{
			makeExplosion (thisTransform.position);
		}
	}
}
