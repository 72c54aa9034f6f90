/*
 * Declares a player car subclass that adds no members of its own.
 */
using UnityEngine;

public class GE_PlayerCar_ExtraParticles : GE_PlayerCar {
}
