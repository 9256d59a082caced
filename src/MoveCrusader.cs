using UnityEngine;

/// <summary>
/// Sends the NPC to finalPosition with the NavMeshAgent, then stops and disables itself on arrival.
/// </summary>
public class MoveCrusader : MonoBehaviour {
	public Transform finalPosition;

	private Transform thisTransform;
	private NavMeshAgent AIAgent;

	// Para no calcular valores todo el rato
	private Vector3 finalPositionVector;

	void Awake() {
		thisTransform = transform;
		AIAgent = GetComponent<NavMeshAgent>();
		
		// The destination is read once here; moving finalPosition later has no effect.
		finalPositionVector = finalPosition.position;
	}

	public void startMoving() {
		AIAgent.enabled = true;
		animation.CrossFade ("GENRun");
		
		enabled = true;
		
		// Poner el destino del agente AI
		AIAgent.SetDestination(finalPositionVector);
	}
	
	void Update() {
		// Distancia del personaje a la posición de destino
		float distanceSqr = (finalPositionVector - thisTransform.position).sqrMagnitude;

		// Arrival means within 1 unit, since the squared distance is compared with 1.
		if(distanceSqr < 1f) {
			// Animación de IDLE
			animation.CrossFade ("SwordCombatReady");
			
			// Parar la animación de caminar (rotacion persistente)	
			AIAgent.Stop();
			
			// Desactivar el controlador de navegación
			AIAgent.enabled = false;
			
			// Desactivar este script
			enabled = false;
		}
		
	}
}
