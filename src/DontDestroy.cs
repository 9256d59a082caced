/*
 * Marks this object to survive scene loads from its Awake call.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {
	void Awake () {
		DontDestroyOnLoad(this);
	}
}
