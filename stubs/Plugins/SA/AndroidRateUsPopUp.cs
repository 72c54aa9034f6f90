// Stand-in for the SA Android native UI SDK: the rate-us popup (the game never opens one).
using System;

public class AndroidRateUsPopUp
{
	public event Action<AndroidDialogResult> ActionComplete = delegate { };
}
