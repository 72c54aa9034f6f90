// Stand-in for the SA iOS ReplayKit SDK: names only; no screen recording exists here (IsAvailable is false).
using System;
using SA.Common.Models;

public class ISN_ReplayKit : SA.Common.Pattern.Singleton<ISN_ReplayKit>
{
	public static event Action<Result> ActionRecordStarted = delegate { };
	public static event Action<Result> ActionRecordStoped = delegate { };
	public static event Action ActionRecordDiscard = delegate { };
	public static event Action<ReplayKitVideoShareResult> ActionShareDialogFinished = delegate { };

	public bool IsAvailable
	{
		get { return false; }
	}

	public bool IsRecording
	{
		get { return false; }
	}

	public void StartRecording(bool microphoneEnabled)
	{
		// Answers inside the call with a failed result; the plugin answers later, from the native
		// recorder's callback.
		ActionRecordStarted(new Result(new Error(0, "Screen recording is not available here")));
	}

	public void StopRecording()
	{
		ActionRecordStoped(new Result(new Error(0, "Screen recording is not available here")));
	}

	public void DiscardRecording()
	{
		ActionRecordDiscard();
	}

	public void ShowVideoShareDialog()
	{
		ActionShareDialogFinished(new ReplayKitVideoShareResult());
	}
}

public class ReplayKitVideoShareResult
{
	public readonly string[] Sources = new string[0];
}
