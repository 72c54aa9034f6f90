// Stand-in for the Unity engine: Joint (holds its settings; nothing is simulated).
namespace UnityEngine
{
	public class Joint : Component
	{
		public float breakForce = float.PositiveInfinity;
	}
}
