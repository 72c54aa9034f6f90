// Stand-in for the Unity engine: Collision (argument of OnCollisionEnter, describes the other collider).
namespace UnityEngine
{
	public class Collision
	{
		internal Collision(Collider other, ContactPoint contact)
		{
			collider = other;
			contacts = new ContactPoint[] { contact };
		}

		public Collider collider { get; private set; }
		public ContactPoint[] contacts { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public Vector3 relativeVelocity { get { return Vector3.zero; } }
	}
}
