using UnityEngine;

/// <summary>
/// Camera of the ancient power and divine strength effects. PlayerMain enables it (and its
/// Camera) while the effect plays; it starts behind the player and circles him, looking at his
/// chest. PlayerMain slows time to 0.1 during the effect: the camera keeps its own pace, so the
/// world turns slowly while it sweeps round.
/// </summary>
public class CameraAncientPower : MonoBehaviour
{
	private float distance = 4f;
	private float height = 2f;
	private float speed = 120f;			// Degrees per second, in real time
	private Vector3 lookAtOffset = new Vector3 (0f, 1f, 0f);
	
	private Transform thisTransform;
	private Transform player;
	
	private float angle;
	
	void Awake ()
	{
		thisTransform = transform;
	}
	
	void OnEnable ()
	{
		player = GameManager.playerTransform;
		
		if(player == null || thisTransform == null)
			return;
		
		// Detras del jugador
		angle = player.eulerAngles.y + 180f;
		
		placeCamera ();
	}
	
	void LateUpdate ()
	{
		if(player == null)
			return;
		
		// Time.deltaTime is slowed by timeScale; the camera is not
		float realDelta = Time.deltaTime;
		if(Time.timeScale > 0)
		{
			realDelta = realDelta / Time.timeScale;
		}
		
		angle += speed * realDelta;
		
		placeCamera ();
	}
	
	private void placeCamera ()
	{
		Vector3 offset = Quaternion.Euler (0f, angle, 0f) * (Vector3.forward * distance);
		offset.y = height;
		
		thisTransform.position = player.position + offset;
		thisTransform.LookAt (player.position + lookAtOffset);
	}
}
