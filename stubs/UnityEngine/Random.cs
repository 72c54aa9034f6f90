// Stand-in for the Unity engine: Random (seedable through the legacy Random.seed setter).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int _seed = Environment.TickCount;
		static System.Random rng = new System.Random(_seed);

		public static int seed
		{
			get { return _seed; }
			// A given seed gives a different sequence here than in Unity, whose generator is not
			// System.Random.
			set { _seed = value; rng = new System.Random(value); }
		}

		public static float value { get { return rng.Next(0, 16777217) / 16777216f; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static int Range(int min, int max)
		{
			if (min == max) return min;
			return min < max ? rng.Next(min, max) : min - rng.Next(0, min - max);
		}
	}
}
