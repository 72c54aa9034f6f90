/*
 * Static helpers for Android local notifications, native dialogs, toasts and rating-prompt
 * bookkeeping, with flags and counters kept through MGLocalStorage. TryInitialize shows a custom
 * permission dialog at most twice. The answer goes through OnFakeInitializeDialogCloseAndroid into
 * AllowNotifications, which saves the choice, subscribes to the launch notification id and runs
 * the stored action. ShowOSNativeDialog keeps one pending pair of callbacks in static fields,
 * which the close handler runs and clears. The copy helpers pick a random text whose id contains a
 * tag, with a fixed fallback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SA.Common.Models;
using SA.Common.Pattern;

public class MGNotifications
{
	public static bool didOpenFromNotification = false;
	/// <summary>
	/// Starts as an empty lambda so CheckAppOpenedWithNotificationAndroid has something to call
	/// before a listener is set; it is a plain field, so assigning to it replaces the listener
	/// rather than adding one.
	/// </summary>
	public static Action<bool> OnAppLoaded = (a)=>{};
	
	static AndroidDialog _fakeInitializeDialogAndroid;
	static AndroidRateUsPopUp _fakeRateDialogAndroid;
	static Action _actionAfterAskPermission;
	static Action _actionAfterAppOpenedWithNotification;
	static Action _actionDialogAffirmative;
	static Action _actionDialogNegative;
	
#region public methods

	static DateTime lastTimeAskedRating//! unity bug prevents DateTime saving
	{
		get
		{
			// Stored as text through ToString and read back with DateTime.Parse, both using the
			// current culture. With no saved value the default is the current time, so
			// timeSinceLastAsked reads about zero.
			return(System.DateTime.Parse(MGLocalStorage.getString("lastTimeAskedRating", System.DateTime.Now.ToString())));
		}
		set
		{
			MGLocalStorage.setString("lastTimeAskedRating", value.ToString());
			Debug.LogWarning("lastTimeAskedRating set " + value);
		}
	}
	
	public static TimeSpan timeSinceLastAsked
	{
		get
		{
			return(System.DateTime.Now - lastTimeAskedRating);
		}
	}
	
	public static bool isNotificationsAllowed
	{
		get
		{
			return(MGLocalStorage.getInt("notificationsOn") > 0);
		}
		set
		{
			MGLocalStorage.setInt("notificationsOn", value ? 1 : 0);
			Debug.LogWarning("isNotificationsAllowed set " + value);
		}
	}
	
	public static int timesAskedForNotifications
	{
		get
		{
			return(MGLocalStorage.getInt("timesAskedForNotifications", 0));
		}
		set
		{
			MGLocalStorage.setInt("timesAskedForNotifications", value);
		}
	}
	
	public static bool deniedNotifications
	{
		get
		{
			return(MGLocalStorage.getInt("deniedNotifications", 0) > 0);
		}
		set
		{
			MGLocalStorage.setInt("deniedNotifications", value ? 1 : 0);
		}
	}


	public static void TryInitialize(Action action)
	{
		Debug.Log("TryInitialize");
		// Asks only while fewer than two prompts have been shown and the player has neither
		// allowed nor denied. The count rises when the dialog opens, not when it is answered.
		if(timesAskedForNotifications < 2 && !isNotificationsAllowed && !deniedNotifications)
		{
			_fakeInitializeDialogAndroid = AndroidDialog.Create(GE_CopyDeck.NotificationTitle,  GE_CopyDeck.NotificationMessage,  GE_CopyDeck.NotificationYes,  GE_CopyDeck.NotificationNo);
			_fakeInitializeDialogAndroid.ActionComplete += OnFakeInitializeDialogCloseAndroid;
		
			// Kept for AllowNotifications, which runs it only on YES; a NO never runs it.
			_actionAfterAskPermission = action;
			timesAskedForNotifications ++;
		}
		else
		{
			Debug.Log("Set notification because we've asked before");
			_actionAfterAskPermission = action;
			// This path calls the action with no null check, so callers must pass one.
			_actionAfterAskPermission();
		}


	}

	public static void TryRateMe()
	{
	}

	public static void Initialize()
	{
		InitializeAndroid();//IOS fires before launch caused by notification
	}
	
	#region Notifications
	
	public static void ClearNotifications()
	{
		Debug.Log("---------------------------- [MGNotifications] ClearNotifications -------------------------------");
		AndroidNotificationManager.Instance.CancelAllLocalNotifications();
		AndroidNotificationManager.Instance.HideAllNotifications();
	}


	public static void SetNotification(string text, string subtitle, double seconds)
	{
		SetNotificationAndroid(text, subtitle, seconds);
	}
		

	public static void ShowOSNativePopup(string title, string subtitle)
	{
		AndroidMessage.Create(title, subtitle);

	}
	

	public static void ShowOSNativeDialog(string title, string message, string yes, string no, Action actionAffirmative, Action actionNegative = null)
	{
		// If both callbacks are null, the previous pending pair stays and fires for this dialog.
		if(actionAffirmative != null || actionNegative != null)
		{
			_actionDialogAffirmative = actionAffirmative;
			_actionDialogNegative = actionNegative;
		}

		var dialog = AndroidDialog.Create(title, message,  yes,  no);
		dialog.ActionComplete += OnDialogCloseAndroid;

	}

	static void OnDialogCloseIOS(IOSDialogResult obj)
	{
		if(obj == IOSDialogResult.YES)
		{
			RunDialogAffirmative();
		}
		else
		{
			RunDialogNegative();
		}
	}

	static void OnDialogCloseAndroid(AndroidDialogResult obj)
	{
		// Every result other than YES counts as negative.
		if(obj == AndroidDialogResult.YES)
		{
			RunDialogAffirmative();
		}
		else
		{
			RunDialogNegative();
		}
	}

	static void RunDialogAffirmative()
	{
		if(_actionDialogAffirmative != null)
		{
			_actionDialogAffirmative();
		}
		// Each runner clears only its own callback, so after YES the negative one stays stored
		// until it is replaced.
		_actionDialogAffirmative = null;
	}

	static void RunDialogNegative()
	{
		if(_actionDialogNegative != null)
		{
			_actionDialogNegative();
		}
		_actionDialogNegative = null;
	}

	public static void ShowToast(string text, int duration)
	{
		AndroidNotificationManager.Instance.ShowToastNotification(text, duration);
	}

	#endregion
	
#endregion
	
	////////////////////////////////////////////////////////////////////////////////
#region private methods
	
	#region Android Methods
	static void InitializeAndroid()
	{
		// An id of -1 from the Android launch-id event means the app was not opened from a
		// notification.
		AndroidNotificationManager.Instance.OnNotificationIdLoaded += CheckAppOpenedWithNotificationAndroid;
		// The handler is attached before the id is requested, and every Initialize call attaches
		// it again.
		AndroidNotificationManager.Instance.LocadAppLaunchNotificationId ();
	}

	static void CheckAppOpenedWithNotificationAndroid(int notificationID)
	{
		Debug.Log("OnNotificationIdLoaded: " + notificationID);
		// This is the only place that sets didOpenFromNotification, and only to true, so once a
		// launch id arrives it stays true for the session.
		if(notificationID != -1)
		{
			didOpenFromNotification = true;
		}

		OnAppLoaded(didOpenFromNotification);
	}

	static void SetNotificationAndroid(string text, string subtitle, double seconds)
	{
		BuildNotificationAndroid(text, subtitle, seconds);
	}
	
	static void BuildNotificationAndroid(string text, string subtitle, double seconds)
	{
		// Seconds are cast to int, which drops the fraction: 90.9 schedules at 90.
		AndroidNotificationManager.Instance.ScheduleLocalNotification(text, subtitle, (int)seconds);
	}
	
	#endregion
	
#region FAKE Dialog
	
	static void OnFakeInitializeDialogCloseAndroid(AndroidDialogResult result)
	{
		_fakeInitializeDialogAndroid.ActionComplete -= OnFakeInitializeDialogCloseAndroid;
		AllowNotifications(result == AndroidDialogResult.YES);
	}
	
	static void OnFakeRateDialogCloseAndroid(AndroidDialogResult result)
	{
		_fakeRateDialogAndroid.ActionComplete -= OnFakeRateDialogCloseAndroid;
		// Only LATER keeps the player eligible; YES, RATED, NO, REMIND and any other result all
		// end the prompts.
		if(result == AndroidDialogResult.LATER)
		{
			RatingDialogComplete(true);
		}
		else if( result == AndroidDialogResult.YES || result == AndroidDialogResult.RATED )
		{
			RatingDialogComplete(false);
		}
		else if( result == AndroidDialogResult.NO || result == AndroidDialogResult.REMIND)
		{
			RatingDialogComplete(false);
		}
		else
		{
			RatingDialogComplete(false);
		}
	}
	
	static void AllowNotifications(bool response)
	{
		Debug.Log("Allow Notifications : " + response);
		if(response)
		{
			isNotificationsAllowed = true;
			Initialize();
			
			if(_actionAfterAskPermission != null)
			{
				Debug.Log("_actionAfterAskPermission 1");
				_actionAfterAskPermission();
			}
		}
		else
		{
			// A NO sets deniedNotifications, which TryInitialize checks, so no further prompt is
			// shown.
			isNotificationsAllowed = false;
			deniedNotifications = true;
		}
	}
	static void RatingDialogComplete(bool askAgain)
	{
		if(askAgain)
		{
			GE_GameSettings.allowedToAskRating = true;
		}
		else
		{
			GE_GameSettings.allowedToAskRating = false;
			// 1000 plus the increment below leaves 1001, while askAgain just raises the count by
			// one. Either way, the current time is saved as the last ask.
			GE_GameSettings.timesAskedRating = 1000;
		}
		GE_GameSettings.timesAskedRating ++;
		lastTimeAskedRating = System.DateTime.Now;
	}
	
#endregion
	
#endregion

	public static string GetRandomCopyByIDTag(string id, string defaultString)
	{
		List<DataTypes.Copy> copyPieces = new List<DataTypes.Copy>();
		foreach(DataTypes.Copy piece in Data.copy)
		{
			// The match is a case-insensitive substring test, so the tag also matches any longer
			// id that contains it.
			if(piece.id.ToLower().Contains(id.ToLower()))
			{
				copyPieces.Add(piece);
			}
		}
		if(copyPieces.Count > 0)
		{
			// Random.Range with int bounds excludes the maximum, so the index runs from 0 to Count
			// - 1.
			return((string)copyPieces[(UnityEngine.Random.Range(0, copyPieces.Count))]);
		}
		else
		{
			return(defaultString);
		}
	}
	
	public static string GetNewCarNotificationCopy()
	{
		string tag = "@#";
		// The tag selects Data.copy entries by substring; if none match, the fixed fallback text
		// is returned.
		tag = "newcar_android_calltoaction";
		return(GetRandomCopyByIDTag(tag, "New car available"));
	}
	
	public static string GetNewCarNotificationCopySubtitle()
	{
		string tag = "@#";
		tag = "newcar_android_subtitle";
		return(GetRandomCopyByIDTag(tag, "New car available"));
	}
	
	public static string GetDaytonaNotificationCopy()
	{
		string tag = "@#";
		tag = "daytona_android_calltoaction";
		return(GetRandomCopyByIDTag(tag, "Daytona track available"));
	}
	
	public static string GetDaytonaNotificationCopySubtitle()
	{
		string tag = "@#";
		tag = "daytona_android_subtitle";
		return(GetRandomCopyByIDTag(tag, "Daytona track available"));
	}
}
