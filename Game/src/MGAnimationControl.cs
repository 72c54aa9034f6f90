using UnityEngine;

public class MGAnimationControl : MonoBehaviour {

	/// <summary>
	/// Frames per second for playback, set in the inspector.
	/// </summary>
	public float framerate;
	public bool autoDestruct;

	

	void Start () 
	{
		
	}

	public void setControlledObject(MGBaseObject obj)
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{

	}
}
