/*
 * Shows a preloader graphic for a short countdown, then opens whatever screen type is stored in
 * the static followUpScreen. createScreenArrangement builds the sprite and starts the timer, and
 * Update counts the timer down with MGTime.deltaTime before handing off to the menu system.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class UI_Screen_Loading : UI_Screen_Thumbdrift_Base
{

    /// <summary>
    /// Must be set before this screen opens, because it is read only when the countdown reaches
    /// zero.
    /// </summary>
    public static Type followUpScreen;

    MGBaseObject _loadingSprite;

    private float _loadStartTimer = 0f;
    private float _timeToLoad = 0.1f;

    public UI_Screen_Loading()
    {
    }


    public override void init()
    {
        base.init();
        _triggerMenuMusic = false;
        _handleBackButton = false;
        triggerSoundOnOpen = false;
    }

    protected override void createScreenArrangement()
    {
        resetAnimationData();

        _uiCamera.clearFlags = CameraClearFlags.SolidColor;

        UI_Screen_Thumbdrift_Base.animatedUIEnabledOnNewObjects = false;

        _loadingSprite = createSprite("preloaderGraphic");

        UI_Screen_Thumbdrift_Base.animatedUIEnabledOnNewObjects = true;

        _loadStartTimer = _timeToLoad;
    }

    public override void Update()
    {
        base.Update();
        
        if (_loadStartTimer > 0.0f)
            _loadStartTimer -= MGTime.deltaTime;
        else
            proceedToMenu();
    }

    void proceedToMenu(MGUIInteraction uii = null)
    {
        MGMenuSystem.instance.openUIScreen(followUpScreen);
    }

}
