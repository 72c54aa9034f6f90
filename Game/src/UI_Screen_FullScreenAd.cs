/*
 * Screen that plays a rewarded video ad and then moves on to a follow-up destination. openScreen
 * resets the flags, hooks the opened, finished and rewarded events and requests the ad. The
 * finished event routes onward with the rewarded flag. A touch after 3 seconds, or 31 seconds with
 * no opened event, routes onward as not fully watched. GoToFollowupScreen picks followUpScreen
 * first, then the one-shot actionAfterComplete, and falls back to game over.
 */
using UnityEngine;
using System;

public class UI_Screen_FullScreenAd : UI_Screen_Thumbdrift_Base {
   /// <summary>
   /// Static and never cleared here, so a value set once keeps taking priority over
   /// actionAfterComplete on later ads.
   /// </summary>
   public static Type followUpScreen;
   private float _adTimer;
   private bool	_adOpened;
   private bool _rewardCallbackSuccess = false;
   /// <summary>
   /// Runs at most once per assignment, because GoToFollowupScreen sets it back to null after
   /// calling it.
   /// </summary>
   public static Action actionAfterComplete;

    public UI_Screen_FullScreenAd()
    {
    }

    public override void init()
    {
        base.init();
            _triggerMenuMusic = false;
        validInScreenNavTrail = false;
      
    }
    protected override void createScreenArrangement(){
        base.createScreenArrangement();
        // Clears to a solid colour, since the background is hidden on this screen.
        _uiCamera.clearFlags = CameraClearFlags.SolidColor;

        _bg.visible = false;

        animatedUIEnabledOnNewObjects = false;
    }
	public override void openScreen(){
        // Reset on each open so flags from an earlier ad cannot carry over.
        _adOpened = false;
        _rewardCallbackSuccess = false;

        // Handlers are attached before ShowRewardVideo so events raised during the call are
        // caught; each handler detaches itself after its first call, and all of them when the
        // screen goes on to what follows the ad.
        GE_Advertising.Instance.OnRewardAdOpened += handleStart;
        GE_Advertising.Instance.OnRewardAdFinished += handleFinish;
        GE_Advertising.Instance.OnRewardAdRewarded += handleRewarded;
        GE_Advertising.Instance.ShowRewardVideo();
        _adTimer = 0;
		base.openScreen();
	}
    void handleStart()
    {
        Debug.LogWarning("FullScreenAd: HandleStart");

        GE_Advertising.Instance.OnRewardAdOpened -= handleStart;
        MGSoundManager.instance.ChangeMusicVolume(0f);
        _adOpened = true;
    }

    void handleFinish()
    {
        Debug.LogWarning("FullScreenAd: handleFinish");

        GE_Advertising.Instance.OnRewardAdFinished -= handleFinish;
        // Music comes back only when the stored "musicOn" value is above 0, and that value counts
        // as on when it is absent.
        if (MGLocalStorage.getInt("musicOn", 1) > 0)
        {
            MGSoundManager.instance.ChangeMusicVolume(1);
        }
        // Reports true only if the rewarded event arrived before the finished event.
        GoToFollowupScreen(_rewardCallbackSuccess);
    }

    void handleRewarded()
    {
        Debug.LogWarning("FullScreenAd: handleRewarded");

        GE_Advertising.Instance.OnRewardAdRewarded -= handleRewarded;

        _rewardCallbackSuccess = true;
    }
	public override bool handleUp(int tID, Vector3 tPosition){
		bool captured = base.handleUp(tID, tPosition);
		// Taps in the first 3 seconds are ignored, and later taps skip the ad without the reward.
		if (_adTimer > 3){
			GoToFollowupScreen (false);
		}
		return captured;
	}
	public override void Update(){
		base.Update();
        _adTimer += MGTime.deltaTime;
        // Gives up when no opened event has arrived 31 seconds after the screen opened.
        if (_adTimer > 31 && _adOpened == false) {
			GoToFollowupScreen (false);
		}
	}
	private void GoToFollowupScreen(bool watchedAdEntirely = true){
        Debug.LogWarning("FINISHED WATCHING AD? " + watchedAdEntirely);
        // The ad is over for this screen, so a later ad event no longer reaches it.
        GE_Advertising.Instance.OnRewardAdOpened -= handleStart;
        GE_Advertising.Instance.OnRewardAdFinished -= handleFinish;
        GE_Advertising.Instance.OnRewardAdRewarded -= handleRewarded;

        // An ad that was not fully watched sets the coin multiplier back to 1.
        if (watchedAdEntirely == false && GE_GameEngine.instance != null){
			GE_GameEngine.instance.coinMultiplier = 1;	
        }

        if (followUpScreen != null){
            MGMenuSystem.instance.openUIScreen(followUpScreen);
        }
        else if (actionAfterComplete != null)
        {
            actionAfterComplete();

            actionAfterComplete = null;
        }else {
				MGMenuSystem.instance.openUIScreen<UI_Screen_Gameover>();
		}
	}
}
