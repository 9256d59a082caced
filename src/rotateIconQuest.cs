using UnityEngine;

/// <summary>
/// Spins the icon 180 degrees per second about its local y axis, frame-rate independent.
/// </summary>
public class rotateIconQuest : MonoBehaviour {

    private Transform thisTransform;

    void Awake()
    {
        thisTransform = transform;
    }

	// Update is called once per frame
	void Update () {

        thisTransform.localEulerAngles += new Vector3(0, 180f * Time.deltaTime, 0);
	}
}
