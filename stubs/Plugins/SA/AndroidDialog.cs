// Stand-in for the SA Android native UI SDK: a yes/no dialog, printed; the host answers it with answerOpen.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidDialog
{
	internal static readonly List<object> open = new List<object>();

	public event Action<AndroidDialogResult> ActionComplete = delegate { };

	public static AndroidDialog Create(string title, string message, string yes, string no)
	{
		Debug.Log("Dialog: " + title + " | " + message + " | [" + yes + "] [" + no + "] (answer yes|no)");
		AndroidDialog dialog = new AndroidDialog();
		open.Add(dialog);
		return dialog;
	}

	public static bool answerOpen(bool yes)
	{
		if (open.Count == 0)
		{
			Debug.Log("Dialog: none is open");
			return false;
		}
		object top = open[open.Count - 1];
		open.RemoveAt(open.Count - 1);
		AndroidDialog dialog = top as AndroidDialog;
		if (dialog != null)
		{
			Debug.Log("Dialog: answered " + (yes ? "yes" : "no"));
			dialog.ActionComplete(yes ? AndroidDialogResult.YES : AndroidDialogResult.NO);
		}
		else
		{
			Debug.Log("Dialog: message closed");
		}
		return true;
	}
}

public enum AndroidDialogResult
{
	YES,
	NO,
	LATER,
	RATED,
	REMIND
}
