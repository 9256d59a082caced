using UnityEngine;

/// <summary>
/// Follow camera of the player, on the main camera. It stays distance behind target on its own
/// heading (pivot), height above it, looking at target + targetLookAtOffset. The heading does not
/// turn with the player while he stands or walks back, so he can turn to face the camera; when he
/// starts running forward PlayerMain asks needToRotate and then changeRunningForwardPivot, and the
/// camera swings behind him and follows his heading while he runs.
/// Walls (layer 8) between the look-at point and the camera pull it in front of them.
/// When someone else moves the camera (spawn point, checkpoint, another camera script), it
/// carries on from the new bearing.
/// </summary>
public class CameraCollisions : MonoBehaviour
{
	public Transform target;
	
	public float distance = 6f;
	public float height = 2.5f;
	
	public Vector3 targetLookAtOffset = new Vector3 (0f, 1.5f, 0f);
	
	// How fast the height and the heading catch up
	private float heightDamping = 3f;
	private float rotationDamping = 2.5f;
	
	// Walls
	private LayerMask wallLayer = 256;		// Layer 8
	private float wallOffset = 0.3f;		// Distance kept in front of the wall
	private float minDistance = 0.5f;
	private RaycastHit hit;
	
	// Shake
	private float shakeDuration = 0.35f;
	private float shakeAmount = 0.2f;
	private float shakeEnd = -1f;
	
	private Transform thisTransform;
	
	private Transform playerTransform;
	private PlayerMain playerScript;
	
	private float pivotAngle;				// Heading of the camera around the target
	private float currentHeight;
	private bool followRunning = false;
	
	private bool needSync = true;
	private Vector3 lastPosition;
	
	void Awake ()
	{
		thisTransform = transform;
	}
	
	void OnEnable ()
	{
		// Other camera scripts have moved the camera while this one was off
		needSync = true;
	}
	
	void LateUpdate ()
	{
		if(target == null)
		{
			target = GameManager.playerTransform;
			
			if(target == null)
				return;
		}
		
		if(target != playerTransform)
		{
			playerTransform = target;
			playerScript = target.GetComponent<PlayerMain>();
			needSync = true;
		}
		
		// Moved from outside (moveToSpawnPoint, moveToLastCheckpoint...): start from there
		if(needSync || (thisTransform.position - lastPosition).sqrMagnitude > 0.0001f)
		{
			syncPivot ();
		}
		
		if(followRunning)
		{
			// Stops following when the player stops running
			if(playerScript != null && playerScript.playerState != PlayerMain.state.running)
			{
				followRunning = false;
			}
			else
			{
				pivotAngle = Mathf.LerpAngle (pivotAngle, target.eulerAngles.y, rotationDamping * Time.deltaTime);
			}
		}
		
		currentHeight = Mathf.Lerp (currentHeight, target.position.y + height, heightDamping * Time.deltaTime);
		
		Vector3 lookAtPoint = target.position + targetLookAtOffset;
		
		Vector3 wantedPosition = target.position + Quaternion.Euler (0f, pivotAngle, 0f) * (Vector3.back * distance);
		wantedPosition.y = currentHeight;
		
		thisTransform.position = avoidWalls (lookAtPoint, wantedPosition);
		thisTransform.LookAt (lookAtPoint);
		
		// Temblor: moves the camera, keeping where it looks
		if(Time.time < shakeEnd)
		{
			float force = shakeAmount * ((shakeEnd - Time.time) / shakeDuration);
			
			thisTransform.position += new Vector3 (
													Random.Range (-force, force),
													Random.Range (-force, force),
													Random.Range (-force, force)
												);
		}
		
		lastPosition = thisTransform.position;
	}
	
	/// <summary>
	/// Takes the heading and height from where the camera is now.
	/// </summary>
	private void syncPivot ()
	{
		Vector3 fromTarget = thisTransform.position - target.position;
		fromTarget.y = 0;
		
		if(fromTarget.sqrMagnitude > 0.01f)
		{
			pivotAngle = Mathf.Atan2 (-fromTarget.x, -fromTarget.z) * Mathf.Rad2Deg;
		}
		else
		{
			pivotAngle = target.eulerAngles.y;
		}
		
		currentHeight = target.position.y + height;
		
		needSync = false;
	}
	
	/// <summary>
	/// A wall between the look-at point and the wanted position puts the camera in front of it.
	/// </summary>
	private Vector3 avoidWalls (Vector3 lookAtPoint, Vector3 wantedPosition)
	{
		Vector3 direction = wantedPosition - lookAtPoint;
		float wantedDistance = direction.magnitude;
		
		if(wantedDistance < 0.001f)
			return wantedPosition;
		
		direction = direction / wantedDistance;
		
		if(Physics.Raycast (lookAtPoint, direction, out hit, wantedDistance, wallLayer))
		{
			float newDistance = Mathf.Max (hit.distance - wallOffset, minDistance);
			
			return lookAtPoint + direction * newDistance;
		}
		
		return wantedPosition;
	}
	
	/// <summary>
	/// Short low shake (magma spell).
	/// </summary>
	public void shakeLow ()
	{
		shakeEnd = Time.time + shakeDuration;
	}
	
	/// <summary>
	/// True when the player faces the camera, so running forward must first turn him round.
	/// </summary>
	public bool needToRotate ()
	{
		if(target == null)
			return false;
		
		Vector3 toCamera = thisTransform.position - target.position;
		toCamera.y = 0;
		
		Vector3 forward = target.forward;
		forward.y = 0;
		
		return Vector3.Dot (forward, toCamera) > 0;
	}
	
	/// <summary>
	/// The player starts running forward: the camera swings behind him and follows his heading
	/// while he keeps running.
	/// </summary>
	public void changeRunningForwardPivot ()
	{
		followRunning = true;
	}
}
