/*
 * Enables the parent NPC's NPCFemale script only while this object is visible to a camera, and
 * puts the parent's rigidbody to sleep when it goes out of view.
 */
using UnityEngine;

public class optimizeNPC : MonoBehaviour {

	private NPCFemale NPCFemaleScript;
	private Transform thisTransform;
	private Rigidbody NPCRigidbody;
	
	void Awake () {
		thisTransform = transform;
		NPCFemaleScript = thisTransform.parent.GetComponent<NPCFemale>();
		NPCRigidbody = thisTransform.parent.GetComponent<Rigidbody>();
	}
	
	void OnBecameVisible() {
		NPCFemaleScript.enabled=true;	
	}
	
	void OnBecameInvisible() {
		NPCFemaleScript.enabled=false;
		NPCRigidbody.Sleep();
	}
}
