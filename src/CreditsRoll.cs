using UnityEngine;

/// <summary>
/// Texto de creditos del menu principal: sube mientras esta activo y vuelve a empezar al pasar
/// rollDistance. MainMenu lo activa al mostrar los creditos y lo rebobina al volver.
/// </summary>
public class CreditsRoll : MonoBehaviour {
	// Unidades por segundo
	public float speed = 1f;
	// Distancia recorrida tras la que vuelve a empezar (0: sin limite)
	public float rollDistance = 0f;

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

		if (rollDistance > 0f && position.y - startPosition.y > rollDistance) {
			position = startPosition;
		}

		thisTransform.localPosition = position;
	}
}
