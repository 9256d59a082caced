using UnityEngine;

/// <summary>
/// The broken door of the first level ("Door Broken"). IntroScript calls showDoorHint when play
/// starts; the player's staff (layers 21/24, while really attacking) breaks the door after
/// hitsToBreak hits, hiding the door object it holds. Needs a trigger collider on this object.
/// </summary>
public class BreakDoor : MonoBehaviour {
	
	// La puerta que se esconde al romperse
	public GameObject door;
	
	// Golpes de bastón necesarios
	public int hitsToBreak = 3;
	
	// Sonidos
	public AudioClip SFXHit;
	public AudioClip SFXBreak;
	
	private Transform thisTransform;
	private PlayerMain playerScript;
	private int hits;
	private bool broken;
	private float lastHit;
	
	void Awake () {
		thisTransform = transform;
	}
	
	void Start () {
		findPlayer();
	}
	
	private void findPlayer () {
		if (playerScript == null)
			playerScript = GameManager.playerTransform.GetComponent<PlayerMain>();
	}
	
	//==================================================================
	// Consejo para romper la puerta, en el idioma actual
	//==================================================================
	public void showDoorHint () {
		if (broken)
			return;
		
		findPlayer();
		
		string titleHint;
		string descriptionHint;
		
		if (GameManager.SPANISH) {
			titleHint = "Consejo";
			descriptionHint = "Esta puerta esta rota. Golpeala con tu baston para abrirte paso";
		} else {
			titleHint = "Hint";
			descriptionHint = "This door is broken. Hit it with your staff to break through";
		}
		
		playerScript.showModalWindow(titleHint, descriptionHint);
	}
	
	//==================================================================
	// Golpes del bastón
	//==================================================================
	void OnTriggerEnter (Collider coli) {
		if (broken)
			return;
		
		findPlayer();
		
		int layer = coli.gameObject.layer;
		
		if ((layer == 21 && playerScript.imAttacking(21) == 21) || (layer == 24 && playerScript.imAttacking(24) == 24)) {
			// One swing counts once: further contacts within 0.25 s are the same swing.
			if (Time.time < lastHit)
				return;
			lastHit = Time.time + 0.25f;
			
			hits++;
			
			if (hits >= hitsToBreak) {
				breakDoor();
			} else if (SFXHit != null) {
				AudioSource.PlayClipAtPoint(SFXHit, thisTransform.position, 0.4f);
			}
		}
	}
	
	private void breakDoor () {
		broken = true;
		door.active = false;
		
		if (SFXBreak != null)
			AudioSource.PlayClipAtPoint(SFXBreak, thisTransform.position, 0.4f);
		
		enabled = false;
	}
}
