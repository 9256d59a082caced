/*
 * A bell entered by a collider on layer 10 swings and rings once, then sets its side's static
 * flag. When both the left and right flags are set, the boss battle starts.
 */
using UnityEngine;

public class TouchBell : MonoBehaviour {
	public Animation bellAnim;
	public AudioClip SFXBells;
	/// <summary>
	/// Makes each bell respond only once.
	/// </summary>
	private bool bellTouched;
	
	public  enum typeBells { bellRightSide, bellLeftSide};
	public	typeBells	typeBell;
	/// <summary>
	/// These flags are static, so all bells share them, and nothing here resets them.
	/// </summary>
	public 	static bool bellRightSideTouched = false;
	public  static bool bellLeftSideTouched = false;

	public EnemyAI activateBoss;

	void checkBells(){
		switch (typeBell) {
         case typeBells.bellRightSide: bellRightSideTouched = true;break;
         case typeBells.bellLeftSide: bellLeftSideTouched = true; break;
		}
		if (bellRightSideTouched && bellLeftSideTouched)
			activateBoss.startBattle();
	}

	void OnTriggerEnter(Collider coli){
		if ((coli.gameObject.layer == 10) && !bellTouched) {
			bellTouched = true;
			bellAnim.CrossFade("church bell");
			if (SFXBells != null)
			AudioSource.PlayClipAtPoint(SFXBells, GameManager.playerTransform.position);
			checkBells();
		}
	}
}
