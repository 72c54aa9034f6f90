// Stand-in for the Unity engine: RigidbodyInterpolation.
namespace UnityEngine
{
	public enum RigidbodyInterpolation { Interpolate }
}
