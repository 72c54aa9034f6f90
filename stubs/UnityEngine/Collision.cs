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
	}
}
