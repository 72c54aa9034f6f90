// Stand-in for the Unity engine: AudioClip (a silent clip known by its name; length 0).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal AudioClip(string name) { this.name = name; }

		public float length { get { return 0f; } }
	}
}
