// Stand-in for EZ GUI (EZScreenPlacement: places an object at a point of the screen): only the members the game's scripts call.
using UnityEngine;

/// <summary>
/// Puts its object at screenPos as seen by renderCamera (Camera.main when none): x and y in pixels
/// from the screen's bottom-left corner, z the distance in front of the camera. With no camera
/// the object stays where it is.
/// </summary>
public class EZScreenPlacement : MonoBehaviour
{
	public Camera renderCamera;
	public Vector3 screenPos;

	public void PositionOnScreen()
	{
		Camera cam = renderCamera != null ? renderCamera : Camera.main;
		if (cam == null)
			return;
		transform.position = cam.ScreenToWorldPoint(screenPos);
	}

	/// <summary>Places this object, then every placed object below it (parents before children).</summary>
	public void PositionOnScreenRecursively()
	{
		PositionOnScreen();
		foreach (Transform child in transform)
			PlaceBelow(child);
	}

	static void PlaceBelow(Transform t)
	{
		EZScreenPlacement placement = t.GetComponent<EZScreenPlacement>();
		if (placement != null)
			placement.PositionOnScreen();
		foreach (Transform child in t)
			PlaceBelow(child);
	}
}
