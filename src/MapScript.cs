/*
 * Lets the player pan the full map camera by dragging a finger. Enabling the component centers the
 * camera over the player and keeps its height.
 */
using UnityEngine;

public class MapScript : MonoBehaviour {
	public Transform cameraMap;
	private Transform player;

	private float camX;
	private float camY;

	public float scrolling = 10.0f;

	//some sensitivity for inputs
	public float sensivityX = 5f;
	public float sensivityY = 5f;

	private Vector3 translate;
	private Transform cameraMapTransform;

	void Awake () {
		player = GameManager.playerTransform;
		cameraMapTransform = cameraMap.GetComponent<Transform> ();
	}

	public void centerMap() {
		translate = new Vector3 (player.position.x, cameraMapTransform.position.y, player.position.z);
		cameraMap.position = translate;
	}

	void OnEnable() {
		centerMap ();
	}

	/// <summary>
	/// Only the first touch counts, and only between 215 and 1110 pixels on x. The drag's
	/// direction, not its length, sets a step of plus or minus scrolling per axis, and screen y
	/// maps to world z. Lerp by deltaTime*3 moves that fraction of the step, for example 10 * 3/60
	/// = 0.5 units per frame at 60 fps.
	/// </summary>
	void Update () {
		if (Input.touchCount == 0) {
			return;
		}
		
		// Movimiento desde dispositivo movil
		Touch touch = Input.touches [0];
		if (touch.position.x < 215f || touch.position.x > 1110f) {
			return;
		}
		
		if (touch.phase == TouchPhase.Moved) {
			float x = touch.deltaPosition.x;
			if (x < 0f) {
				x = -scrolling;
			} else if (x > 0f) {
				x = scrolling;	
			} else {
				x = 0f;
			}
			
			float y = touch.deltaPosition.y;
			if (y < 0f) {
				y = -scrolling;
			} else if (y > 0f) {
				y = scrolling;	
			} else {
				y = 0f;
			}
			
			Vector3 newPos = new Vector3(x, 0f, y) + cameraMap.position;
			if(cameraMap.position != newPos) {
				cameraMap.position = Vector3.Lerp(cameraMap.position, newPos, Time.deltaTime*3f);
			}
		}
	}
}
