// Stand-in for the SA Android notifications SDK: toasts and local notifications are printed.
using System;
using UnityEngine;

public class AndroidNotificationManager
{
	static AndroidNotificationManager _instance;
	int _lastId;

	public event Action<int> OnNotificationIdLoaded = delegate { };

	public static AndroidNotificationManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AndroidNotificationManager();
			}
			return _instance;
		}
	}

	public void ShowToastNotification(string text, int duration)
	{
		Debug.Log("Toast: " + text);
	}

	public int ScheduleLocalNotification(string title, string message, int seconds)
	{
		Debug.Log("Notification scheduled in " + seconds + " s: " + title + " | " + message);
		return ++_lastId;
	}

	/// <summary>
	/// Empty in this stub; the plugin's method cancels the local notifications that were scheduled.
	/// </summary>
	public void CancelAllLocalNotifications()
	{
	}

	public void HideAllNotifications()
	{
	}

	public void LocadAppLaunchNotificationId()
	{
		PluginRunner.Later(1, () => OnNotificationIdLoaded(-1));
	}
}
