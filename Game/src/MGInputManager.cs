/*
 * Reads analogue stick input from Unity's input axes, naming each axis by joining a prefix to a
 * horizontal or vertical name, and keeps static claim flags for four controllers.
 */
using UnityEngine;

public class MGInputManager : MonoBehaviour {

	public static bool controller_1_claimed = false;
	public static bool controller_2_claimed = false;
	public static bool controller_3_claimed = false;
	public static bool controller_4_claimed = false;

	public static Vector3 getStickVector(string inputPrefix, string inputNameH, string inputNameV){
		return new Vector3(Input.GetAxis(inputPrefix + inputNameH), Input.GetAxis(inputPrefix + inputNameV), 0);
	}

	/// <summary>
	/// Gives the angle of the stick's x,y offset measured from the origin.
	/// </summary>
	public static float getStickRadians(string inputPrefix, string inputNameH, string inputNameV){
		return MathLib.getXYVec3DiffRadians(Vector3.zero, new Vector3(Input.GetAxis(inputPrefix + inputNameH), Input.GetAxis(inputPrefix + inputNameV)));
	}
}
