// Stand-in for the Unity engine: Space (local or world axes for Translate and Rotate).
namespace UnityEngine
{
	public enum Space
	{
		World,
		Self
	}
}
