using UnityEngine;

[RequireComponent(typeof (Rigidbody))]
[RequireComponent(typeof (SphereCollider))]
public class GuardNPC : MonoBehaviour {
	public PathManager pathContainer;
	public float walkSpeed = 2.0f;
	
	private Transform thisTransform;
	private Transform[] waypoints;
	private int currentPoint;
	private int totalWaypoints;
	
	/// <summary>
	/// The guard moves and animates only while some camera renders it; otherwise its rigidbody
	/// sleeps.
	/// </summary>
	void OnBecameVisible () {
		enabled = true;
		animation.Play();
	}
	
	void OnBecameInvisible () {
		animation.Stop();
		enabled = false;
		rigidbody.Sleep();
	}
	
	void Awake () {
		rigidbody.Sleep();
		
		thisTransform = transform;
		waypoints = pathContainer.waypoints;
		totalWaypoints = waypoints.Length;
	}

	// Initial behavior, look at first waypoint
	void Start () {
		// pathContainer needs at least one waypoint, or this indexes past the end.
		thisTransform.LookAt(waypoints[0]);
	}
	
	// Run on all frames
	void Update () {
		thisTransform.Translate(0,0,walkSpeed * Time.deltaTime);
	
		// Check distance of current waypoint
		float distanceToTarget = (waypoints[currentPoint].position - thisTransform.position).sqrMagnitude;

		// Check each waypoint in the path
		if (distanceToTarget < 9) {
			nextWaypoint();
		}
	}
	
	// Change to the next waypoint
	public void nextWaypoint () {
		currentPoint ++;
		// After the last waypoint the patrol wraps back to the first.
		if (currentPoint >= totalWaypoints) {
			currentPoint = 0;
		}
		thisTransform.LookAt(waypoints[currentPoint]);
	}
}
