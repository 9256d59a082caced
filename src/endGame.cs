using UnityEngine;

/// <summary>
/// Final del juego: cuando los cristales llegan a su punto (RotateCrystals) aparece el portal de
/// salida y el juego queda terminado, para que la siguiente pantalla de carga guarde la dificultad
/// completada (desbloquea la siguiente en el menu principal) y borre la partida guardada.
/// </summary>
public class endGame : MonoBehaviour {
	// Portal de salida, oculto hasta el final
	public portalTeleport exitPortal;

	private GameObject portalObj;
	private WhenLevelLoads gameController;

	void Awake () {
		portalObj = exitPortal.gameObject;
		portalObj.SetActiveRecursively(false);

		GameObject gameControllerObj = GameObject.FindGameObjectWithTag("GameController");

		if (gameControllerObj != null) {
			gameController = gameControllerObj.GetComponent<WhenLevelLoads>();
		}
	}

	public void spawnPortal () {
		portalObj.SetActiveRecursively(true);

		if (gameController != null) {
			gameController.gameFinished = true;
		}
	}
}
