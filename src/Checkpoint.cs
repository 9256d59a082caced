using UnityEngine;

/// <summary>
/// Punto de control, hijo de "Checkpoints". Su primer hijo es la posicion de la camara. Al entrar
/// el jugador (capa 10) pasa a ser el ultimo checkpoint, y su id el que se guarda.
/// </summary>
public class Checkpoint : MonoBehaviour {
	public int checkpointId;

	private Transform thisTransform;
	private Transform cameraCheckpoint;

	void Awake () {
		thisTransform = transform;
		cameraCheckpoint = thisTransform.GetChild(0);
	}

	void OnTriggerEnter (Collider coli) {
		if (coli.gameObject.layer == 10) {
			GameManager.lastCheckpoint = thisTransform;
			GameManager.lastCameraCheckpoint = cameraCheckpoint;
			GameManager.checkpointToLoad = checkpointId;
		}
	}
}
