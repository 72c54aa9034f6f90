// Stand-in for the SA Android share SDK: the share sheet is printed.
using UnityEngine;

public static class AndroidSocialGate
{
	public static void StartShareIntent(string caption, string message, Texture2D texture)
	{
		Debug.Log("Share: " + caption + " | " + message);
	}
}
