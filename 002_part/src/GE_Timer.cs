using UnityEngine;
using System;

// Guards the timed free car: statusOk is false while the unbiased clock is unavailable or has
// gone back since the last check, so a wound-back clock cannot release a freebie.
public class GE_Timer : MonoBehaviour
{
	private static GE_Timer _instance = null;

	private DateTime _lastCheck = DateTime.MinValue;

	public static GE_Timer instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("GE_Timer").AddComponent<GE_Timer>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
	}

	public bool statusOk()
	{
		if (UnbiasedTime.Instance == null)
		{
			return false;
		}

		DateTime now = UnbiasedTime.Instance.Now();

		if (now < _lastCheck)
		{
			return false;
		}

		_lastCheck = now;
		return true;
	}
}
