// Stand-in for PoolManager by Path-o-logical Games (PoolManager, SpawnPool: pools of reusable instances): only the members the game's scripts call.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using PathologicalGames;

// PoolManager and SpawnPool are in the global namespace, so the scripts that name PoolManager
// without a using compile; the dictionaries are in PathologicalGames, so `using
// PathologicalGames;` compiles too, and no name is declared twice.

/// <summary>All the SpawnPools of the scenes, by pool name.</summary>
public static class PoolManager
{
	public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
}

/// <summary>
/// A pool of instances. Scenes create it (a component with a poolName); it registers itself in
/// PoolManager.Pools on Awake and leaves on destroy.
/// Spawn reuses a despawned copy of the prefab or instantiates one (a child of the pool), places
/// it, activates it and sends OnSpawned; Despawn sends OnDespawned, moves it back under the pool
/// and deactivates it.
/// </summary>
public class SpawnPool : MonoBehaviour
{
	public string poolName = "";

	readonly List<Transform> spawned = new List<Transform>();
	readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>();
	readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
	int made;

	void Awake()
	{
		PoolManager.Pools.Add(this);
	}

	void OnDestroy()
	{
		PoolManager.Pools.Remove(this);
	}

	public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
	{
		List<Transform> free;
		if (!despawned.TryGetValue(prefab, out free))
		{
			free = new List<Transform>();
			despawned[prefab] = free;
		}
		Transform inst = null;
		while (inst == null && free.Count > 0)
		{
			inst = free[0];
			free.RemoveAt(0);
		}

		if (inst == null)
		{
			inst = (Transform)Instantiate(prefab, pos, rot);
			made++;
			inst.name = prefab.name + " " + made.ToString("000");
			inst.parent = transform;
			prefabOf[inst] = prefab;
		}
		else
		{
			inst.position = pos;
			inst.rotation = rot;
		}

		inst.gameObject.SetActive(true);
		spawned.Add(inst);
		SendToAll(inst.gameObject, "OnSpawned");
		return inst;
	}

	/// <summary>Spawns the emitter's object with emit on, and despawns it once its particles have had their time.</summary>
	public ParticleEmitter Spawn(ParticleEmitter prefab, Vector3 pos, Quaternion rot)
	{
		Transform inst = Spawn(prefab.transform, pos, rot);
		ParticleEmitter emitter = inst.GetComponent<ParticleEmitter>();
		emitter.emit = true;
		StartCoroutine(DespawnEmitterWhenDone(emitter));
		return emitter;
	}

	IEnumerator DespawnEmitterWhenDone(ParticleEmitter emitter)
	{
		Transform inst = emitter.transform;
		yield return new WaitForSeconds(emitter.maxEnergy);
		if (emitter != null && IsSpawned(inst))
		{
			emitter.emit = false;
			Despawn(inst);
		}
	}

	public void Despawn(Transform instance)
	{
		if (!spawned.Remove(instance))
		{
			Debug.LogWarning(poolName + " pool: " + (instance != null ? instance.name : "null") + " is not spawned here");
			return;
		}
		if (instance == null)
			return;
		SendToAll(instance.gameObject, "OnDespawned");
		instance.parent = transform;
		instance.gameObject.SetActive(false);
		despawned[prefabOf[instance]].Add(instance);
	}

	public bool IsSpawned(Transform instance)
	{
		return instance != null && spawned.Contains(instance);
	}

	/// <summary>Calls the parameterless method on every behaviour of the object and its active children.</summary>
	static void SendToAll(GameObject go, string message)
	{
		foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>())
		{
			MethodInfo m = EZReflection.Find(mb.GetType(), message);
			if (m == null)
				continue;
			try
			{
				m.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}
}

namespace PathologicalGames
{
	/// <summary>PoolManager.Pools: the registered SpawnPools by name.</summary>
	public class SpawnPoolsDict
	{
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		public SpawnPool this[string poolName]
		{
			get
			{
				SpawnPool pool;
				if (!pools.TryGetValue(poolName, out pool) || pool == null)
					throw new KeyNotFoundException("PoolManager has no pool named \"" + poolName + "\"");
				return pool;
			}
		}

		internal void Add(SpawnPool pool)
		{
			pools[pool.poolName] = pool;
		}

		internal void Remove(SpawnPool pool)
		{
			SpawnPool current;
			if (pools.TryGetValue(pool.poolName, out current) && (object)current == pool)
				pools.Remove(pool.poolName);
		}
	}
}
