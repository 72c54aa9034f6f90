/*
 * Wraps the IronSource SDK as a shared component that shows interstitial and rewarded video ads
 * and turns SDK callbacks into game-facing events. Callers run init with the ID arrays, which
 * starts the SDK, and while the component is enabled it is subscribed to IronSource's static
 * rewarded-video and interstitial events. Showing an interstitial mutes music and stores a
 * completion callback. The interstitial-closed handler restores music if the stored setting
 * allows, then runs that callback once and clears it. The rewarded-video open, reward and close
 * callbacks are forwarded to the three OnRewardAd events.
 */
using System;
using UnityEngine;

public class GE_Advertising : MonoBehaviour
{
    #region Event Handlers

    /// <summary>
    /// These delegates take no arguments, so subscribers learn nothing about the placement or the
    /// reward amount.
    /// </summary>
    public delegate void RewardAdFinished();
    public delegate void RewardAdOpened();
    public delegate void RewardAdRewarded();

    /// <summary>
    /// Raised from RDidClose on every rewarded-video close, separately from OnRewardAdRewarded, so
    /// a listener that needs to know whether a reward was granted must also watch that event.
    /// </summary>
    public event RewardAdFinished OnRewardAdFinished;
    public event RewardAdOpened OnRewardAdOpened;
    public event RewardAdRewarded OnRewardAdRewarded;
    #endregion

    #region Interface

    public static GE_Advertising Instance;

    /// <summary>
    /// Set by init and read by StartAdvertisers, so init must run before the SDK can be started
    /// with a real app key.
    /// </summary>
    private string appID;
    private string[] _interstitialIDs;
    /// <summary>
    /// Set to true by ISInitSuccess and RDidInitSuccess.
    /// </summary>
    private bool _hasConnected;
    /// <summary>
    /// Holds the callback for one pending interstitial; a later ShowInterstitial call replaces it.
    /// </summary>
    private Action _actionOnInterstitialComplete;

    public bool canShowRewardVideo
    {
        get
        {
            // Asks the SDK on every read; nothing is cached here.
            return IronSource.Agent.isRewardedVideoAvailable();
        }
    }

    /// <summary>
    /// Reading this has a side effect: when no interstitial is ready it asks the SDK to load one
    /// and reports false, so a later read can succeed.
    /// </summary>
    public bool canShowInterstitial
    {
        get
        {
            if (!IronSource.Agent.isInterstitialReady())
            {
                IronSource.Agent.loadInterstitial();
                return false;
            }
            return true;
        }
    }
    

    public void init(string[] appIDs, string[] admobInterstitialIDs)
    {
        
        // Takes the second element, so appIDs needs at least two entries or this throws
        // IndexOutOfRangeException.
        appID = appIDs[1];
        _interstitialIDs = admobInterstitialIDs;
        
        StartAdvertisers();
    }

    #endregion

    #region Unity Cycle

    //keeps the first instance as the shared one
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Subscribing on enable and unsubscribing on disable keeps the SDK's static events from
    /// holding on to a disabled or destroyed component.
    /// </summary>
    private void OnEnable()
    {
        RegisterEvents();
    }

    private void OnDisable()
    {
        UnregisterEvents();
    }

    #endregion

    #region Implementation

    /// <summary>
    /// Starts the SDK with appID, which init must already have set, then asks the SDK to validate
    /// the integration; CheckIfOnline also calls this again.
    /// </summary>
    public void StartAdvertisers()
    {
        var userID = GE_UniqueIdentifier.generateDeviceUniqueIdentifier(true);
        IronSource.Agent.init(appID);
        IronSource.Agent.validateIntegration();
    }

    private void RegisterEvents()
    {
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RDidReward;
        IronSourceEvents.onRewardedVideoAdOpenedEvent += RDidOpen;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RDidClose;
        IronSourceEvents.onInterstitialAdReadyEvent += OnInterstisialsLoaded;
        IronSourceEvents.onInterstitialAdOpenedEvent += OnInterstisialsOpen;
        IronSourceEvents.onInterstitialAdClosedEvent += OnInterstisialsClosed;
        Debug.LogWarning("ADS: REGISTERED EVENTS");

    }

    private void UnregisterEvents()
    {
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= RDidReward;
        IronSourceEvents.onRewardedVideoAdOpenedEvent -= RDidOpen;
        IronSourceEvents.onRewardedVideoAdClosedEvent -= RDidClose;
        IronSourceEvents.onInterstitialAdReadyEvent -= OnInterstisialsLoaded;
        IronSourceEvents.onInterstitialAdOpenedEvent -= OnInterstisialsOpen;
        IronSourceEvents.onInterstitialAdClosedEvent -= OnInterstisialsClosed;
        Debug.LogWarning("ADS: UNREGISTERED EVENTS");
    }

    

    /// <summary>
    /// Returns true only when an interstitial was ready and shown. When none is ready it returns
    /// false, and the readiness check has already requested a load.
    /// </summary>
    public bool ShowInterstitial(Action actionOnInterstitialComplete)
    {
        Debug.Log("Ads: SHOW INTERSTITIAL");
        if (canShowInterstitial)
        {
            // Music is muted before the ad opens and restored in OnInterstisialsClosed.
            MGSoundManager.instance.ChangeMusicVolume(0f);
            IronSource.Agent.showInterstitial();
            // Requests the next interstitial right away so one can be ready for the following
            // call.
            IronSource.Agent.loadInterstitial();
            _actionOnInterstitialComplete = actionOnInterstitialComplete;
            return true;
        }
        return false;
    }

