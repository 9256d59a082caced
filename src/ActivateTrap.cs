using UnityEngine;

/// <summary>
/// Marca de trampa en las salas de enemigos: triggerActivateEnemy la desactiva (enabled = false)
/// al empezar la batalla. No tiene comportamiento propio.
/// </summary>
public class ActivateTrap : MonoBehaviour {
}
