/*
 * Component holding a touch position and a flag for input-control engagement.
 */
using UnityEngine;

public class MGActiveTouch : MonoBehaviour {

	public float x, y;

	public bool engagedWithInputControl;
}
