using UnityEngine;

public class GE_City : GE_BaseGameLevel {

	protected override void subInit()
    {
        // Faster than the forest, with the city leaderboard; the street canyons keep the sun at
        // half strength. The skydome keeps its shader (see GE_BaseGameLevel.SetUnlitShader).
        leaderboardID = Data.leaderboard.best_city;

        GE_GameEngine.speed_begin = 90f;
        GE_GameEngine.grip_begin = 0.25f;
        GE_GameEngine.slowdown_begin = 0.1f;

        GE_GameEngine.speed_end = 155f;
        GE_GameEngine.grip_end = 0.3f;
        GE_GameEngine.slowdown_end = 0.1f;

        _sunMultiplier = 0.5f;

        _minTrackPiecesForCoinSpawns = 2;

        GE_GameEngine.instance.ResetCameraToDefaultHeight();
    }
}
