/*
 * Scrolls the parent's water texture and plays its sound only while the player (layer 10) is
 * inside this sphere trigger, by enabling and disabling the component. offsetX defaults to 0, so
 * the scroll runs along y only.
 */
using UnityEngine;

[RequireComponent (typeof (SphereCollider))]
[RequireComponent (typeof (AudioSource))]
public class MoveWater : MonoBehaviour {
	public float offsetX;
	public float offsetY = 0.05f;
	
	private Material waterMaterial;
	
	private AudioSource audioSFX;
	
	private float offX;
	private float offY;
	
	void activateWater () {
		enabled = true;

		if (audioSFX != null ) {
			audioSFX.Play ();
		}
	}
	
	void deactivateWater () {
		enabled = false;

		if (audioSFX != null) {
			audioSFX.Stop ();
		}
	}

	void OnTriggerEnter (Collider coli) {
		if (coli.gameObject.layer == 10) {
			activateWater ();
		}
	}
	
	void OnTriggerExit (Collider coli) {
		if (coli.gameObject.layer == 10) {
			deactivateWater ();
		}
	}
	
	/// <summary>
	/// Awake runs even while the component is disabled, so both references are ready before the
	/// first enable.
	/// </summary>
	void Awake() {
		audioSFX = GetComponent<AudioSource>();
		
		waterMaterial = transform.parent.renderer.material;
	}
	
	void Update () {
		offX = Time.time * offsetX;
		offY = Time.time * offsetY;
		
		waterMaterial.mainTextureOffset = new Vector2 (offX, offY);
	}
}
