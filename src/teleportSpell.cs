/*
 * Keeps this object spinning at 50 degrees per second in front of its parent, stopping short of
 * walls on layer 8 and always at the parent's height.
 */
using UnityEngine;

public class teleportSpell : MonoBehaviour {
	
	private Transform thisTransform;
	private Transform player;
	private RaycastHit hit;
	public float defaultDistance = 20f;
	private LayerMask wallMask = (1 << 8);
	public float backOffset = 2f;
	
	void Awake () {
		
		thisTransform = transform;
		player =  thisTransform.parent;
		
	}
	
	void MoveAndCheckCollisions() {
	
		Vector3 direction = player.TransformDirection(Vector3.forward);
		
		// Raycasts along the parent's forward up to defaultDistance; a hit at 7 with backOffset 2
		// places it 5 ahead, and Mathf.Max keeps a hit nearer than 2 at 0 rather than behind the
		// parent.
		if (Physics.Raycast(player.position, direction, out hit, defaultDistance, wallMask)) {
			
			//Hit an obstacle, move in front of it...
			thisTransform.position = player.TransformPoint(Vector3.forward * Mathf.Max(0f, hit.distance - backOffset));
			
		}
		else {
			
			//No more obstacles, move to default distance regarding current orientation...
			thisTransform.position = player.TransformPoint(Vector3.forward * defaultDistance);
			
		}
		
		thisTransform.position = new Vector3(thisTransform.position.x, player.position.y, thisTransform.position.z);

		
	}
	
	void Update () {
		
		thisTransform.Rotate(0, 50 * Time.deltaTime, 0);
		
		MoveAndCheckCollisions();
		
	}
}
