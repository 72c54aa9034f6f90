/*
 * Reports grounded while gval is above zero; it starts at -1, not grounded.
 */
using UnityEngine;

public class GE_Wheel : MonoBehaviour {

    public float gval = -1;
	
    // Use this for initialization
	void Start () {
	}

    public bool grounded {
        get {
            return (gval > 0);
        }
    }
}
