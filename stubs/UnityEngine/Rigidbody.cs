// Stand-in for the Unity engine: Rigidbody (holds its settings; forces are ignored, nothing is simulated).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public bool detectCollisions = true;
		public RigidbodyInterpolation interpolation;

		public Vector3 position { get { return transform.position; } }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { }
	}
}
