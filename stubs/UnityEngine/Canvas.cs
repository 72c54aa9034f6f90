// Stand-in for the Unity engine: Canvas (exists only as a field type).
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
	}
}
