using UnityEngine;

// Marks a coin prefab; the level spawns it from its "Coins" pool and GE_PlayerCar finds it with
// GetComponentInParent when the car's trigger touches a collider on the "collectables" layer.
public class GE_Coin : MonoBehaviour
{
}
