using UnityEngine;

/// <summary>
/// Bobs the object up and down around its starting local height.
/// </summary>
public class GE_UpDown : MonoBehaviour
{
	private float sineValue;
	private float startingY;
	public float spd = 5.2f;
	public float height = 22;

	void Start ()
	{
		// Stores the starting height here, so later moves stay centred on it.
		startingY = transform.localPosition.y;
	}
	
	// Update is called once per frame
	public void Update ()
	{
	// move it up and down 
	transform.localPosition = new Vector3(
		transform.localPosition.x,
		startingY + (height * sineValue),
		transform.localPosition.z);
	
	//... while always increasing the angle so the movement is constant
	sineValue = Mathf.Sin(Time.realtimeSinceStartup * spd);
	}
}
