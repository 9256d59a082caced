/*
 * After activate is called, shows the crystal meshes and particles and moves the object toward
 * destinationPoint each frame; on arrival it hides them and has endGame spawn the portal.
 */
using UnityEngine;

public class RotateCrystals : MonoBehaviour {
	public MeshRenderer[] mesh;
	public ParticleSystem[] emiter;
	public float speed = 100.0f;
	
	int totalMesh;
	
	Transform thisTransform;
	public endGame endGameScript;
	
	public Transform destinationPoint;
	public float movementSpeed=1.5f;
	
	void Awake () {
		totalMesh=mesh.Length;
		thisTransform=transform;
		
		enabled=false;
	}
	
	public void activate () {
		enabled=true;
		// emiter is indexed with mesh's length, so it needs at least as many entries.
		for (int i=0;i<totalMesh;i++)
		{
			mesh[i].renderer.enabled=true;
			emiter[i].renderer.enabled=true;
			emiter[i].enableEmission=true;
		}
	}
	
	public void deactivate () {
		enabled=false;
		for (int i=0;i<totalMesh;i++)
		{
			mesh[i].renderer.enabled=false;
			emiter[i].renderer.enabled=false;
			emiter[i].enableEmission=false;
		}
	}
	
	void Update () {
		// calculateDistance returns a squared distance, so 0.5 means within about 0.71 units.
		if (calculateDistance()>0.5f)
		{
			thisTransform.LookAt(destinationPoint.position);
			// After LookAt, moving along local z heads straight at the target at movementSpeed
			// units per second.
			thisTransform.Translate(0,0,movementSpeed*Time.deltaTime);
		}
		else
		{
			deactivate();
			endGameScript.spawnPortal ();
			enabled=false;
		}
	}
	
	float calculateDistance () {
		return (destinationPoint.position-thisTransform.position).sqrMagnitude;
	}
}
