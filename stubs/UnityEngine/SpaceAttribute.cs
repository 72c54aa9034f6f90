// Stand-in for the Unity engine: the Space inspector attribute (no effect here).
namespace UnityEngine
{
	public class SpaceAttribute : PropertyAttribute
	{
		public SpaceAttribute() { }
		public SpaceAttribute(float height) { }
	}
}
