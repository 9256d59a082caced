/*
 * Switches to scene index 1 as soon as this object wakes.
 */
using UnityEngine;

public class preloadInitialScene : MonoBehaviour {
	void Awake () {
		Application.LoadLevel(1);
	}
}
