using UnityEngine;

/// <summary>
/// Head camera of the player (look around). PlayerMain enables it while the right joystick is
/// touched; then the joystick turns the view: x turns left and right, y looks up and down, both
/// at turnSpeed degrees a second at full stick and within their limits. Each time it is enabled
/// it starts looking straight ahead.
/// </summary>
public class CameraHead : MonoBehaviour
{
	private Joystick joystick;
	
	private float turnSpeed = 90f;		// Degrees per second at full stick
	private float maxYaw = 80f;			// Left and right
	private float maxPitch = 50f;		// Up and down
	
	private float yaw;
	private float pitch;
	
	private Transform thisTransform;
	private Quaternion initialRotation;
	
	void Awake ()
	{
		thisTransform = transform;
		initialRotation = thisTransform.localRotation;
	}
	
	void OnEnable ()
	{
		// Mirar al frente
		yaw = 0;
		pitch = 0;
		
		if(thisTransform != null)
		{
			thisTransform.localRotation = initialRotation;
		}
	}
	
	/// <summary>
	/// The right joystick of the GUI loaded with the level (PlayerMain.reAssignGameObjects).
	/// </summary>
	public void reAssignJoystick (Joystick newJoystick)
	{
		joystick = newJoystick;
	}
	
	void Update ()
	{
		if(joystick == null)
			return;
		
		Vector2 stick = joystick.position;
		
		yaw = Mathf.Clamp (yaw + stick.x * turnSpeed * Time.deltaTime, -maxYaw, maxYaw);
		pitch = Mathf.Clamp (pitch + stick.y * turnSpeed * Time.deltaTime, -maxPitch, maxPitch);
		
		// Positive pitch looks up, which is a negative turn around x
		thisTransform.localRotation = initialRotation * Quaternion.Euler (-pitch, yaw, 0f);
	}
}
