using UnityEngine;
//============================================================
// GAMEENGINE : GE_Billboard
//
// used everywhere! for sprites and objects...something that always faces you
//============================================================
public class GE_Billboard : MonoBehaviour
{
	//============================================================
	void LateUpdate()
	{
		// Does nothing until the engine and its camera exist.
		if(GE_GameEngine.instance != null && GE_GameEngine.instance.gameCamera != null)
		{
			// Copies only the camera yaw, so sprites turn to face the camera but stay upright.
			transform.localEulerAngles = new Vector3(0, GE_GameEngine.instance.gameCamera.transform.localEulerAngles.y, 0);
		}
	}
}
