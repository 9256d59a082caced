/*
 * Unloads the level, player, camera, GUI and manager asset bundles on start; passing false keeps
 * objects already loaded.
 */
using UnityEngine;

public class FreeMemory : MonoBehaviour {
	void Start () {
		loadLevel.assetLevel.assetBundle.Unload(false);
		
		WhenLevelLoads.PlayerAsset.assetBundle.Unload(false);
		WhenLevelLoads.CameraAsset.assetBundle.Unload(false);
		WhenLevelLoads.GUIAsset.assetBundle.Unload(false);
		WhenLevelLoads.ManagersAsset.assetBundle.Unload(false);
	}
}
