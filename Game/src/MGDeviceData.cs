using UnityEngine;

public static class MGDeviceData
{
	private static float longSide
	{
		get { return System.Math.Max(Screen.width, Screen.height); }
	}

	private static float shortSide
	{
		get { return System.Math.Max(1, System.Math.Min(Screen.width, Screen.height)); }
	}

	// 4:3 and 16:10 screens count as tablets; 16:9 and longer are phones.
	public static bool isTablet
	{
		get { return longSide / shortSide <= 1.6f; }
	}

	// Screen pixels to UI units (the UI is laid out for 1536 units on the long side).
	public static float uiScale
	{
		get { return 1536f / longSide; }
	}

	// 0 on a 16:9 screen, otherwise the aspect ratio relative to 16:9.
	public static float differenceFromNormalFormFactor
	{
		get
		{
			float ratio = (longSide / shortSide) / (16f / 9f);
			return System.Math.Abs(ratio - 1f) < 0.01f ? 0f : ratio;
		}
	}
}
