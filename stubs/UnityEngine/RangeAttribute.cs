// Stand-in for the Unity engine: the Range inspector attribute (no effect here).
namespace UnityEngine
{
	public class RangeAttribute : PropertyAttribute
	{
		public RangeAttribute(float min, float max) { }
	}
}
