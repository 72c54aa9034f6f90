using UnityEngine;

public class GE_Gymkhana : GE_BaseGameLevel {

	protected override void subInit()
    {
        // A tight technical course: lower speeds, firm grip that grows while a turn is held, and
        // a harsher slowdown for sliding. The web demo also runs this level (demoInit).
        leaderboardID = Data.leaderboard.best_gymkhana;

        GE_GameEngine.speed_begin = 70f;
        GE_GameEngine.grip_begin = 0.3f;
        GE_GameEngine.slowdown_begin = 0.15f;

        GE_GameEngine.speed_end = 120f;
        GE_GameEngine.grip_end = 0.35f;
        GE_GameEngine.slowdown_end = 0.15f;

        _latentGripBoost = 0.05f;

        GE_GameEngine.instance.ResetCameraToDefaultHeight();
    }
}
