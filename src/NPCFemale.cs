using UnityEngine;

/// <summary>
/// NPC de ambiente. optimizeNPC (en su renderer) lo activa solo mientras se ve; activo, anima.
/// </summary>
public class NPCFemale : MonoBehaviour {
	private Animation anim;

	void Awake () {
		anim = GetComponent<Animation>();
	}

	void OnEnable () {
		if (anim != null && anim.clip != null) {
			anim.Play();
		}
	}

	void OnDisable () {
		if (anim != null) {
			anim.Stop();
		}
	}
}
