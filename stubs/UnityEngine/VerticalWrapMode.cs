// Stand-in for the Unity engine: VerticalWrapMode.
namespace UnityEngine
{
	public enum VerticalWrapMode
	{
		Truncate = 0,
		Overflow = 1
	}
}
