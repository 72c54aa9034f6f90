using System.Collections.Generic;
using UnityEngine;

public static class MGTools
{
	// Uses UnityEngine.Random so a seeded Random gives a repeatable pick.
	public static T getRandomElementFromList<T>(List<T> list, bool removeElement = false)
	{
		if (list == null || list.Count < 1)
		{
			return default(T);
		}
		int i = Random.Range(0, list.Count);
		T element = list[i];
		if (removeElement)
		{
			list.RemoveAt(i);
		}
		return element;
	}

	public static void recursiveLayerChange(Transform root, string layerName)
	{
		root.gameObject.layer = LayerMask.NameToLayer(layerName);
		foreach (Transform child in root)
		{
			recursiveLayerChange(child, layerName);
		}
	}

	public static void rotateObjTowardsObj(GameObject obj, GameObject target, float lerp)
	{
		Vector3 dir = target.transform.position - obj.transform.position;
		if (dir.sqrMagnitude > 0f)
		{
			obj.transform.rotation = Quaternion.Slerp(obj.transform.rotation, Quaternion.LookRotation(dir), lerp);
		}
	}

	// Hit test in the plane of the object: the point is measured along the object's right and up axes
	// against the collider's box, so z rotation and scale are honoured; ignoreZ skips the depth test.
	public static bool IsPointWithinBoxCollider(Vector3 point, Vector3 objPos, BoxCollider col, bool ignoreZ)
	{
		if (col == null)
		{
			return false;
		}
		Transform t = col.transform;
		Vector3 scale = t.lossyScale;
		Vector3 d = point - objPos;
		float lx = Vector3.Dot(d, t.right) / (scale.x != 0f ? scale.x : 1f) - col.center.x;
		float ly = Vector3.Dot(d, t.up) / (scale.y != 0f ? scale.y : 1f) - col.center.y;
		if (Mathf.Abs(lx) > col.size.x * 0.5f || Mathf.Abs(ly) > col.size.y * 0.5f)
		{
			return false;
		}
		if (!ignoreZ)
		{
			float lz = Vector3.Dot(d, t.forward) / (scale.z != 0f ? scale.z : 1f) - col.center.z;
			return Mathf.Abs(lz) <= col.size.z * 0.5f;
		}
		return true;
	}
}
