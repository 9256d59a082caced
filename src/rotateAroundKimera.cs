/*
 * Moves this object each frame around the target's position on the world up axis by speed degrees
 * per second, always facing the target.
 */
using UnityEngine;

public class rotateAroundKimera : MonoBehaviour {

    public Transform target;
    private Transform thisTransform;
    public float speed = -10.0f;

    void Awake()
    {
        thisTransform = transform;
    }

	void Update () {

        thisTransform.RotateAround(target.position, Vector3.up, speed * Time.deltaTime);
        thisTransform.LookAt(target.position);
	}
}
