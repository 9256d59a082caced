using UnityEngine;

/// <summary>
/// Death camera, on the main camera. PlayerMain.GameOver enables it (and disables
/// CameraCollisions); it rises from where the camera is to deathHeight above the dead player and
/// circles him slowly, looking down at him. PlayerMain.Reset disables it again.
/// </summary>
public class CameraDeath : MonoBehaviour
{
	private float deathHeight = 8f;		// Height above the player
	private float radius = 5f;			// Horizontal distance to the player
	private float speed = 15f;			// Degrees per second around the player
	private float climbSpeed = 1.5f;	// How fast it reaches deathHeight and radius
	
	private Transform thisTransform;
	private Transform player;
	
	private float angle;
	private float currentHeight;
	private float currentRadius;
	
	void Awake ()
	{
		thisTransform = transform;
	}
	
	void OnEnable ()
	{
		player = GameManager.playerTransform;
		
		if(player == null || thisTransform == null)
			return;
		
		// Starts from where the follow camera left it
		Vector3 fromPlayer = thisTransform.position - player.position;
		
		currentHeight = fromPlayer.y;
		fromPlayer.y = 0;
		currentRadius = fromPlayer.magnitude;
		
		angle = Mathf.Atan2 (fromPlayer.x, fromPlayer.z) * Mathf.Rad2Deg;
	}
	
	void LateUpdate ()
	{
		if(player == null)
			return;
		
		float step = climbSpeed * Time.deltaTime;
		
		currentHeight = Mathf.Lerp (currentHeight, deathHeight, step);
		currentRadius = Mathf.Lerp (currentRadius, radius, step);
		
		angle += speed * Time.deltaTime;
		
		Vector3 offset = Quaternion.Euler (0f, angle, 0f) * (Vector3.forward * currentRadius);
		offset.y = currentHeight;
		
		thisTransform.position = player.position + offset;
		thisTransform.LookAt (player.position);
	}
}
