// Stand-in for the Unity engine: RenderSettings.
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static bool fog { get; set; }
	}
}
