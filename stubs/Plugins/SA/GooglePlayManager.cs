// Stand-in for the SA Google Play games SDK: names only (the game's calls sit behind a flag that stays off).
using UnityEngine;

public class GooglePlayManager : SA.Common.Pattern.Singleton<GooglePlayManager>
{
	public void UnlockAchievementById(string achievementId)
	{
		Debug.Log("Google Play: achievement " + achievementId + " (not connected here)");
	}
}

public class GooglePlayResult : SA.Common.Models.Result
{
}

public class GooglePlayConnectionResult
{
}

public class GP_LeaderboardResult : GooglePlayResult
{
}
