// Stand-in for the Unity engine: SphereCollider.
using System;

namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override Physics.Shape shape()
		{
			Quaternion q;
			Vector3 s;
			Physics.Shape sh = placed(center, out q, out s);
			sh.sphere = true;
			sh.r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return sh;
		}
	}
}
