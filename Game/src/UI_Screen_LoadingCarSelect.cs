/*
 * Shows the same short preloader countdown as the generic loading screen, but it always continues
 * to UI_Screen_CarSelect.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Screen_LoadingCarSelect : UI_Screen_Thumbdrift_Base
{
    MGBaseObject _loadingSprite;

    private float _loadStartTimer = 0f;
    private float _timeToLoad = 0.1f;

    public UI_Screen_LoadingCarSelect()
    {
    }


    public override void init()
    {
        base.init();
        _triggerMenuMusic = false;
        _handleBackButton = false;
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
        // Forwards the value this screen was opened with, such as the "firstTime" string from the
        // main menu's start button, on to the car selector.
        MGMenuSystem.instance.openUIScreen<UI_Screen_CarSelect>(customInputVal);
    }
}
