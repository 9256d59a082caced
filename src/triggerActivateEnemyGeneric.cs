/*
 * Once a collider on layer 10 enters, enables the parent's EnemyAI, starts its battle and destroys
 * this trigger.
 */
using UnityEngine;

[RequireComponent(typeof (BoxCollider))]
public class triggerActivateEnemyGeneric : MonoBehaviour {

	private EnemyAI enemy;
	
	void Awake () {
	
		enemy = transform.parent.GetComponent<EnemyAI>();	
	}
	
	void OnTriggerEnter(Collider coli) {
		
		if(coli.gameObject.layer == 10){
				
			enemy.enabled = true;
			enemy.startBattle();
			
			Destroy(gameObject);
				
		}
			
	}
}
