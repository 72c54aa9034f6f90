// Stand-in for the Unity engine: BoxCollider (an oriented box: center and size in local space).
using System;

namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = new Vector3(1, 1, 1);
		[SerializeField] bool m_Fitted;

		public Vector3 center { get { fit(); return m_Center; } set { fit(); m_Center = value; } }
		public Vector3 size { get { fit(); return m_Size; } set { fit(); m_Size = value; } }

		/// <summary>
		/// Fitted on first access, not when added as in Unity.
		/// </summary>
		void fit()
		{
			if (m_Fitted) return;
			m_Fitted = true;
			MeshFilter mf = gameObject != null ? GetComponent<MeshFilter>() : null;
			if (mf != null && mf.sharedMesh != null)
			{
				Bounds b = mf.sharedMesh.bounds;
				m_Center = b.center;
				m_Size = b.size;
			}
		}

		internal override Physics.Shape shape()
		{
			Quaternion q;
			Vector3 s, z = size;
			Physics.Shape sh = placed(center, out q, out s);
			sh.e = new Vector3(Math.Abs(z.x * s.x) * 0.5f, Math.Abs(z.y * s.y) * 0.5f, Math.Abs(z.z * s.z) * 0.5f);
			return sh;
		}
	}
}
