// Stand-in for the IronSource ad SDK: ads are always ready; showing one prints it and raises the SDK events on later frames.
using UnityEngine;

public class IronSource
{
	static readonly IronSource _agent = new IronSource();
	bool _interstitialReady;

	public static IronSource Agent
	{
		get { return _agent; }
	}

	public void init(string appKey)
	{
		Debug.Log("IronSource: init with app key " + appKey);
	}

	public void validateIntegration()
	{
		Debug.Log("IronSource: integration valid (stand-in)");
	}

	/// <summary>
	/// Always true in this stub, whereas the IronSource SDK reports true only once a rewarded video
	/// has loaded.
	/// </summary>
	public bool isRewardedVideoAvailable()
	{
		return true;
	}

	public bool isInterstitialReady()
	{
		return _interstitialReady;
	}

	public void loadInterstitial()
	{
		_interstitialReady = true;
		PluginRunner.Later(1, IronSourceEvents.raiseInterstitialReady);
	}

	public void showInterstitial()
	{
		if (!_interstitialReady)
		{
			Debug.Log("IronSource: no interstitial loaded");
			return;
		}
		_interstitialReady = false;
		Debug.Log("IronSource: an interstitial ad was shown");
		PluginRunner.Later(1, IronSourceEvents.raiseInterstitialOpened);
		PluginRunner.Later(2, IronSourceEvents.raiseInterstitialClosed);
	}

	public void showRewardedVideo()
	{
		Debug.Log("IronSource: a rewarded video ad was shown");
		PluginRunner.Later(1, IronSourceEvents.raiseRewardedVideoOpened);
		PluginRunner.Later(2, () => IronSourceEvents.raiseRewardedVideoRewarded(new IronSourcePlacement("DefaultRewardedVideo")));
		PluginRunner.Later(3, IronSourceEvents.raiseRewardedVideoClosed);
	}

	public void onApplicationPause(bool isPaused)
	{
	}
}
