using UnityEngine;
using System.Collections;

/// <summary>
/// Enemy brain. It sleeps until startBattle, then chases the player with its NavMeshAgent and
/// attacks with one of its attack animations when close (or throws spellPrefab from the "Spells"
/// pool when it has one and the player is within spellDistance). It takes damage like FieldForce:
/// staff hits (layers 21/24) while the player is really attacking, and spells (layer 13) by their
/// tag, times the ancient-power multiplier. On death it gives experience, shows it with a Score
/// from the "Text" pool, drops a mana pickup in the "Effects" pool and, when it came from the
/// "Enemies" pool, goes back there.
/// Scene setup: a NavMeshAgent and an Animation with the clips named below on this object, its
/// body collider here too (a trigger on layer 14, the enemy layer that PlayerMain, spells and the
/// spell target look for), and the weapon as a child with EnemyWeaponHitPlayer, whose collider is
/// only on while an attack plays. The message and coroutine methods are protected so that they
/// are found on the subclasses (SkeletonAI, DarkKnightAI) too.
/// </summary>
public class EnemyAI : MonoBehaviour {
	
	// Vida inicial (se recupera cada vez que sale del pool)
	public float life = 100f;
	
	// Daño de cada golpe al player (antes de su defensa o bloqueo)
	public float damage = 10f;
	
	// Experiencia y maná que deja al morir
	public int experience = 20;
	public int manaDrop = 10;
	
	// Distancia a la que deja de correr y ataca, y segundos entre ataques
	public float attackDistance = 2.5f;
	public float attackRate = 1.5f;
	
	// Animaciones (clips Once para los ataques, el golpe y la muerte)
	public string idleAnimation = "idle1";
	public string runAnimation = "run";
	public string[] attackAnimations = { "attack1" };
	public string hitAnimation = "takingHit";
	public string dieAnimation = "die1";
	
	// Hechizo a distancia (opcional): se lanza desde el pool "Spells" y puede dañar al player
	public Transform spellPrefab;
	public float spellDistance = 12f;
	public float spellSpeed = 15f;
	public float spellDelay = 0.5f;
	public string spellAnimation = "spellCast";
	
	// Jefes: música de jefe al despertar y música de fondo al morir
	public bool isBoss = false;
	public int bossMusic = 5;
	
	// Sonidos
	public AudioClip SFXAttack;
	public AudioClip SFXHit;
	public AudioClip SFXDie;
	
	// Segundos que se ve el cadáver antes de volver al pool
	public float despawnDelay = 3f;
	
	private Transform thisTransform;
	private NavMeshAgent AIAgent;
	private PlayerMain playerScript;
	private SpellManager spellManager;
	private GameManager gameManagerScript;
	private MusicController musicScript;
	
	private float startLife;
	private int startLayer;
	private bool battleStarted;
	private bool dead;
	private bool spawnedFromPool;
	private bool hitThisAttack;			// El ataque actual ya ha dañado al player
	private float nextAttackTime;
	private float lastMeleeHit;
	private int totalAttacks;
	
	// Colliders de las armas (EnemyWeaponHitPlayer en los hijos)
	private Collider[] weaponColliders;
	private int totalWeapons;
	private bool weaponsOn = true;
	
	protected virtual void Awake () {
		thisTransform = transform;
		// The NavMeshAgent lives on this object; startBattle enables it.
		AIAgent = GetComponent<NavMeshAgent>();
		
		startLife = life;
		startLayer = gameObject.layer;
		totalAttacks = attackAnimations.Length;
		
		// The weapons only touch while an attack plays: switched on at each attack, so every
		// attack that reaches the player gives its weapon a fresh OnTriggerEnter.
		EnemyWeaponHitPlayer[] weapons = GetComponentsInChildren<EnemyWeaponHitPlayer>();
		totalWeapons = weapons.Length;
		weaponColliders = new Collider[totalWeapons];
		for (int i = 0; i < totalWeapons; i++) {
			weaponColliders[i] = weapons[i].GetComponent<Collider>();
		}
		enableWeapons(false);
	}
	
	protected virtual void Start () {
		findPlayer();
	}
	
	//==================================================================
	// Busca los scripts del player y managers (startBattle puede llegar
	// antes que Start cuando sale del pool)
	//==================================================================
	private void findPlayer () {
		if (playerScript == null) {
			playerScript = GameManager.playerTransform.GetComponent<PlayerMain>();
			spellManager = GameManager.spellManagerTransform.GetComponent<SpellManager>();
			gameManagerScript = GameManager.thisTransform.GetComponent<GameManager>();
		}
	}
	
	//==================================================================
	// Cada vez que sale del pool "Enemies" vuelve a empezar con la vida
	// inicial, dormido hasta startBattle
	//==================================================================
	protected virtual void OnSpawned () {
		spawnedFromPool = true;
		life = startLife;
		dead = false;
		battleStarted = false;
		hitThisAttack = false;
		gameObject.layer = startLayer;
		enabled = true;
	}
	
