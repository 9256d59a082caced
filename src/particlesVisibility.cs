/*
 * Lets the particle emitter emit only while its renderer is visible to a camera.
 */
using UnityEngine;

public class particlesVisibility : MonoBehaviour {
	
	private ParticleEmitter thisParticleEmitter;
	
	void Awake () {
		thisParticleEmitter=GetComponent<ParticleEmitter>();
	}
	
	void OnBecameVisible(){
		thisParticleEmitter.emit=true;	
	}
	
	void OnBecameInvisible(){
		thisParticleEmitter.emit=false;
	}
}
