/*
 * Static wrapper for leaderboard and achievement calls, with per-leaderboard caches of daily and
 * all-time best scores and player names. Initialize must run before the Get methods, because it
 * creates the four dictionaries they read. SubmitScore and SubmitAchievement check isReady, which
 * returns false, so both add a record to an in-memory queue and return instead of reaching the
 * Android-region calls. Achievement completion is also mirrored in local storage under a key
 * prefixed with "ach_".
 */
using UnityEngine;
using System.Collections.Generic;
using SA.Common.Models;

/// <summary>
/// A pending score submission held in the submit queue.
/// </summary>
public class QueuedScore
{
	public string id = "";
	public int score = 0;
}

public class QueuedAchievement
{
	public string id = "";
	public float val = 0;
	public bool showBanner = true;
}

public class MGGameServices
{
	static string[] leaderboardIDs;
	static Dictionary<string, long> dailyBests;
	static Dictionary<string, string> dailyBestPlayers;
	
	static Dictionary<string, long> allTimeBests;
	static Dictionary<string, string> allTimeBestPlayers;
	
	#region public callback delegates

	public delegate void LeaderboardsLoaded();
	public static event LeaderboardsLoaded OnLeaderboardsLoaded;

	public delegate void SignedIn();
	public static event SignedIn OnSignedIn;

	#endregion

	static List<QueuedScore> _queuedScores = new List<QueuedScore>();
	static List<QueuedAchievement> _queuedAchievements = new List<QueuedAchievement>();
	
	public static bool leaderboardLoaded = false;

	/// <summary>
	/// Starts at -60, so TimeSinceLeaderboardRefresh reads 60 seconds more than the time since
	/// startup; at 5 seconds after start it returns 65.
	/// </summary>
	static float lastLeaderboardRefreshTime = -60;
	public static float TimeSinceLeaderboardRefresh
	{
		get
		{
			return Time.realtimeSinceStartup - lastLeaderboardRefreshTime;
		}
	}
	#region public methods
	/// <summary>
	/// Re-runs setup with the ids stored by an earlier call; before any such call it does nothing.
	/// </summary>
	public static void Initialize()
	{
		if(leaderboardIDs != null)
		{
			Initialize(leaderboardIDs);
		}
	}
	
	public static void Initialize(string[] leaderboardIDs)
	{
		Debug.Log("MGGS: Initialize ");
		InitializeAndroid(leaderboardIDs);
		
		// Each call creates new dictionaries, dropping any cached bests and names.
		dailyBests = new Dictionary<string, long>();
		dailyBestPlayers = new Dictionary<string, string>();
		allTimeBests = new Dictionary<string, long>();
		allTimeBestPlayers = new Dictionary<string, string>();
		Debug.Log("MGGS: refresh leaderboards ");
		MGGameServices.leaderboardIDs = leaderboardIDs;
		Debug.Log("MGGS: initialize complete ");
	}
	
	public static void RefreshAllLeaderboards()
	{
	}
	
	public static bool isReady
	{
		get
		{
			return(false);
		}
	}
	
	public static void SubmitScore(int score, string id)
	{
		Debug.Log("submit score > id: " + id +" score: " + score);
		// isReady returns false, so the score is always queued here.
		if(!isReady)
		{
			QueuedScore qs = new QueuedScore();
			qs.id = id;
			qs.score = score;
			_queuedScores.Add(qs);
			return;
		}
		else { Debug.Log("----- is ready"); }
		
		SubmitScoreAndroid(score, id);
	}
	
	
	public static void LoadScores(string id)
	{
		LoadScoresAndroid(id);
	}
	
	public static void ShowLeaderboard(string id)
	{
		ShowLeaderboardAndroid(id);
	}
	
	public static void ShowLeaderboards()
	{
		ShowLeaderboardsAndroid();
	}
	
	public static void ShowAchievemnts()
	{
		ShowAchievementsAndroid();
	}
	
