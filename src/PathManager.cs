using UnityEngine;

/// <summary>
/// Ruta de patrulla: los puntos que GuardNPC recorre en orden (y vuelta al primero).
/// </summary>
public class PathManager : MonoBehaviour {
	public Transform[] waypoints;
}
