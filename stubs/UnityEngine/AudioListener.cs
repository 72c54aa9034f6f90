// Stand-in for the Unity engine: AudioListener (nothing audible).
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
	}
}
