using UnityEngine;

public class GE_Tutorial : GE_BaseGameLevel {

	protected override void subInit()
    {
        // The training track posts no score, and runs slow and grippy with a gentle slowdown so a
        // first-time player can learn to drift; speed barely rises during the lesson.
        leaderboardID = Data.leaderboard.none;

        GE_GameEngine.speed_begin = 65f;
        GE_GameEngine.grip_begin = 0.35f;
        GE_GameEngine.slowdown_begin = 0.05f;

        GE_GameEngine.speed_end = 80f;
        GE_GameEngine.grip_end = 0.35f;
        GE_GameEngine.slowdown_end = 0.05f;

        GE_GameEngine.instance.ResetCameraToDefaultHeight();
    }
}
