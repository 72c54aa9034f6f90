using System;
using UnityEngine;
using Random = UnityEngine.Random;

public static class MathLib
{
	public const float R90 = (float)(Math.PI * 0.5);
	public const float R180 = (float)Math.PI;

	// A new random value in -1..1 on every read.
	public static float rsplit
	{
		get { return Random.value * 2f - 1f; }
	}

	public static float degreesToRadians(float deg)
	{
		return deg * (float)(Math.PI / 180.0);
	}

	public static float radiansToDegrees(float rad)
	{
		return rad * (float)(180.0 / Math.PI);
	}

	// Direction from a to b in the XZ plane; radiansToXZVector3 turns it back into a vector from a toward b.
	public static float getXZVec3DiffRadians(Vector3 a, Vector3 b)
	{
		return (float)Math.Atan2(b.z - a.z, b.x - a.x);
	}

	public static float getXYVec3DiffRadians(Vector3 a, Vector3 b)
	{
		return (float)Math.Atan2(b.y - a.y, b.x - a.x);
	}

	public static Vector3 radiansToXZVector3(float rad, float mag)
	{
		return new Vector3((float)Math.Cos(rad) * mag, 0f, (float)Math.Sin(rad) * mag);
	}

	public static Vector2 radiansToVector(float rad, float mag)
	{
		return new Vector2((float)Math.Cos(rad) * mag, (float)Math.Sin(rad) * mag);
	}

	// a - b wrapped to -PI..PI, so subtracting a share of it moves a toward b the short way round.
	public static float getShortestAngleDiff(float a, float b)
	{
		return modFloat(a - b + R180, R180 * 2f) - R180;
	}

	public static float modFloat(float v, float m)
	{
		return ((v % m) + m) % m;
	}

	public static float getDistance(float x1, float y1, float x2, float y2)
	{
		float dx = x2 - x1;
		float dy = y2 - y1;
		return (float)Math.Sqrt(dx * dx + dy * dy);
	}

	public static float getRadians(float x1, float y1, float x2, float y2)
	{
		return (float)Math.Atan2(y2 - y1, x2 - x1);
	}
}
