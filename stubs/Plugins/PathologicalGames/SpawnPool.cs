// Stand-in for PathologicalGames PoolManager: a pool that reuses inactive instances of its prefabs, kept under its own transform.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public class SpawnPool : MonoBehaviour
	{
		public string poolName;
		readonly Dictionary<string, PrefabPool> _prefabPools = new Dictionary<string, PrefabPool>();

		public void CreatePrefabPool(PrefabPool prefabPool)
		{
			_prefabPools[prefabPool.prefab.name] = prefabPool;
			for (int i = prefabPool.instances.Count; i < prefabPool.preloadAmount; i++)
			{
				newInstance(prefabPool).gameObject.SetActive(false);
			}
		}

		public Transform Spawn(string prefabName)
		{
			PrefabPool prefabPool;
			if (!_prefabPools.TryGetValue(prefabName, out prefabPool))
			{
				Debug.LogError("SpawnPool " + poolName + ": no prefab named '" + prefabName + "'");
				return null;
			}
			prefabPool.instances.RemoveAll(t => t == null);
			Transform inst = prefabPool.instances.Find(t => !t.gameObject.activeSelf);
			if (inst == null)
			{
				inst = newInstance(prefabPool);
			}
			inst.SetParent(transform);
			inst.position = Vector3.zero;
			inst.rotation = Quaternion.identity;
			inst.gameObject.SetActive(true);
			return inst;
		}

		public void Despawn(Transform instance)
		{
			foreach (PrefabPool prefabPool in _prefabPools.Values)
			{
				if (prefabPool.instances.Contains(instance))
				{
					instance.gameObject.SetActive(false);
					return;
				}
			}
			Debug.LogWarning("SpawnPool " + poolName + ": " + instance.name + " was not spawned by this pool");
		}

		public void DespawnAll()
		{
			foreach (PrefabPool prefabPool in _prefabPools.Values)
			{
				foreach (Transform inst in prefabPool.instances)
				{
					if (inst != null)
					{
						inst.gameObject.SetActive(false);
					}
				}
			}
		}

		public void RemoveFromPoolList()
		{
			PoolManager.Pools.remove(this);
		}

		void OnDestroy()
		{
			PoolManager.Pools.remove(this);
		}

		Transform newInstance(PrefabPool prefabPool)
		{
			Transform inst = Object.Instantiate(prefabPool.prefab);
			inst.SetParent(transform);
			prefabPool.instances.Add(inst);
			return inst;
		}
	}
}
