/*
 * Places the minimap camera over the player by copying the player's x and z while keeping its own
 * height; Start runs this once, and MoveMinimap can be called again later.
 */
using UnityEngine;

public class newMinimapCamera : MonoBehaviour
{	
	private Transform thisTransform;
	
	// Use this for initialization
	void Awake () {
		thisTransform = transform;
	}
	
	void Start () {
		MoveMinimap();
	}
	
	public void MoveMinimap()
	{
		thisTransform.position=new Vector3(GameManager.playerTransform.position.x,thisTransform.position.y,GameManager.playerTransform.position.z);
	}
}
