// Stand-in for the IronSource ad SDK: the events it raises (raised by the IronSource stand-in).
using System;

public static class IronSourceEvents
{
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action onInterstitialAdReadyEvent;
	public static event Action onInterstitialAdOpenedEvent;
	public static event Action onInterstitialAdClosedEvent;

	/// <summary>
	/// These helpers stand in for the SDK's native callbacks; the IronSource stub calls them on
	/// later frames.
	/// </summary>
	internal static void raiseRewardedVideoRewarded(IronSourcePlacement placement)
	{
		if (onRewardedVideoAdRewardedEvent != null) onRewardedVideoAdRewardedEvent(placement);
	}

	internal static void raiseRewardedVideoOpened()
	{
		if (onRewardedVideoAdOpenedEvent != null) onRewardedVideoAdOpenedEvent();
	}

	internal static void raiseRewardedVideoClosed()
	{
		if (onRewardedVideoAdClosedEvent != null) onRewardedVideoAdClosedEvent();
	}

	internal static void raiseInterstitialReady()
	{
		if (onInterstitialAdReadyEvent != null) onInterstitialAdReadyEvent();
	}

	internal static void raiseInterstitialOpened()
	{
		if (onInterstitialAdOpenedEvent != null) onInterstitialAdOpenedEvent();
	}

	internal static void raiseInterstitialClosed()
	{
		if (onInterstitialAdClosedEvent != null) onInterstitialAdClosedEvent();
	}
}
