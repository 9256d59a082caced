/*
 * Trap that kills the player outright through MyHealth.instantKill when a collider on layer 10
 * enters its trigger, optionally playing a sound at the player.
 */
using UnityEngine;

public class SpearTrap : MonoBehaviour {
	public AudioClip SFXTrap;
	public bool playSFXTrap=true;
	MyHealth myHealthScript;
	
	void Start () {
		myHealthScript=GameManager.playerTransform.GetComponent<MyHealth>();
	}
	
	void OnTriggerEnter ( Collider coli ) {
		if (coli.gameObject.layer==10)
		{
			if (playSFXTrap==true)
			{
				AudioSource.PlayClipAtPoint (SFXTrap, GameManager.playerTransform.position, 0.4f);
			}
			
			myHealthScript.instantKill();
		}
	}
}
