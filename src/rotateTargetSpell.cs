using UnityEngine;

/// <summary>
/// Places the spell marker on the nearest enemy in front of the player, or ahead of the player
/// short of any wall.
/// </summary>
public class rotateTargetSpell : MonoBehaviour {

	//esta transform
	private Transform thisTransform;

	//player transform
	private Transform player;

	//target transform
	private Transform target;

	//cargar las masks
	public float radiusToCheck = 15f;
	/// <summary>
	/// Layer 14 holds enemy colliders and layer 8 walls.
	/// </summary>
	private LayerMask targetMask = 1<<14;
	//mask para colisiones
	private LayerMask wallMask = 1<<8;
	public float defaultDistance = 15f;

	//nueva posicion
	private Vector3 newPos;

	//hitcast
	private RaycastHit hit;

	//backoffset
	public float backOffset = 2f;

	// Use this for initialization
	void Awake () 
	{
		thisTransform = transform;
		// Must be a child of the player; the parent is taken as the player transform.
		player = thisTransform.parent;
	}

	//si no hay enemigos cerca revisar si hay alguna pared enfrente
	void MoveAndCheckCollisions()
	{
		//donde camina
		Vector3 fwd = player.TransformDirection(Vector3.forward);

		//chequear si hay alguna pared enfrente
		if (Physics.Raycast(player.position, fwd, out hit, defaultDistance, wallMask))
		{
			//colocarlo con un back offset
			thisTransform.position = player.TransformPoint(Vector3.forward * Mathf.Max(0f, hit.distance - backOffset));
		}
		else
		{
			//colocar un distancia de default
			thisTransform.position = player.TransformPoint(Vector3.forward * defaultDistance);
		}
	}

	//obtener el enemigo mas cercano
	void FindClosestEnemy()
	{
		//obtener todos los enemigos en el rango
		Collider[] EnemiesCollider = Physics.OverlapSphere(player.position, radiusToCheck, targetMask);
		int enemiesNearby = EnemiesCollider.Length;

		//vereificar si hay algun enemigo cerca
		if (enemiesNearby < 1)
		{
			MoveAndCheckCollisions();
		}

		//como solo hay un enemigo chequear su direccion
		else if(enemiesNearby == 1)
		{
			Transform enemyTransform = EnemiesCollider[0].transform;
			Vector3 directionToTarget = enemyTransform.position - player.position;

			Vector3 playerFrontDirection = player.TransformDirection(Vector3.forward);

			// A positive dot product means the enemy is in the forward half-plane; enemies behind
			// are ignored.
			if (Vector3.Dot(playerFrontDirection, directionToTarget) > 0)
			{
				target = EnemiesCollider[0].transform;
				// The player's height is kept so the marker stays at ground level instead of the
				// enemy's pivot height.
				newPos = new Vector3(target.position.x, player.position.y, target.position.z);
				thisTransform.position = newPos;
			}
			else
			{
				//si el player esta de espaldas contra el enemigo brincarlo
				MoveAndCheckCollisions();
			}
		}

		//hay mas de un enemigo encontrado
		else
		{
			target = null;
			float closestDistance = Mathf.Infinity;

			//buscar el enemigo mas cercano
			foreach (Collider currentTarget in EnemiesCollider)
			{
				//obtener la transform del enemigo actual
				Transform enemyTransform = currentTarget.transform;

				//obtener la direccion del enemigo en relacion al player
				Vector3 directionToTarget = enemyTransform.position - player.position;

				//para obtener la direccion al del enemigo frente al player usar el producto punto
				Vector3 playerFrontDirection = player.TransformDirection(Vector3.forward);

				//se usa el dot para eliminar todos los enemigos que estan detras
				if (Vector3.Dot(playerFrontDirection, directionToTarget) > 0)
				{
					// Squared distance is enough to compare and avoids a square root per enemy.
					float sqrDistance = directionToTarget.sqrMagnitude;

					if (closestDistance > sqrDistance)
					{
						closestDistance = sqrDistance;
						target = enemyTransform;
					}
				}
			}

			//checar si no se encontro enemigo
			if (target == null)
			{
				// All nearby enemies were behind the player, so fall back to the wall check.
				MoveAndCheckCollisions();
			}
			else
			{
				//convertir al escala de z a la del player
				newPos = new Vector3(target.position.x, player.position.y, target.position.z);
				thisTransform.position = newPos;
			}
		}
	}

	void Update () 
	{
		//animacion de rotacion
		thisTransform.Rotate(0f, 50f * Time.deltaTime, 0f);

		//findTarget
		FindClosestEnemy();
	}
}
