// Stand-in for the Unity engine: Renderer (holds materials; bounds = world box of the MeshFilter's mesh).
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[NonSerialized] Material _instance;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial { get; set; }

		public Material material
		{
			get
			{
				if (sharedMaterial != null && sharedMaterial != _instance)
				{
					_instance = new Material(sharedMaterial);
					_instance.name = sharedMaterial.name + " (Instance)";
					sharedMaterial = _instance;
				}
				return sharedMaterial;
			}
			set { _instance = value; sharedMaterial = value; }
		}

		/// <summary>
		/// This is true whenever the renderer is enabled and its object is active, whereas Unity
		/// reports whether any camera sees it.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				MeshFilter mf = GetComponent<MeshFilter>();
				if (mf == null || mf.sharedMesh == null) return new Bounds(t.position, Vector3.zero);
				Bounds local = mf.sharedMesh.bounds;
				Vector3 c = local.center, e = local.extents, pos = t.position, scale = t.lossyScale;
				Quaternion rot = t.rotation;
				Bounds result = new Bounds(pos + rot * Vector3.Scale(scale, c), Vector3.zero);
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
					result.Encapsulate(pos + rot * Vector3.Scale(scale, corner));
				}
				return result;
			}
		}
	}
}
