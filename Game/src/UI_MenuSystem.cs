/*
 * Sets up the UI camera at init and sizes its orthographic view to the screen. It logs each opened
 * screen to analytics. It also switches the camera's clear mode depending on whether a game engine
 * exists.
 */
using UnityEngine;

public class UI_MenuSystem : MGMenuSystem
{
    new public Canvas canvas;

    public override void init()
    {
        base.init();

        if(!this.enabled) return;

        if (_uiCamera != null) {
            _uiCamera.transform.position = new Vector3(0, 0, -_uiCamera.farClipPlane * 0.5f);

            recalculateOrtho();
        }
        else {
            Debug.LogWarning( "UISystem can't find a camera" );
        }

        // Replaces the half-far-plane depth set above with a fixed -750.
        if (_uiCamera != null) _uiCamera.transform.position = new Vector3(0, 0, -750);
    }

    public void recalculateOrtho()
    {
        uiCam.orthographicSize = 768;
        if (Screen.width > Screen.height)
        {
            // Landscape screens scale 768 by height over width: 1920 by 1080 gives 432.
            uiCam.orthographicSize = uiCam.orthographicSize * (((float)Screen.height) / ((float)Screen.width));
        }
    }

    public override void openUIScreen<T>( string customInputVal = "" ) {
        GE_Analytics.MenuNav( typeof(T).ToString() );
        base.openUIScreen<T>(customInputVal);
    }

    public override void Update()
    {
        if(!this.enabled) return;

        if(GE_GameEngine.instance != null) {
            // Depth-only clearing draws the UI over the game view; without an engine, it clears to
            // a solid colour.
            _uiCamera.clearFlags = CameraClearFlags.Depth;
        } else {
            _uiCamera.clearFlags = CameraClearFlags.SolidColor;
        }

        base.Update();
    }
}
