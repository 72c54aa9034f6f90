// Stand-in for the Unity engine: TrailRenderer (draws nothing).
namespace UnityEngine
{
	public class TrailRenderer : Renderer
	{
	}
}
