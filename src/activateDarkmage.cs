using UnityEngine;

/// <summary>
/// Starts the dark mage battle. DialogManager calls startBattle at the end of the dark mage's
/// dialog.
/// </summary>
public class activateDarkmage : MonoBehaviour {
	
	// El EnemyAI del mago oscuro
	public EnemyAI darkMage;
	
	public void startBattle () {
		// The mage may wait disabled in the scene until the dialog ends
		darkMage.enabled = true;
		darkMage.startBattle();
	}
}
