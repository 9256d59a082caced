/*
 * Pickup that, when a collider on layer 10 enters its trigger, adds valuePotion to the player's
 * health or mana through the PlayerMain fetched in Start, plays an optional sound at the player
 * and then hides itself.
 */
using UnityEngine;

public class Potion : MonoBehaviour {
	public enum typePotion {
		health,
		mana
	}
	public typePotion PotionType;
	public float valuePotion=10.0f;
	public ParticleSystem glowParticles;

    public AudioClip SFXClip;
	
	PlayerMain playerScript;
	
	// Use this for initialization
	void Start () {
		playerScript = GameManager.playerTransform.GetComponent<PlayerMain>();
	}
	
	void OnTriggerEnter (Collider coli) {
		if (coli.gameObject.layer == 10){
			switch (PotionType) {
			case typePotion.health:
				playerScript.addHealth (valuePotion);
				break;
			case typePotion.mana: 
				playerScript.addMana (valuePotion);
				break;
			}

            if (SFXClip != null)
            {
                AudioSource.PlayClipAtPoint(SFXClip, GameManager.playerTransform.position, 0.4f);
            }

			// Deactivating both objects stops any further trigger, so each potion pays out once.
			glowParticles.gameObject.active = false;
			gameObject.active = false;
		}
	}
}
