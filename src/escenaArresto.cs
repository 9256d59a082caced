using UnityEngine;

/// <summary>
/// Escena del arresto, referenciada por questManager (cutSceneArresto); nada la usa todavia.
/// </summary>
public class escenaArresto : MonoBehaviour {
}
