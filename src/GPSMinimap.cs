using UnityEngine;
using System.Collections;

public class GPSMinimap : MonoBehaviour {
	// target object
	public Transform target;
	
	// Optimal distance to hide arrow
	public float closestDistanceToHide = 750.0f; 
	
	// Static objects
	private Transform thisTransform;
	private MeshRenderer thisMeshRenderer;
	private Vector3 newPos;
	
	//==================================================================
	// Caches the objects this script needs
	//==================================================================
	void Awake () {
		thisTransform = transform;
		
		// Arrow pointer
		thisMeshRenderer = GetComponentInChildren<MeshRenderer>();
	}

	//==================================================================
	// Sirve para cambiar entre distintos targets setteando directamente su
	// posición
	//==================================================================
	public void setTarget (Transform targetPos) {
		// Enable arrow GPS if disabled
		if (!thisMeshRenderer.enabled)
			thisMeshRenderer.enabled = true;
		
		// Uses the arrow's own height, so LookAt turns it only horizontally.
		newPos = new Vector3(targetPos.position.x, thisTransform.position.y, targetPos.position.z);
		target = targetPos;
	}
	
	//==================================================================
	// Desabilita el target y no se mueve si está más cerca que la
	// variable closestDistanceToHide
	//==================================================================
	public void disableTarget () {
		if (thisMeshRenderer.enabled)
			thisMeshRenderer.enabled = false;
		
		target = null;
		// Disables the component too; setTarget turns the renderer back on but not the component.
		enabled = false;
	}
	
	//==================================================================
	// Checkea en cada frame la distancia (con la variable closestDistanceToHide)
	// para ver si ese arrow debe mostrarse o no
	//==================================================================
	IEnumerator checkDistance () {
		// Measured against the cached newPos, not the target's current position.
		float distanceToTarget = (newPos - thisTransform.position).sqrMagnitude;
		
		if (distanceToTarget < closestDistanceToHide) {	// Let's see if we can improve performance with this
			thisMeshRenderer.enabled = false;
		} else {
			thisMeshRenderer.enabled = true;
			thisTransform.LookAt(newPos);
		}	
		
		yield return new WaitForSeconds(2.0f);
	}
	
	//==================================================================
	// Register a new target in the scene. Usefull for random activation
	// of this object
	// Eg: ChocoboComputer activates first the city and in case you move
	// the chocobo from there, GPS will jump to its final destination
	//==================================================================
	void LateUpdate () {
		if (target != null) {
			// The cached position is refreshed when x or z differs.
			if (target.position.x != newPos.x || target.position.z != newPos.z) {
				setTarget(target);
			}
		} else {
			// No target, nothing to point at
			return;
		}
		
		// Checkea en cada frame la distancia (con la closestDistanceToHide)
		// para ver si ese arrow debe mostrarse o no
		StartCoroutine("checkDistance");
	}
}