	//==================================================================
	// Despierta al enemigo: persigue al player
	//==================================================================
	public void startBattle () {
		if (dead)
			return;
		
		findPlayer();
		
		if (!battleStarted && isBoss && bossMusic > 0) {
			findMusic();
			if (musicScript != null)
				musicScript.playMusic(bossMusic);
		}
		
		battleStarted = true;
		enabled = true;
		AIAgent.enabled = true;
		
		// Primer ataque medio segundo después de llegar
		nextAttackTime = Time.time + 0.5f;
		playAnimation(runAnimation);
	}
	
	public bool imDead () {
		return dead;
	}
	
	// True while one of the attack animations plays (the weapon only hurts then)
	public bool imAttacking () {
		for (int i = 0; i < totalAttacks; i++) {
			if (animation.IsPlaying(attackAnimations[i]))
				return true;
		}
		return false;
	}
	
	//==================================================================
	// El arma del enemigo toca al player (EnemyWeaponHitPlayer). Cada
	// ataque sólo hace daño una vez
	//==================================================================
	public void OnPlayerHit (Vector3 point, Quaternion rotation) {
		if (dead || playerScript.imDead || hitThisAttack)
			return;
		
		hitThisAttack = true;
		playerScript.getEnemyHit(damage, point, rotation);
		playerScript.getHit();
	}
	
	public void playerBlood (Vector3 point, Quaternion rotation) {
		playerScript.showBlood(point, rotation);
	}
	
	//==================================================================
	// Persigue y ataca
	//==================================================================
	protected virtual void Update () {
		if (!battleStarted || dead)
			return;
		
		if (!imAttacking())
			enableWeapons(false);
		
		// Player muerto: se queda quieto esperando
		if (playerScript.imDead) {
			AIAgent.Stop();
			if (!busy())
				playAnimation(idleAnimation);
			return;
		}
		
		Vector3 playerPosition = GameManager.playerTransform.position;
		Vector3 lookPosition = new Vector3(playerPosition.x, thisTransform.position.y, playerPosition.z);
		thisTransform.LookAt(lookPosition);
		
		// Mientras ataca, lanza o recibe un golpe no se mueve, para no cortar la animación
		if (busy()) {
			AIAgent.Stop();
			return;
		}
		
		// Distancia horizontal al cuadrado
		float distance = (lookPosition - thisTransform.position).sqrMagnitude;
		
		if (distance > attackDistance * attackDistance) {
			if (spellPrefab != null && distance <= spellDistance * spellDistance && Time.time >= nextAttackTime) {
				AIAgent.Stop();
				castSpell();
			} else {
				playAnimation(runAnimation);
				AIAgent.SetDestination(playerPosition);
			}
		} else {
			AIAgent.Stop();
			
			if (Time.time >= nextAttackTime) {
				attack();
			} else {
				playAnimation(idleAnimation);
			}
		}
	}
	
	private bool busy () {
		return imAttacking() || animation.IsPlaying(hitAnimation) || 
				(spellPrefab != null && animation.IsPlaying(spellAnimation));
	}
	
	private void attack () {
		if (totalAttacks == 0)
			return;
		
		hitThisAttack = false;
		nextAttackTime = Time.time + attackRate;
		
		animation.CrossFade(attackAnimations[Random.Range(0, totalAttacks)]);
		enableWeapons(true);
		
		if (SFXAttack != null)
			AudioSource.PlayClipAtPoint(SFXAttack, thisTransform.position, 0.4f);
	}
	
	//==================================================================
	// Hechizo a distancia: sale del pool "Spells" hacia el player y le
	// puede hacer daño (MagicCollisions lo limpia al volver al pool)
	//==================================================================
	private void castSpell () {
		nextAttackTime = Time.time + attackRate;
		playAnimation(spellAnimation);
		StartCoroutine("throwSpell");
	}
	
	protected IEnumerator throwSpell () {
		yield return new WaitForSeconds(spellDelay);
		
		if (!dead && !playerScript.imDead) {
			Vector3 spellPosition = thisTransform.position + thisTransform.forward * 1.5f;
			spellPosition.y += 1.25f;
			
			Vector3 target = GameManager.playerTransform.position;
			target.y += 1.25f;
			Vector3 direction = (target - spellPosition).normalized;
			
			Transform newSpell = PoolManager.Pools["Spells"].Spawn(spellPrefab, spellPosition, Quaternion.LookRotation(direction));
			
			MagicCollisions spellScript = newSpell.GetComponent<MagicCollisions>();
			if (spellScript != null)
				spellScript.canDamagePlayer = true;
			
			Rigidbody spellRB = newSpell.GetComponent<Rigidbody>();
			if (spellRB != null)
				spellRB.velocity = direction * spellSpeed;
		}
	}
	
