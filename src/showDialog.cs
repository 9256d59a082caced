/*
 * When a collider on layer 10 enters this trigger, fades the player's camera in and starts the
 * assigned dialog manager's dialog half a second later.
 */
using UnityEngine;
using System.Collections;

public class showDialog : MonoBehaviour {

    private PlayerMain playerScript;

    //dialogo manager
    public DialogManager dialogManagerScript;

	// Use this for initialization
	void Start ()
    {
        playerScript = GameManager.playerTransform.GetComponent<PlayerMain>();
	}

    private IEnumerator startDialog()
    {
        yield return new WaitForSeconds(0.5f);
        dialogManagerScript.startDialog();
    }

    void OnTriggerEnter(Collider coli)
    {
        if (coli.gameObject.layer == 10)
        {
            playerScript.fadeCameraScript.CameraFadeIn();
            // Each entry starts its own delayed call, so repeated entries start the dialog
            // repeatedly.
            StartCoroutine("startDialog");
        }
    }
}
