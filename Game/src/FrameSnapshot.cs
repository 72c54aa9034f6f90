using UnityEngine;

// One recorded frame of a run; GE_GameEngine keeps the last 180 to replay the crash.
public class FrameSnapshot
{
	public Vector3 carPosition;
	public Quaternion carRotation;
	public float carLean;
	public Quaternion fWheelRotation;

	public Vector3 camPosition;
	public Vector3 camLookPoint;
}