	//==================================================================
	// Recibe daño como FieldForce: bastón mientras el player ataca de
	// verdad, hechizos por su tag
	//==================================================================
	protected virtual void OnTriggerEnter (Collider coli) {
		if (dead)
			return;
		
		findPlayer();
		
		int layer = coli.gameObject.layer;
		float dmg = 0;
		
		if ((layer == 21 && playerScript.imAttacking(21) == 21) || (layer == 24 && playerScript.imAttacking(24) == 24)) {
			// One staff swing counts once: further contacts within 0.25 s are the same swing.
			if (Time.time < lastMeleeHit)
				return;
			lastMeleeHit = Time.time + 0.25f;
			
			dmg = playerScript.getWeaponDamage();
		} else if (layer == 13 && coli.gameObject.tag != "Tornado") {
			// Our own spells (the ones that can hurt the player) don't hurt us
			MagicCollisions spellScript = coli.GetComponent<MagicCollisions>();
			if (spellScript != null && spellScript.canDamagePlayer)
				return;
			
			dmg = spellManager.getSpellDamage(coli.gameObject.tag);
			if (playerScript.iveAncientPower())
				dmg = dmg * playerScript.getAncientPowerMultiplier();
		}
		
		if (dmg > 0)
			reduceLife(dmg);
	}
	
	private void reduceLife (float howMuch) {
		life -= howMuch;
		bool killed = (life <= 0);
		
		// Contador de golpes del player
		playerScript.showHitPoints(killed);
		
		if (killed) {
			die();
		} else {
			if (SFXHit != null)
				AudioSource.PlayClipAtPoint(SFXHit, thisTransform.position, 0.4f);
			
			if (!imAttacking())
				playAnimation(hitAnimation);
			
			// Un golpe despierta al enemigo dormido
			if (!battleStarted)
				startBattle();
		}
	}
	
	//==================================================================
	// Muerte: experiencia, texto con la experiencia, maná y vuelta al pool
	//==================================================================
	private void die () {
		dead = true;
		battleStarted = false;
		StopCoroutine("throwSpell");
		
		if (AIAgent.enabled) {
			AIAgent.Stop();
			AIAgent.enabled = false;
		}
		
		enableWeapons(false);
		
		// Capa 22: ya no bloquea al player ni es objetivo de los hechizos
		gameObject.layer = 22;
		
		animation.Stop();
		playAnimation(dieAnimation);
		
		if (SFXDie != null)
			AudioSource.PlayClipAtPoint(SFXDie, thisTransform.position, 0.4f);
		
		playerScript.addExperience(experience);
		showExperience();
		dropMana();
		
		if (isBoss) {
			findMusic();
			if (musicScript != null)
				musicScript.playBackgroundMusic();
		}
		
		// Update ya no hace nada; la corrutina sigue aunque esté desactivado
		StartCoroutine("despawnCorpse");
		enabled = false;
	}
	
	private void showExperience () {
		Vector3 scorePosition = thisTransform.position;
		scorePosition.y += 2.5f;
		
		Transform newScore = PoolManager.Pools["Text"].Spawn(gameManagerScript.prefabScore, scorePosition, GameManager.playerTransform.rotation);
		newScore.GetComponent<Score>().showScore(experience);
	}
	
	private void dropMana () {
		Vector3 manaPosition = thisTransform.position;
		manaPosition.y += 1.5f;
		
		Transform newMana = PoolManager.Pools["Effects"].Spawn(gameManagerScript.prefabMana, manaPosition, thisTransform.rotation);
		newMana.GetComponent<ManaFollowPlayer>().setHowManyMana(manaDrop);
	}
	
	protected IEnumerator despawnCorpse () {
		yield return new WaitForSeconds(despawnDelay);
		
		// Los del pool vuelven a él; los de la escena se quedan como cadáver
		if (spawnedFromPool && PoolManager.Pools["Enemies"].IsSpawned(thisTransform))
			PoolManager.Pools["Enemies"].Despawn(thisTransform);
	}
	
	private void enableWeapons (bool activate) {
		if (weaponsOn == activate)
			return;
		
		weaponsOn = activate;
		for (int i = 0; i < totalWeapons; i++) {
			if (weaponColliders[i] != null)
				weaponColliders[i].enabled = activate;
		}
	}
	
	private void findMusic () {
		if (musicScript == null) {
			GameObject musicObj = GameObject.Find("Music Manager");
			if (musicObj != null)
				musicScript = musicObj.GetComponent<MusicController>();
		}
	}
	
	// CrossFade only to clips this enemy has
	private void playAnimation (string animString) {
		if (animString != null && animation[animString] != null)
			animation.CrossFade(animString);
	}
}
