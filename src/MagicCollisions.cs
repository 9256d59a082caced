/*
 * Drives a spell projectile from the "Spells" pool. It despawns itself after duration seconds, or
 * earlier when a trigger touches level geometry or a collision hits anything. On an early despawn
 * it spawns the matching effect from the "Explosions" pool and plays the hit sound at its
 * position. Fire spawns every entry of prefabExplosion, while Arcane, Lightning and Normal spawn
 * their single effect when it is set. Only a collision can hurt the player, and only while
 * canDamagePlayer is set; OnDespawned clears that flag on every return to the pool.
 */
using UnityEngine;
using System.Collections;

public class MagicCollisions : MonoBehaviour {

	/// <summary>
	/// Cleared on each despawn, so a reused instance starts unable to hurt the player. While set,
	/// it also turns off the trigger path.
	/// </summary>
	public bool canDamagePlayer;
	public enum Explosions{Fire, Arcane, Lightning, Normal}; 
	public Explosions explosionType; 
	public ParticleEmitter[] prefabExplosion;
	public Transform arcaneExplosionEffect;
	public Transform lightningExplosionEffect;
	public Transform normalExplosionEffect;
	public AudioClip SFXHit;
	
	private Transform thisTransform;
	int prefabExplosionLength;
	PlayerMain playerScript;

	/// <summary>
	/// Seconds before an unspent spell despawns itself. A value of zero or less never starts the
	/// timer, and the StopCoroutine calls are skipped to match.
	/// </summary>
	public float duration = 5f;
	public float damageToPlayer = 20f;

	void Awake(){
		thisTransform = transform;
		prefabExplosionLength = prefabExplosion.Length;
	}

	void Start(){

		playerScript = GameManager.playerTransform.GetComponent<PlayerMain>();
	}
	
	void makeExplosion () {

		// An instance already back in the pool returns here, so a spell that hits several things,
		// or has already timed out, is not despawned or exploded twice.
		if(!PoolManager.Pools["Spells"].IsSpawned(thisTransform))
		{
			return;
		}

		if(duration > 0) 
		{
			StopCoroutine("TimedDespawn");
		}

		PoolManager.Pools["Spells"].Despawn(thisTransform);

		for (int i = 0; i < prefabExplosionLength; i++) {
			PoolManager.Pools["Explosions"].Spawn(prefabExplosion[i], thisTransform.position, thisTransform.rotation);

		}

		AudioSource.PlayClipAtPoint (SFXHit, thisTransform.position);
    }

	void makeNormalExplosion () {

		if(!PoolManager.Pools["Spells"].IsSpawned(thisTransform))
		{
			return;
		}
		
		if(duration > 0) StopCoroutine("TimedDespawn");
		
		PoolManager.Pools["Spells"].Despawn(thisTransform);
		
		if(normalExplosionEffect != null) 
		{
			PoolManager.Pools["Explosions"].Spawn(normalExplosionEffect, thisTransform.position, thisTransform.rotation);
		}
		
		AudioSource.PlayClipAtPoint (SFXHit, thisTransform.position);
	}

	void makeArcaneExplosion () {
		
		if(!PoolManager.Pools["Spells"].IsSpawned(thisTransform))
		{
			return;
		}
		
		if(duration > 0) StopCoroutine("TimedDespawn");
		
		PoolManager.Pools["Spells"].Despawn(thisTransform);
		
		if(arcaneExplosionEffect != null) 
		{
			PoolManager.Pools["Explosions"].Spawn(arcaneExplosionEffect, thisTransform.position, thisTransform.rotation);
		}
		
		AudioSource.PlayClipAtPoint (SFXHit, thisTransform.position);
	}

	void makeLightningExplosion () {
		
		if(!PoolManager.Pools["Spells"].IsSpawned(thisTransform))
		{
			return;
		}
		
		if(duration > 0) StopCoroutine("TimedDespawn");
		
		PoolManager.Pools["Spells"].Despawn(thisTransform);
		
		if(lightningExplosionEffect != null) 
		{
			PoolManager.Pools["Explosions"].Spawn(lightningExplosionEffect, thisTransform.position, thisTransform.rotation);
		}
		
		AudioSource.PlayClipAtPoint (SFXHit, thisTransform.position);
	}

	void OnTriggerEnter (Collider collider) {

		// Player-hurting spells ignore trigger contacts here; they explode only in
		// OnCollisionEnter.
		if(!canDamagePlayer)
		{
			//12- wall, 14- Bricks, 21- hard store, 22- ground
			if (collider.gameObject.layer == 12 || collider.gameObject.layer == 14 ||  collider.gameObject.layer == 22) 
			{
				switch(explosionType)
				{
					case Explosions.Fire:
						{
							makeExplosion ();
							break;
						}

					case Explosions.Arcane:
						{	
							makeArcaneExplosion ();	
							break;
						}

					case Explosions.Lightning:
						{	
							makeLightningExplosion ();	
							break;
						}

					case Explosions.Normal:
					{	
						makeNormalExplosion ();	
						break;
					}
				}
			}
		}
	}

	void OnDespawned()
	{
		canDamagePlayer = false;
    }

	void OnSpawned()
	{
		// Starts the self-despawn timer. With duration 5, the spell despawns 5 seconds after this
		// runs unless a hit stops the timer first.
		if(duration > 0) 
		{
			StartCoroutine("TimedDespawn");
		}
	}

	IEnumerator TimedDespawn()
	{
		yield return new WaitForSeconds(duration);
		
		PoolManager.Pools["Spells"].Despawn(thisTransform);
	}

	void OnCollisionEnter (Collision collision) {

		if (!PoolManager.Pools["Spells"].IsSpawned(thisTransform)) {
			return;
		}

		if(canDamagePlayer && collision.gameObject.layer == 10)
		{
			// The first contact point and the spell's rotation go to the player's hit handler
			// before the spell is despawned.
			playerScript.getEnemyHit(damageToPlayer, collision.contacts[0].point, thisTransform.rotation);
		}

		if(duration > 0) StopCoroutine("TimedDespawn");

		PoolManager.Pools["Spells"].Despawn(thisTransform);

		switch(explosionType)
		{
			case Explosions.Fire:
				{
					for (int i = 0; i < prefabExplosionLength; i++) {
						PoolManager.Pools["Explosions"].Spawn(prefabExplosion[i], thisTransform.position, thisTransform.rotation);
						
					}

					break;
				}
				
			case Explosions.Arcane:
				{
					if(arcaneExplosionEffect != null) 
					{
						PoolManager.Pools["Explosions"].Spawn(arcaneExplosionEffect, thisTransform.position, thisTransform.rotation);
					}

					break;
				}
			
			case Explosions.Lightning:
				{
					if(lightningExplosionEffect != null) 
					{
						PoolManager.Pools["Explosions"].Spawn(lightningExplosionEffect, thisTransform.position, thisTransform.rotation);
					}

					break;
				}
		
			case Explosions.Normal:
			{
				if(normalExplosionEffect != null) 
				{
					PoolManager.Pools["Explosions"].Spawn(normalExplosionEffect, thisTransform.position, thisTransform.rotation);
				}
				
				break;
			}
		}
		
		AudioSource.PlayClipAtPoint (SFXHit, thisTransform.position);
    }		
}
