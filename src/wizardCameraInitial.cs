using UnityEngine;

/// <summary>
/// The talking camera of the first quest (wizard and hero). It stays where it is and turns to
/// whoever speaks: setTarget chooses who, enableCamera switches its Camera on and off.
/// </summary>
public class wizardCameraInitial : MonoBehaviour {
	
	// Quien habla al empezar (el mago)
	public Transform target;
	
	// Mira a la cabeza, no a los pies
	public Vector3 lookAtOffset = new Vector3(0f, 1.5f, 0f);
	
	// Velocidad del giro hacia quien habla
	public float turnSpeed = 5f;
	
	private Transform thisTransform;
	private Camera thisCamera;
	
	void Awake () {
		thisTransform = transform;
		thisCamera = GetComponent<Camera>();
	}
	
	void Start () {
		// Empieza mirando al primero que habla
		if (target != null)
			thisTransform.LookAt(target.position + lookAtOffset);
	}
	
	public void setTarget (Transform newTarget) {
		target = newTarget;
	}
	
	public void enableCamera (bool activate) {
		thisCamera.enabled = activate;
	}
	
	//==================================================================
	// Gira suavemente hacia quien habla
	//==================================================================
	void LateUpdate () {
		// Sólo gira mientras se ve (phase1Wizard también la enciende con Camera.enabled)
		if (target == null || !thisCamera.enabled)
			return;
		
		Vector3 direction = (target.position + lookAtOffset) - thisTransform.position;
		if (direction.sqrMagnitude < 0.0001f)
			return;
		
		Quaternion lookRotation = Quaternion.LookRotation(direction);
		thisTransform.rotation = Quaternion.Slerp(thisTransform.rotation, lookRotation, turnSpeed * Time.deltaTime);
	}
}
