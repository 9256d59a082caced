/*
 * Keeps a minimap icon turned the same way as the player by copying the player's full rotation
 * whenever rotateIcon is called.
 */
using UnityEngine;

public class MinimapIconRotate : MonoBehaviour {
	private Transform player;
	
	private Transform thisTransform;

	private Vector3 eulerRotation;
	
	void Awake () {
		thisTransform = transform;
	}
	
	void Start () {
		player = GameManager.playerTransform;
		
		rotateIcon ();
	}
	
	/// <summary>
	/// Refetches both references when either is missing, for callers that run before Awake or
	/// Start.
	/// </summary>
	public void setVariables() {
		if (thisTransform == null || player == null) {
			thisTransform = transform;
			player = GameManager.playerTransform;
		}
	}
	
	public void rotateIcon () {
		thisTransform.rotation = player.rotation;
	}
}
