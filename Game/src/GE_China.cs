/*
 * Subclass that sets the starting and ending speed, grip and slowdown, a dimmer sun multiplier, a
 * higher coin threshold, a shorter cleanup distance, a leaderboard and music track, and its own
 * coin prefab.
 */
using UnityEngine;

public class GE_China : GE_BaseGameLevel {

	protected override void subInit()
    {
        leaderboardID = Data.leaderboard.best_forest;

        GE_GameEngine.speed_begin = 80f;
        GE_GameEngine.grip_begin = 0.25f;
        GE_GameEngine.slowdown_begin = 0.1f;

        GE_GameEngine.speed_end = 145f;
        GE_GameEngine.grip_end = 0.3f;
        GE_GameEngine.slowdown_end = 0.1f;

        // Scales down the sun-driven lighting terms computed in the base Update.
        _sunMultiplier = 0.3f;

        _minTrackPiecesForCoinSpawns = 2;

        GE_GameEngine.instance.ResetCameraToDefaultHeight();
        
		_cleanupBackStep = 4;

		musicID = "td_forestloop";
    }

	public override void buildTrackSegments()
	{
		base.buildTrackSegments ();
	}

    protected override Transform GetCoinPrefab()
    {
        return GE_Assets.instance.coinChina;
    }
}
