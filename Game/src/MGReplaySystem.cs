/*
 * Wraps screen-recording replay capture: the public calls and isAvailable form the interface the
 * game uses, while the iOS helpers drive the ReplayKit plugin. Starting, stopping and discarding
 * each subscribe a handler that unsubscribes itself and updates _isSetRecording. A successful stop
 * opens the share dialog. When that dialog closes, recording restarts if nothing is flagged as
 * recording and restartRecordingAutomaticallyAfterShare is true.
 */
using UnityEngine;
using SA.Common.Models;
using SA.Common.Pattern;

public class MGReplaySystem
{
    public static bool restartRecordingAutomaticallyAfterShare = true; // <-- when recording stops and the share dialogue opens, set and to flase to prevent replay recording starting again after the share dialogue completes

    /// <summary>
    /// Returns false in every case, so callers checking it treat replay as unsupported.
    /// </summary>
    public static bool isAvailable
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Local record of whether a recording has started: set by a successful start callback and
    /// cleared by a successful stop or by a discard.
    /// </summary>
    private static bool _isSetRecording = false;

    public static void Initialize()
    {


    }

    public static void StartRecording()
    {

    }

    public static void StopRecording()
    {

    }

    public static void DiscardRecording()
    {

    }

    public static void ShareRecording()
    {

    }

    public static bool IsRecording()
    {
        return false;
    }

    //--------------------------------------
    // IOS
    //--------------------------------------

    static void InitializeIOS()
    {
        if (ISN_ReplayKit.Instance.IsAvailable)
        {



        }
    }

    private static void StartRecordingIOS()
    {
        // Each ReplayKit action requires both that ReplayKit is available and that the plugin
        // component is active; otherwise it does nothing.
        if (ISN_ReplayKit.Instance.IsAvailable && ISN_ReplayKit.Instance.isActiveAndEnabled)
        {
            ISN_ReplayKit.ActionRecordStarted += RKHandleActionRecordStartedIOS;

            // Recording is requested with microphone capture on.
            bool microphoneEnabled = true;
            ISN_ReplayKit.Instance.StartRecording(microphoneEnabled);
        }
    }

    static void RKHandleActionRecordStartedIOS(Result res)
    {
        ISN_ReplayKit.ActionRecordStarted -= RKHandleActionRecordStartedIOS;
        if (res.IsSucceeded)
        {
            Debug.Log("Record was sucssesfully started");
            _isSetRecording = true;
        }
        else
        {
            Debug.Log("Record start failed: " + res.Error.Message);
            // A failed start clears the flag, so IsRecordingIOS then depends only on the plugin's
            // own state.
            _isSetRecording = false;
        }
    }


    private static void StopRecordingIOS()
    {
        if (ISN_ReplayKit.Instance.IsAvailable && ISN_ReplayKit.Instance.isActiveAndEnabled)
        {
            ISN_ReplayKit.Instance.StopRecording();
            ISN_ReplayKit.ActionRecordStoped += HandleActionRecordStopedIOS;
        }
    }

    private static void DiscardRecordingIOS()
    {
        if (ISN_ReplayKit.Instance.IsAvailable && ISN_ReplayKit.Instance.isActiveAndEnabled)
        {
            ISN_ReplayKit.Instance.DiscardRecording();
            ISN_ReplayKit.ActionRecordDiscard += HandleActionRecordDiscardIOS;
        }
    }

    static void HandleActionRecordStopedIOS(Result res)
    {
        ISN_ReplayKit.ActionRecordStoped -= HandleActionRecordStopedIOS;
        if (res.IsSucceeded)
        {
            Debug.Log("Record was sucssesfully stopped");
            _isSetRecording = false;
            // A successful stop leads straight to the share dialog; a failed stop leaves
            // _isSetRecording as it was.
            ShareRecordingIOS();
        }
        else
        {
            Debug.Log("Record stop failed: " + res.Error.Message);
        }
    }

    static void HandleActionRecordDiscardIOS()
    {
        ISN_ReplayKit.ActionRecordDiscard -= HandleActionRecordDiscardIOS;
        Debug.Log("Record was discarded");
        _isSetRecording = false;
    }

    private static void ShareRecordingIOS()
    {
        if (ISN_ReplayKit.Instance.IsAvailable && ISN_ReplayKit.Instance.isActiveAndEnabled)
        {
            ISN_ReplayKit.ActionShareDialogFinished += HandleActionShareDialogFinishedIOS;
            ISN_ReplayKit.Instance.ShowVideoShareDialog();
        }
    }

    private static bool IsRecordingIOS()
    {
        // True when either the local flag or the plugin reports an active recording.
        return (_isSetRecording || ISN_ReplayKit.Instance.IsRecording);
    }

    static void HandleActionShareDialogFinishedIOS(ReplayKitVideoShareResult res)
    {
        ISN_ReplayKit.ActionShareDialogFinished -= HandleActionShareDialogFinishedIOS;
        // An empty Sources list is treated as the user declining to share.
        if (res.Sources.Length > 0)
        {
            foreach (string src in res.Sources)
            {
                Debug.Log("Success: User has shared the video to:" + src);
            }
        }
        else
        {
            Debug.Log("Fail: User declined video sharing!");
        }

        // The restart goes through the public StartRecording and happens only when no recording is
        // flagged, so capture resumes after sharing unless the option is turned off.
        if (_isSetRecording == false && restartRecordingAutomaticallyAfterShare)
        {
            MGReplaySystem.StartRecording();
        }
    }


}
