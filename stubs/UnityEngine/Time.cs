// Stand-in for the Unity engine: Time (advanced by EngineHost.Step).
namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD, unscaledD;
		static float scale = 1f;

		public static float time { get { return (float)timeD; } }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get { return (float)unscaledD; } }
		public static float unscaledDeltaTime { get; internal set; }
		/// <summary>
		/// Counts the time the host has stepped, not wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)unscaledD; } }
		public static int frameCount { get; internal set; }
		public static float timeScale { get { return scale; } set { scale = value < 0 ? 0 : value; } }

		internal static void advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = dt * scale;
			timeD += deltaTime;
			unscaledD += dt;
			frameCount++;
		}

		internal static void reset()
		{
			timeD = unscaledD = 0;
			deltaTime = unscaledDeltaTime = 0;
			frameCount = 0;
			scale = 1f;
		}
	}
}
