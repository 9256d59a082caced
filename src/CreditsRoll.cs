using UnityEngine;

/// <summary>
/// Texto de creditos del menu principal: sube mientras esta activo. MainMenu lo activa al mostrar
/// los creditos y lo rebobina al volver.
/// </summary>
public class CreditsRoll : MonoBehaviour {
	// Unidades por segundo
	public float speed = 1f;

	private Transform thisTransform;
	private Vector3 startPosition;

	void Awake () {
		thisTransform = transform;
		startPosition = thisTransform.localPosition;

		enabled = false;
	}

	public void activate () {
		enabled = true;
	}

	public void deactivate () {
		enabled = false;
	}

	public void reset () {
		thisTransform.localPosition = startPosition;
	}

	void Update () {
		Vector3 position = thisTransform.localPosition;
		position.y += speed * Time.deltaTime;
		thisTransform.localPosition = position;
	}
}
