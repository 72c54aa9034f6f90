// Stand-in for the Unity engine: the Header inspector attribute (no effect here).
namespace UnityEngine
{
	public class HeaderAttribute : PropertyAttribute
	{
		public HeaderAttribute(string header) { }
	}
}
