// Stand-in for PathologicalGames PoolManager: the registry of spawn pools by name.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		readonly Dictionary<string, SpawnPool> _pools = new Dictionary<string, SpawnPool>();

		public SpawnPool Create(string poolName, GameObject owner)
		{
			SpawnPool pool = owner.AddComponent<SpawnPool>();
			pool.poolName = poolName;
			_pools[poolName] = pool;
			return pool;
		}

		public bool ContainsKey(string poolName)
		{
			return _pools.ContainsKey(poolName);
		}

		public bool Destroy(string poolName)
		{
			SpawnPool pool;
			if (!_pools.TryGetValue(poolName, out pool))
			{
				return false;
			}
			_pools.Remove(poolName);
			if (pool != null)
			{
				Object.Destroy(pool.gameObject);
			}
			return true;
		}

		internal void remove(SpawnPool pool)
		{
			SpawnPool current;
			if (_pools.TryGetValue(pool.poolName, out current) && ReferenceEquals(current, pool))
			{
				_pools.Remove(pool.poolName);
			}
		}
	}
}
