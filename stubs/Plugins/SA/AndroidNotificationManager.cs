// Stand-in for the SA Android notifications SDK: toasts and local notifications are printed and kept in a list.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidNotificationManager
{
	public class Shown
	{
		public bool toast;
		public string title;
		public string text;
		public int seconds;
	}

	static AndroidNotificationManager _instance;
	public readonly List<Shown> notifications = new List<Shown>();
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
		notifications.Add(new Shown { toast = true, text = text, seconds = duration });
	}

	public int ScheduleLocalNotification(string title, string message, int seconds)
	{
		Debug.Log("Notification scheduled in " + seconds + " s: " + title + " | " + message);
		notifications.Add(new Shown { title = title, text = message, seconds = seconds });
		return ++_lastId;
	}

	public void CancelAllLocalNotifications()
	{
		notifications.RemoveAll(n => !n.toast);
	}

	public void HideAllNotifications()
	{
		notifications.RemoveAll(n => n.toast);
	}

	public void LocadAppLaunchNotificationId()
	{
		PluginRunner.Later(1, () => OnNotificationIdLoaded(-1));
	}
}
