/*
 * Splash-style screen that may show a cross-promotion panel on opening and otherwise sends the
 * player on to the launch screen. On open it subscribes BannerChanged to the panel-active event
 * and initializes cross-promotion. The panel is requested only for players without the "gopremium"
 * purchase who did not arrive from a notification, and only on qualifying launch counts. Every
 * other path, and the Update countdown, calls BannerChanged(false), which opens the launch screen.
 */
using UnityEngine;

public class UI_Screen_CrossPromo : UI_Screen_Thumbdrift_Base {
    float _timerWait = 0;
	public override void init(){
	base.init();
		// Kept out of the navigation trail and silent, so Back never returns here and menu music
		// is not started.
		validInScreenNavTrail = false;
		_triggerMenuMusic = false;
	}

	protected override void createScreenArrangement(){
        // Set before the base arrangement runs; any background that still exists is hidden as
        // well.
        _useBG = false;
        base.createScreenArrangement();
        if(_bg != null){
        	_bg.visible = false;
        }
	}

    public override void openScreen()
    {
        base.openScreen();

        Debug.Log(CALVAVEX_CrossPromotion.Instance + " : " + GE_GameSettings.timesOpenedGame + " : " + GE_GameSettings.showCrossPromoEvery + " : " + GE_GameSettings.timesOpenedGame + " : " + GE_GameSettings.hasPurchasediAP("gopremium"));
        // Subscribed before Initialize, so a panel-state change raised during initialization
        // already reaches BannerChanged.
        CALVAVEX_CrossPromotion.CrossPromotionPanelActive +=BannerChanged;

        CALVAVEX_CrossPromotion.Initialize();

        if (!GE_GameSettings.hasPurchasediAP("gopremium"))
        {
            if (!MGNotifications.didOpenFromNotification)
            {
                // Needs more than two launches and a launch count that is an exact multiple of the
                // interval; with an interval of 3, launch 6 shows the panel while launches 2 and 7
                // do not.
                if (CALVAVEX_CrossPromotion.Instance != null && GE_GameSettings.timesOpenedGame % GE_GameSettings.showCrossPromoEvery == 0 && GE_GameSettings.timesOpenedGame > 2)
                {
                    Debug.Log("CALLED ACTIVATED");

                    CALVAVEX_CrossPromotion.Instance.LoadServerData();
                    CALVAVEX_CrossPromotion.CreateCrossPromotion();
                }
                else {
                    BannerChanged(false);
                }
               
               
            }
            else
            {
                BannerChanged(false);
            }

        }
        else {
            BannerChanged(false);
        }

    }

    public override void Update(){
        base.Update();
        // _timerWait starts at 0, so the first Update takes it below zero and the next Update
        // calls BannerChanged(false).
        if (_timerWait < 0) {
            BannerChanged(false);
        } else {
            _timerWait -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Only a false state acts, by opening the launch screen; a true state leaves the panel
    /// showing.
    /// </summary>
    private void BannerChanged(bool isActive)
    {
        if (!isActive)
        {
            MGMenuSystem.instance.openUIScreen<UI_Screen_Launch>();
        }
    }
}
