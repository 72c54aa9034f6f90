// Stand-in for PathologicalGames PoolManager: the instances of one prefab inside a spawn pool.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public class PrefabPool
	{
		public readonly Transform prefab;
		public int preloadAmount = 1;
		internal readonly List<Transform> instances = new List<Transform>();

		public PrefabPool(Transform prefab)
		{
			this.prefab = prefab;
		}
	}
}
