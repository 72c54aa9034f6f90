// Stand-in for the Unity engine: Collider (base of the box and sphere colliders).
namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		/// <summary>
		/// Computed even when disabled or inactive; Unity then gives an empty box.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Physics.Shape s = shape();
				return new Bounds(s.c, s.half * 2f);
			}
		}

		internal abstract Physics.Shape shape();

		internal Physics.Shape placed(Vector3 center, out Quaternion q, out Vector3 s)
		{
			Transform t = transform;
			q = t.rotation;
			s = t.lossyScale;
			return new Physics.Shape { c = t.position + q * new Vector3(center.x * s.x, center.y * s.y, center.z * s.z), ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward };
		}
	}
}