	public static int GetDailyBest(string leaderboardID)
	{
		// A null or empty id returns 0 without touching the cache. A missing id is stored as 0
		// first, so a lookup also adds an entry. The long is cast to int unchecked and keeps only
		// its low 32 bits. The dictionary must already exist, so Initialize must run first.
		if(leaderboardID != null && leaderboardID.Length > 0)
		{
			if(!dailyBests.ContainsKey(leaderboardID))
			{
				dailyBests[leaderboardID] = 0;
			}
			return ((int)dailyBests[leaderboardID]);
		}
		return(0);
	}
	
	public static int GetAllTimeBest(string leaderboardID)
	{
		if(leaderboardID != null && leaderboardID.Length > 0)
		{
			if(!allTimeBests.ContainsKey(leaderboardID))
			{
				allTimeBests[leaderboardID] = 0;
			}
			return ((int)allTimeBests[leaderboardID]);
		}
		return(0);
	}
	
	public static string GetDailyBestPlayer(string leaderboardID)
	{
		// Follows the same pattern as the score getters, with the empty string as the default
		// name.
		if(leaderboardID != null && leaderboardID.Length > 0)
		{
			if(!dailyBestPlayers.ContainsKey(leaderboardID))
			{
				dailyBestPlayers[leaderboardID] = string.Empty;
			}
			return (dailyBestPlayers[leaderboardID]);
		}
		return(string.Empty);
	}
	
	public static string GetAllTimeBestPlayer(string leaderboardID)
	{
		if(leaderboardID != null && leaderboardID.Length > 0)
		{
			if(!allTimeBestPlayers.ContainsKey(leaderboardID))
			{
				allTimeBestPlayers[leaderboardID] = string.Empty;
			}
			return (allTimeBestPlayers[leaderboardID]);
		}
		return(string.Empty);
	}
	
	public static void SubmitAchievement(float val, string id, bool showBanner = true)
	{
		if(!isReady)
		{
			QueuedAchievement qs = new QueuedAchievement();
			qs.id = id;
			qs.val = val;
			qs.showBanner = showBanner;
			_queuedAchievements.Add(qs);
			return;
		}
		
		SubmitAchievementAndroid(val, id, showBanner);
	}

	/// <summary>
	/// True while the stored value is below 100, which includes the default 0 for a key never set;
	/// SetAchievementCompleteOnServer stores 100, which makes it false.
	/// </summary>
	public static bool IsAchievementAlreadyOnServer(string id)//used to check if you need to submit your achivement again - for offline unlocking
	{
		return(MGLocalStorage.getFloat("ach_" + id, 0) < 100);
	}
	
	public static void SetAchievementCompleteOnServer(string id)//used to store that the achivement has been submitted - for offline unlocking
	{
		MGLocalStorage.setFloat("ach_"+id, 100);
	}
	
	public static void SetAchievement(string id, bool showBanner = true)
	{
		// Submits the value 100, the same value used as the completion marker in local storage.
		SubmitAchievement(100, id, showBanner);
	}
	
	public static void ToggleLogin()
	{
	}
	#endregion
	
	
	////////////////////////////////////////////////////////////////////////////////
	#region private methods

	
	#region Android Methods
	static void InitializeAndroid(string[] leaderboardIDs)
	{
	}
	
	static bool isReadyAndroid
	{
		get
		{
			return(false);
		}
	}
	
	
	static void SubmitScoreAndroid(int score, string id)
	{
	}
	
	static void ShowLeaderboardAndroid(string id)
	{
	}
	
	static void ShowLeaderboardsAndroid()
	{
	}
	
	static void ShowAchievementsAndroid()
	{
	}
	
	static void SubmitAchievementAndroid(float val, string id, bool showBanner)
	{
		// Unlocks by id through the GooglePlayManager singleton instance.
		SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(id);
	}
	
	static void LoadScoresAndroid(string id)
	{
	}
	
	static void OnScoresListLoadedAndroid(GP_LeaderboardResult result)
	{
	}
	
	static void ActionConnectionResultReceived(GooglePlayConnectionResult result)
	{
	}
	#endregion

	#region Callbacks

	static void OnAchievementsLoaded(GooglePlayResult result)
	{
	}
	
	#endregion
	#endregion
}
