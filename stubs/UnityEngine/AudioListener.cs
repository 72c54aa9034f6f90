// Stand-in for the Unity engine: AudioListener (master volume and pause held; nothing audible).
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
