// Stand-in for the Unity engine: Screen (size set by EngineHost.SetScreen).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; internal set; } = 1080;
		public static int height { get; internal set; } = 1920;
	}
}
