using UnityEngine;

// Guards the timed free car: statusOk is false while the unbiased clock is unavailable.
public class GE_Timer : MonoBehaviour
{
	private static GE_Timer _instance = null;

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
		return UnbiasedTime.Instance != null;
	}
}
