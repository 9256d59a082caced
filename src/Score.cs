/*
 * Pooled popup that shows text or "+value" on the "Score Panel", dismisses it after 2 seconds and
 * returns itself to the "Text" pool half a second later.
 */
using UnityEngine;
using System.Collections;

public class Score : MonoBehaviour {
	public SpriteText spriteObj;
	UIPanelManager panelManager;
	Transform thisTransform;
	
	void Awake () {
		thisTransform=transform;
		panelManager=GetComponent<UIPanelManager>();
	}
	
	public void showText (string text)
	{
		spriteObj.Text = text;
		panelManager.BringIn("Score Panel");
		// Each call starts another timer, so an earlier timer can dismiss text shown later.
		StartCoroutine("timedDespawn");
	}
	
	public void showScore (int newValue) 
	{
		spriteObj.Text = "+"+newValue;
		panelManager.BringIn("Score Panel");
		StartCoroutine("timedDespawn");
	}
	
	IEnumerator timedDespawn () {
		yield return new WaitForSeconds(2.0f);
		panelManager.Dismiss();
		yield return new WaitForSeconds(0.5f);
		PoolManager.Pools["Text"].Despawn(thisTransform);
	}
}
