// Stand-in for the Unity engine: Camera (holds its settings, draws nothing; projection between screen and world is real).
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5;
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;
		public float depth;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
		public int cullingMask = -1;

		/// <summary>
		/// Always the whole screen's ratio and read-only; in Unity it follows the camera's viewport
		/// rect and can be set.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		float halfHeight(float z) { return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Math.PI / 360); }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Transform t = transform;
			if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), t.forward);
			float h = halfHeight(1), nx = position.x / Screen.width * 2 - 1, ny = position.y / Screen.height * 2 - 1;
			Vector3 d = t.right * (nx * h * aspect) + t.up * (ny * h) + t.forward;
			return new Ray(t.position + d * nearClipPlane, d);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 d = position - t.position;
			float z = Vector3.Dot(d, t.forward), h = halfHeight(z);
			return new Vector3((Vector3.Dot(d, t.right) / (h * aspect) + 1) * 0.5f * Screen.width, (Vector3.Dot(d, t.up) / h + 1) * 0.5f * Screen.height, z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			float h = halfHeight(position.z), nx = position.x / Screen.width * 2 - 1, ny = position.y / Screen.height * 2 - 1;
			return t.position + t.right * (nx * h * aspect) + t.up * (ny * h) + t.forward * position.z;
		}
	}
}
