// Stand-in for the SA iOS share SDK: the share sheet is printed.
using UnityEngine;

public class IOSSocialManager : SA.Common.Pattern.Singleton<IOSSocialManager>
{
	public void ShareMedia(string text, Texture2D texture)
	{
		Debug.Log("Share: " + text);
	}
}
