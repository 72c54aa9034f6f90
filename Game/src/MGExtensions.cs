/*
 * Starts at the parent, so it skips the object's own components; returns null when no ancestor has
 * T.
 */
using UnityEngine;

public static class MGExtensions
{
	public static T findComponentInParentHeirarchy<T>(this GameObject go) where T : Component
	{
		Transform t = go.transform.parent;
		while (t != null)
		{
			T c = t.GetComponent<T>();
			if (c != null)
			{
				return c;
			}
			t = t.parent;
		}
		return null;
	}
}
