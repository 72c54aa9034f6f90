/*
 * Gives each ragdoll a 50% chance at Awake of being allowed to come apart. Explode then zeroes
 * every child joint's break force so the joints tear loose, and sets hasExploded.
 */
using UnityEngine;

public class GE_Ragdoll : MGBaseObject {
    public static float crashForce_forward = 10000;
    public static float crashForce_up = 12000;
    public static float crashForce_torque = 13230;

    public Rigidbody chestRoot;
    public Rigidbody headRoot;

    [HideInInspector]
    public bool hasExploded;

    protected bool canExplode = true;

    void Awake(){
        foreach(Rigidbody childRigBod in GetComponentsInChildren<Rigidbody>()){
            childRigBod.interpolation = RigidbodyInterpolation.Interpolate;
        }

        // Decided once per instance; a ragdoll that draws false ignores every Explode call.
        canExplode = Random.value > 0.5f ? true : false;
    }

    public void Explode(){
        if(!canExplode) return;

        foreach(CharacterJoint joint in GetComponentsInChildren<CharacterJoint>()) {
            joint.breakForce = 0;
        }
        hasExploded = true;
    }
}
