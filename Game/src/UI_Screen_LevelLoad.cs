using UnityEngine;

public class UI_Screen_LevelLoad : UI_Screen_Thumbdrift_Base
{
float _loadTimer = 0;

public override void init()
{
base.init();
_triggerMenuMusic = false;
}
protected override void createScreenArrangement()
{
base.createScreenArrangement();
_uiCamera.clearFlags = CameraClearFlags.SolidColor;
_bg.visible = false;

animatedUIEnabledOnNewObjects = false;
MGBaseObject gear = createSprite("preloaderGraphic");
gear.x = 0;
animatedUIEnabledOnNewObjects = true;
}

public override void Update()
{
base.Update();

_loadTimer += MGTime.deltaTime;
// After 0.33 seconds the level starts directly. Nothing here stops the timer, so these calls
// repeat every frame until this screen is replaced.
if (_loadTimer > 0.33f) // intentionally missing a screenfade frame or two and going straight to proper level instead of trancsition as looks a bit shit
{
GE_Main.instance.startLevel(GE_Main.instance.pendingLevel);
GE_Main.instance.setIntro();
}
}
}
