// Stand-in for the Unity engine: MeshFilter (.mesh gives the filter its own copy of the shared mesh, as Unity does).
using System;

namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		[NonSerialized] Mesh _instance;

		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null || sharedMesh != _instance)
				{
					Mesh m = sharedMesh == null ? new Mesh() : sharedMesh.Copy();
					if (sharedMesh != null) m.name = sharedMesh.name + " Instance";
					_instance = m;
					sharedMesh = m;
				}
				return _instance;
			}
			set { _instance = value; sharedMesh = value; }
		}
	}
}
