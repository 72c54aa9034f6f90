// Stand-in for the Unity engine: Mesh (holds its vertex data; bounds and normals are computed).
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		Vector3[] _normals = new Vector3[0];
		Vector2[] _uv = new Vector2[0];
		Color[] _colors = new Color[0];
		int[] _triangles = new int[0];

		public Bounds bounds { get; set; }

		public int vertexCount { get { return _vertices.Length; } }

		public Vector3[] vertices
		{
			get { return (Vector3[])_vertices.Clone(); }
			set { _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])_uv.Clone(); }
			set { _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public Color[] colors
		{
			get { return (Color[])_colors.Clone(); }
			set { _colors = value == null ? new Color[0] : (Color[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])_triangles.Clone(); }
			set
			{
				int[] t = value ?? new int[0];
				if (t.Length % 3 != 0)
				{
					Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
					return;
				}
				foreach (int i in t)
				{
					if (i < 0 || i >= _vertices.Length)
					{
						Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + t.Length + ", VertexCount: " + _vertices.Length);
						return;
					}
				}
				_triangles = (int[])t.Clone();
			}
		}

		internal Mesh Copy()
		{
			Mesh m = new Mesh();
			m._vertices = _vertices; m._normals = _normals; m._uv = _uv; m._colors = _colors; m._triangles = _triangles;
			m.bounds = bounds;
			return m;
		}

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Vector3 lo = _vertices[0], hi = _vertices[0];
			foreach (Vector3 v in _vertices)
			{
				lo = Vector3.Min(lo, v);
				hi = Vector3.Max(hi, v);
			}
			Bounds b = new Bounds();
			b.SetMinMax(lo, hi);
			bounds = b;
		}

		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[_vertices.Length];
			for (int i = 0; i + 2 < _triangles.Length; i += 3)
			{
				int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
				Vector3 f = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
				n[a] += f; n[b] += f; n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			_normals = n;
		}

		/// <summary>
		/// Optimize does nothing here, while Unity reorders the mesh's vertices and indices for
		/// rendering.
		/// </summary>
		public void Optimize() { }
	}
}
