/*
 * After a one-second grace period from Awake, any collision calls Explode on the ragdoll found on
 * the root object.
 */
using UnityEngine;

public class GE_RagdollCollisionListener : MonoBehaviour {
    GE_Ragdoll ragdoll;
    float startTime = -1;

    void Awake(){
        startTime = Time.time;
        ragdoll = transform.root.GetComponentInParent<GE_Ragdoll>();
    }

    void OnCollisionEnter(Collision other){
        if(Time.time - startTime > 1){
            ragdoll.Explode();
        }
    }
}
