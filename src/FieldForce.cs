using UnityEngine;
using System.Collections;

/// <summary>
/// A destructible shield. Player melee and spells damage it, and it spawns enemies on a timer until
/// it is destroyed or the player dies.
/// </summary>
public class FieldForce : MonoBehaviour {
	// Start level life
	public float life = 500;
	
	// Spawn rate after certain time
	public float spawnRate = 15;
	
	// Audio source
	public AudioClip SFXHit;
	public AudioClip SFXDestroyed;
	
	// Get spawnPoints List
	public Transform spawnPointsParent;
	private Transform[] spawnPoint; 
	private int totalSpawnPoints;
	
	// Enemy prefab
	public Transform enemyPrefab;
	
	// Main player
	private PlayerMain playerScript;
	public GameObject[] disableGameObjects;		// When shield is destroyed, these objects will turn off
	private int totalToDisable;
	
	// Spell prefabs
	public SpellManager spellManager;
	public bool isDestroyed = false;
	
	// Floating text showing Label
	public void showMessage () {
		playerScript.showPanelText();
	}
	
	public void hideMessage () {
		playerScript.hidePanelText();
	}
	
	//==================================================================
	// Los spawn points se cogen del objeto contenedor principal de todos
	// ellos (spawnPointsParent).
	//
	// El player siempre estará cerca de la bola y cogeremos una posición
	// al azar dentro de los spawnPoints para que aparezca el enemigo
	//
	// TIP: Suprimir exceso de memoria, se cogen los objetos preloaded
	// del player
	//==================================================================
	void Awake () {
		// GetComponentsInChildren also returns spawnPointsParent itself, so its own position is a
		// possible spawn point too.
		spawnPoint = spawnPointsParent.GetComponentsInChildren<Transform>();
		playerScript = GameManager.playerTransform.GetComponent<PlayerMain>();
		spellManager = GameManager.spellManagerTransform.GetComponent<SpellManager>();
		totalSpawnPoints = spawnPoint.Length;
		totalToDisable = disableGameObjects.Length;
	}
	
	//==================================================================
	// Dependiendo de la dificultad ajustaremos los valores por defecto
	//==================================================================
	void Start () {
		// Difficulty overrides the inspector values; for example, heroic spawns every 4s with 800
		// life. Any other value keeps the inspector values.
		switch (GameManager.difficulty) {
			case GameManager.gameDifficulty.normal:
				spawnRate = 10;
				life = 500;
				break;
			case GameManager.gameDifficulty.hard:
				spawnRate = 8;
				life = 600;
				break;
			case GameManager.gameDifficulty.hardcore:
				spawnRate = 6;
				life = 700;
				break;
			case GameManager.gameDifficulty.heroic:
				spawnRate = 4;
				life = 800;
				break;
			default:
				break;
		}
	}
	
	//==================================================================
	// Toma todo el daño que recibe elenemigo
	//==================================================================
	void reduceLife (float howMuch) {
		life -= howMuch;
		
		// Destruction stops spawning, turns off the attached objects, plays the explosion and
		// disables this component.
		if (life <= 0) {
			// Destroyed
			isDestroyed = true;
			
			// Detiene el spawn de enemigos
			stopSpawning();
			
			// Si esta destruída, desabilita los gameObjects que tenga adjuntos
			for (int i = 0; i < totalToDisable; i++) {
				disableGameObjects[i].active = false;
			}
			
			// Explode sound
			if (SFXDestroyed != null) 
				AudioSource.PlayClipAtPoint(SFXDestroyed, GameManager.playerTransform.position, 0.4f);
			
			enabled = false;
		} else {
			// Hit
			if (SFXHit != null) 
				AudioSource.PlayClipAtPoint(SFXHit, GameManager.playerTransform.position, 0.4f);
		}
	}

	//==================================================================
	// Genera los enemigos que puedas runear y asigna el componente 
	//==================================================================
	IEnumerator spawnEnemy () {
		// Each spawn comes one second after its timer tick.
		yield return new WaitForSeconds(1);
		// The int overload of Random.Range excludes its max, so the index stays within
		// 0..totalSpawnPoints-1.
		Transform randomSpawnPoint = spawnPoint[Random.Range(0, totalSpawnPoints)];
		
		// Requires a PoolManager pool named "Enemies". New enemies take the player's rotation.
		Transform newEnemy = PoolManager.Pools["Enemies"].Spawn(enemyPrefab, randomSpawnPoint.position, GameManager.playerTransform.rotation);
		EnemyAI newEnemyScript = newEnemy.GetComponent<EnemyAI>();
		newEnemyScript.startBattle();
	}
	
	//==================================================================
	// Si le pega con melee recibe golpes
	//==================================================================
	void OnTriggerEnter (Collider coli) {
		// Si se enfrenta al player con normal weapon
		if (coli.gameObject.layer == 21 && playerScript.imAttacking(21) == 21) {
			reduceLife(playerScript.getWeaponDamage());
		} else if (coli.gameObject.layer == 24 && playerScript.imAttacking(24) == 24) {
			reduceLife(playerScript.getWeaponDamage());
		}
		
		// Si le pega player con hechizo golpe, pero no me hago daño cuando son items muy poderosos
		if (coli.gameObject.layer == 13 && coli.gameObject.tag != "Tornado") {
			float dmg = spellManager.getSpellDamage(coli.gameObject.tag);
			if (playerScript.iveAncientPower())
				dmg = dmg * playerScript.getAncientPowerMultiplier();
			
			reduceLife(dmg);
		}
	}
	
	//==================================================================
	// Methodo que hará que cada cierto tiempo spawneen enemigos infinitamente
	//==================================================================
	public void spawnEnemyMethod () {
		// Checked on every tick, so the spawn rounds end on the first tick after the player dies.
		if (playerScript.imDead) {
			// Si el player ya está muerto, detiene las rondas de enemigos
			stopSpawning();
		} else {
			StartCoroutine("spawnEnemy");
		}
	}
	
	//==================================================================
	// Runea los enemigos cada N segundos hasta parar el método
	//==================================================================
	public void startSpawning () {
		// First spawn is immediate (delay 0), then one every spawnRate seconds. The value is read
		// now, so call this after Start has applied difficulty.
		InvokeRepeating("spawnEnemyMethod", 0, spawnRate);
	}
	
	//==================================================================
	// Stop all InvokeRepeating & Spawns
	//==================================================================
	public void stopSpawning () {
		// Cancels every Invoke on this component, not only the spawn timer.
		CancelInvoke();
		StopCoroutine("spawnEnemy");
	}
}
