using UnityEngine;

/// <summary>
/// Mana well camera, on the main camera. ManaSource enables it (and disables CameraCollisions)
/// when the player steps into the well, right after putting him at the well's centre, and
/// disables it when he leaves. Meanwhile it rises above the well and circles it, looking down at
/// the player charging in the middle.
/// </summary>
public class cameraMana : MonoBehaviour
{
	private float distance = 5f;		// Horizontal distance to the centre of the well
	private float height = 4f;			// Height above the player
	private float speed = 30f;			// Degrees per second around the well
	private float damping = 2f;			// How fast it gets from the follow camera to its circle
	private Vector3 lookAtOffset = new Vector3 (0f, 1f, 0f);
	
	private Transform thisTransform;
	private Transform player;
	
	private Vector3 wellCentre;
	private float angle;
	private float currentHeight;
	private float currentDistance;
	
	void Awake ()
	{
		thisTransform = transform;
	}
	
	void OnEnable ()
	{
		player = GameManager.playerTransform;
		
		if(player == null || thisTransform == null)
			return;
		
		// ManaSource has just snapped the player to the centre of the well
		wellCentre = player.position;
		
		Vector3 fromCentre = thisTransform.position - wellCentre;
		
		currentHeight = fromCentre.y;
		fromCentre.y = 0;
		currentDistance = fromCentre.magnitude;
		
		angle = Mathf.Atan2 (fromCentre.x, fromCentre.z) * Mathf.Rad2Deg;
	}
	
	void LateUpdate ()
	{
		if(player == null)
			return;
		
		float step = damping * Time.deltaTime;
		
		currentHeight = Mathf.Lerp (currentHeight, height, step);
		currentDistance = Mathf.Lerp (currentDistance, distance, step);
		
		angle += speed * Time.deltaTime;
		
		Vector3 offset = Quaternion.Euler (0f, angle, 0f) * (Vector3.forward * currentDistance);
		offset.y = currentHeight;
		
		thisTransform.position = wellCentre + offset;
		thisTransform.LookAt (wellCentre + lookAtOffset);
	}
}
