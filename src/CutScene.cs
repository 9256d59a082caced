using UnityEngine;

/// <summary>
/// A cutscene told with a DialogManager. triggerActivateDarkKnight calls startCutScene; the end of
/// that dialog calls triggerDarkKnight.prepareForBattle (DialogManager does it).
/// </summary>
public class CutScene : MonoBehaviour {
	
	// Diálogo de la escena
	public DialogManager dialogManager;
	
	public void startCutScene () {
		dialogManager.startDialog();
	}
}
