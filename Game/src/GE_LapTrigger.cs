using UnityEngine;

// Trigger volume on a fixed-track piece; the level clears crossedLap when it builds the piece and
// the player's car sets it when it drives through.
public class GE_LapTrigger : MonoBehaviour
{
	public bool crossedLap;

	void OnTriggerEnter(Collider other)
	{
		GE_PlayerCar car = other.GetComponentInParent<GE_PlayerCar>();

		if (car != null && !car.isInUI && !car.replayMode)
		{
			crossedLap = true;
		}
	}
}
