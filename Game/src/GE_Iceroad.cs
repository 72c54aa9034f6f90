using UnityEngine;

public class GE_Iceroad : GE_BaseGameLevel {

	protected override void subInit()
    {
        // Ice: little grip and little speed lost while sliding, so drifts run long and wide. The
        // snow keeps the full sun so the bright-light darkening applies.
        leaderboardID = Data.leaderboard.best_ice;

        GE_GameEngine.speed_begin = 80f;
        GE_GameEngine.grip_begin = 0.15f;
        GE_GameEngine.slowdown_begin = 0.05f;

        GE_GameEngine.speed_end = 140f;
        GE_GameEngine.grip_end = 0.2f;
        GE_GameEngine.slowdown_end = 0.05f;

        _sunMultiplier = 1f;

        _minTrackPiecesForCoinSpawns = 2;

        GE_GameEngine.instance.ResetCameraToDefaultHeight();
    }
}
