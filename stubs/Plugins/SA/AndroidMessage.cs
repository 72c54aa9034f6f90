// Stand-in for the SA Android native UI SDK: an OK message box, printed; AndroidDialog.answerOpen closes it.
using UnityEngine;

public class AndroidMessage
{
	public static AndroidMessage Create(string title, string message)
	{
		Debug.Log("Message: " + title + " | " + message + " | [OK] (answer yes)");
		AndroidMessage msg = new AndroidMessage();
		AndroidDialog.open.Add(msg);
		return msg;
	}
}
