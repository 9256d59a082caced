using UnityEngine;

/// <summary>
/// Spins at rotationSpeed degrees per second; the value is read once in Awake, so later changes
/// have no effect.
/// </summary>
public class rotateLoadingSprite : MonoBehaviour {

	//obtener esta transform
	private Transform thisTransform;

	//vector de rotacion
	public float rotationSpeed = 90;
	private Vector3 vectorRotation;

	// Use this for initialization
	void Awake () 
	{
        thisTransform = transform;
		vectorRotation = new Vector3(0, rotationSpeed, 0);
	}

	void Update () 
	{
		thisTransform.Rotate (vectorRotation * Time.deltaTime);
	}
}
