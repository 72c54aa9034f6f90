using UnityEngine;

// Sits on the car's root (next to its Rigidbody) and hands the physics messages of the car's
// colliders to GE_PlayerCar; display copies of the car destroy it so they take part in no physics.
public class GE_InvisCollider : MonoBehaviour
{
	private GE_PlayerCar _car;

	GE_PlayerCar car
	{
		get
		{
			if (_car == null)
			{
				_car = GetComponentInParent<GE_PlayerCar>();
			}
			return _car;
		}
	}

	void OnCollisionEnter(Collision col)
	{
		if (car != null)
		{
			car.collide(col);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (car != null)
		{
			car.trigger(other);
		}
	}
}
