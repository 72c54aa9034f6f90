// Stand-in for the SA iOS native UI SDK: a dialog answer (named by an iOS handler that is never subscribed).
public enum IOSDialogResult
{
	YES
}