    public void ShowRewardVideo()
    {
        // Availability is only written to the log; the show call below is made either way.
        Debug.Log("Ads: SHOW REWARD VIDEO " + canShowRewardVideo);

        IronSource.Agent.showRewardedVideo();
    }

    void OnApplicationPause(bool isPaused)
    {
        // Forwards the app's pause state to the SDK.
        IronSource.Agent.onApplicationPause(isPaused);
    }

    #region Mobile Device Inter


    //Invoked when the initialization process has succeed.
    void ISInitSuccess()
    {
        Debug.Log("Ads: ISInitSuccess");
        _hasConnected = true;
    }
    
    
    //Invoked when the initialization process has failed.
    void ISInitFail(string description)
    {

        Debug.LogWarning("Ads: ISInitFail" + description);
    }
    //Invoked when the initialization process has failed.
    void ISInitFail(IronSourceError obj)
    {
        Debug.LogWarning("Ads: ISInitFail" + obj.getCode() + " : " + obj.getDescription());
    }


    //Invoked right before the Interstitial screen is about to open.
    void ISShowSuccess()
    {
        Debug.Log("Ads: ISShowSuccess");
    }
    void ISShowFail(string description)
    {
        Debug.LogWarning("Ads: ISShowFail " + description);
        
    }
    void ISShowFail(IronSourceError obj)
    {
        Debug.LogWarning("Ads: ISShowFail " + obj.getCode() + " : " + obj.getDescription());

    }
    void ISAvailability(bool available)
    {
        Debug.LogWarning("INTERSTITIAL AVAILABLE: " + available);
    }

    void ISAdClicked() {
        Debug.LogWarning("Ads: ISAdClicked");
    }
    
    //Invoked when the interstitial ad closed and the user goes back to the application screen.
    void ISDidClose()
    {
        Debug.LogWarning("Ads: ISDidClose");
    }
    #endregion 
    #region Reward Video
    
    //Invoked when the initialization process has succeed.
    public void RDidInitSuccess()
    {
        Debug.LogWarning("IronSource: RewardVideo Init Success");
        _hasConnected = true;
    }
    
    //Invoked when the initialization process has failed.
    public void RDidInitFail(IronSourceError obj)
    {
        Debug.LogWarning("IronSource: RewardVideo Init Failure");
    }
    
    //Invoked when the user completed the video and should be rewarded. 
    public void RDidEnded(IronSourceError obj)
    {
        Debug.LogWarning("IronSource: RewardVideo Ended");
    }
    
    //Invoked when the rewarded video ad was closed. 
    public void RDidClose()
    {
        Debug.LogWarning("IronSource: Reward Ad CLOSED");
        OnRewardAdFinished?.Invoke();
    }
    
    //Invoked when the video ad was opened.
    public void RDidOpen()
    {
        Debug.LogWarning("IronSource: Reward Ad OPENED");
        OnRewardAdOpened?.Invoke();
    }
    
    //Invoked when the user completed the video and should be rewarded.
    public void RDidReward(IronSourcePlacement obj)
    {
        // The placement name is only logged; subscribers to OnRewardAdRewarded do not receive it.
        Debug.LogWarning("IronSource: Reward Ad REWARDED - " + obj.getPlacementName());
        OnRewardAdRewarded?.Invoke();
    }
    
    //Invoked when there is a change in the ad availability status.
    void RAvailabilityChanged(bool isAvailable)
    {
        Debug.LogWarning("IronSource: RAvailabilityChanged: " + isAvailable);
    }
    

    #endregion
    #region AdMob
    public void AdMobISLoaded() {
		Debug.LogWarning("AdMob: loaded");
    }
    public void AdMobISFailed()
    {
		Debug.LogWarning("AdMob: failed load");
    }

    public void OnInterstisialsLoaded()
    {
        Debug.LogWarning("AdMob: OnInterstisialsLoaded");
        
    }
    public void OnInterstisialsOpen()
    {
        Debug.LogWarning("AdMob: OnInterstisialsOpen");
        
    }
    public void OnInterstisialsClosed()
    {
        Debug.LogWarning("AdMob: OnInterstisialsClosed");
        // The setting defaults to 1, so volume comes back unless musicOn is stored as 0 or less.
        if (MGLocalStorage.getInt("musicOn", 1) > 0)
        {
            MGSoundManager.instance.ChangeMusicVolume(1f);
        }
        // Invoking and then clearing means the callback runs at most once per shown interstitial;
        // a close with no pending callback only restores music.
        if (_actionOnInterstitialComplete != null)
        {
            _actionOnInterstitialComplete.Invoke();
            _actionOnInterstitialComplete = null;
        }
        
    }

    #endregion

    #endregion

    /// <summary>
    /// Re-runs SDK startup whenever no rewarded video is available, using the appID set by init.
    /// </summary>
    public void CheckIfOnline()
    {
        if (!IronSource.Agent.isRewardedVideoAvailable())
        {
            StartAdvertisers();
        }
    }
}
