using UnityEngine;

public static class MGMeshUtil
{
	// Writes the vertex colours of the object's sprite mesh (and its children's when includeChildren);
	// alphaOnly keeps each vertex's colour and replaces only its alpha.
	public static void setMeshColor(MGBaseObject obj, Color c, bool includeChildren = true, bool alphaOnly = false)
	{
		if (obj == null)
		{
			return;
		}
		MeshFilter[] filters = includeChildren ? obj.GetComponentsInChildren<MeshFilter>() : new MeshFilter[] { obj.GetComponent<MeshFilter>() };
		foreach (MeshFilter mf in filters)
		{
			if (mf == null || mf.sharedMesh == null)
			{
				continue;
			}
			// .mesh gives this filter its own copy first, so objects instantiated from one prefab
			// do not tint each other.
			Mesh mesh = mf.mesh;
			int count = mesh.vertexCount;
			Color[] colors = mesh.colors;
			if (colors == null || colors.Length != count)
			{
				colors = new Color[count];
				for (int i = 0; i < count; i++)
				{
					colors[i] = Color.white;
				}
			}
			for (int i = 0; i < count; i++)
			{
				if (alphaOnly)
				{
					colors[i].a = c.a;
				}
				else
				{
					colors[i] = c;
				}
			}
			mesh.colors = colors;
		}
	}
}
