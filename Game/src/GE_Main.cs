using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//============================================================
// GAME ENGINE : GE_Main
//
// the root of the game: starts the services and the menus,
// and creates and removes the game engine for each run
//
//============================================================
public class GE_Main : MGMain
{
	public static GE_Main instance;

	public string vnum = "1.0.0";

	public List<string> updateNotes = new List<string>();
	public string releaseNoteLarge = string.Empty;

	public DataTypes.Tracks currentLevel;
	public DataTypes.Tracks pendingLevel;

	public bool hasVisitedMainMenu = false;
	public bool checkinUpdateSequenceEnabled = false;
	public bool useEveryplayOverride = false;
	public bool useSmoke = true;
	public bool easterEgg_tinyCars = false;
	public bool easterEgg_massiveCars = false;
	public bool autoWebDemo = false;

	public float deadTimerAdjustPerSession = 0;

	// Both count up in seconds: since the last ad, and since the game started.
	public float timeSinceLastAd = 0;
	public float timeTilFirstAd = 0;

	public string GETPOSTResults = string.Empty;

	private GE_GameEngine _gameEngine;
	private bool _startingEngine;
	private bool _engineClosedWhileStarting;
	private bool _lostFocus;
	private bool _dailyRewardsChecked;
	private int _carDataInterval;
	private List<CarStat> _carStats = new List<CarStat>();

	private void Awake()
	{
		instance = this;
	}

	public override void init()
	{
		base.init();

		addSubSystemFromPrefab<UI_MenuSystem>(GE_Assets.instance.menuTransform);

		GE_Advertising.Instance.init(new string[] { "IOS_APP_KEY", "ANDROID_APP_KEY" }, new string[] { "IOS_INTERSTITIAL_ID", "ANDROID_INTERSTITIAL_ID" });
		GE_Analytics.init(FindObjectOfType<GoogleAnalyticsV4>());
		MGIAP.PurchasesRestored += handlePurchasesRestored;
		MGIAP.Initialize();

		List<string> leaderboardIDs = new List<string>();
		foreach (DataTypes.Leaderboard leaderboard in Data.leaderboard)
		{
			if (leaderboard == Data.leaderboard.none) continue;
			leaderboardIDs.Add((string)leaderboard);
		}
		MGGameServices.Initialize(leaderboardIDs.ToArray());

		MGNotifications.Initialize();
		MGSocial.Initialize();
		MGReplaySystem.Initialize();
		GE_GameSettings.init();

		GE_GameSettings.timesOpenedGame++;

		MGMenuSystem.instance.openUIScreen<UI_Screen_CrossPromo>();
	}

	public override void Update()
	{
		base.Update();

		// Nothing else hands touches and the mouse on to the menus and the engine.
		handleUserInput();

		timeSinceLastAd += Time.unscaledDeltaTime;
		timeTilFirstAd += Time.unscaledDeltaTime;

		checkDailyRewards();
	}

	// The base hands the wheel only to this system's own screen; the screens belong to the menus.
	public override bool handleMouseWheel(float wDelta, Vector3 mousePosition)
	{
		return MGMenuSystem.instance.handleMouseWheel(wDelta, mousePosition);
	}

	public int getLoadedSeconds()
	{
		return (int)Time.realtimeSinceStartup;
	}

	#region runs

	public void startLevel(DataTypes.Tracks track)
	{
		startGame(GE_Assets.instance.engineTransform, track, false);
	}

	// Builds the engine and its level and shows the race screen. A respawn is a restart of the
	// same track, so it begins straight away with a fresh mission.
	public void startGame(Transform engineTransform, DataTypes.Tracks track, bool respawn)
	{
		if (_gameEngine != null)
		{
			closeGame(false);
		}

		currentLevel = track;
		Time.timeScale = 1;

		_engineClosedWhileStarting = false;
		_startingEngine = true;
		GE_GameEngine engine = addSubSystemFromPrefab<GE_GameEngine>(engineTransform);
		_startingEngine = false;

		if (engine == null)
		{
			return;
		}
		_gameEngine = engine;

		// The engine's init finds no car to drive and already went back to the menus.
		if (_engineClosedWhileStarting)
		{
			closeGame(false);
			return;
		}

		_gameEngine._currentMode = ENGINE_MODE.gameplay;
		_gameEngine.setLevel(track);
		_gameEngine.SetQualitySettings();
		// The game-over count-up starts from the balance this run began with.
		GE_GameSettings.coinsPreAddition = GE_GameSettings.numCoins;

		// The race screen is rebuilt for every run, also when it is already showing.
		MGUIScreenBase screen = MGMenuSystem.instance.getCurrentScreen();
		if (screen is UI_Screen_Gameplay && screen.isOpen)
		{
			screen.closeScreen();
		}
		MGMenuSystem.instance.openUIScreen<UI_Screen_Gameplay>();

		if (respawn)
		{
			_gameEngine.setAsRespawn();
		}
	}

	// The car drives in from behind the start line before the race begins.
	public void setIntro()
	{
		if (_gameEngine != null)
		{
			_gameEngine.setIntroMode();
		}
	}

	// Removes the engine. endRun: the run is over and the menus follow (its music stops);
	// false is a restart. openMenu: also opens the main menu (exit to menu).
	public void closeGame(bool openMenu, bool endRun = false)
	{
		Time.timeScale = 1;

		if (_startingEngine)
		{
			_engineClosedWhileStarting = true;
		}

		if (_gameEngine != null)
		{
			removeSubSystem(_gameEngine);
			_gameEngine = null;
		}

		if (endRun && MGSoundManager.instance != null)
		{
			MGSoundManager.instance.stopMusic();
		}

		if (openMenu)
		{
			MGMenuSystem.instance.openUIScreen<UI_Screen_MainMenu>();
		}
	}

	// A focus loss during a run is followed by the engine's count-in when the game comes back.
	private void OnApplicationFocus(bool hasFocus)
	{
		handleFocus(hasFocus);
	}

	private void OnApplicationPause(bool isPaused)
	{
		handleFocus(!isPaused);
	}

	private void handleFocus(bool hasFocus)
	{
		if (!hasFocus)
		{
			_lostFocus = true;
			return;
		}

		if (_lostFocus && _gameEngine != null)
		{
			_gameEngine.setFocusLossRestore();
		}
		_lostFocus = false;
	}

	#endregion

	#region daily rewards

	// On the way to the first main menu of a session the daily rewards come first when a new
	// reward day has been reached; that day is paid then.
	private void checkDailyRewards()
	{
		if (_dailyRewardsChecked || hasVisitedMainMenu)
		{
			return;
		}
		if (!(MGMenuSystem.instance.getCurrentScreen() is UI_Screen_Loading) || UI_Screen_Loading.followUpScreen != typeof(UI_Screen_MainMenu))
		{
			return;
		}
		_dailyRewardsChecked = true;

		// A streak ends when the last check-in is a day old; a new one starts now.
		if (MGLocalStorage.getString("dailyRewardsCheckin", string.Empty) != string.Empty && GE_GameSettings.timeSinceDailyLastRewardsCheckin.TotalHours >= 24)
		{
			GE_GameSettings.resetDailyRewardsAnchorPoint();
		}

		int days = Mathf.Min(GE_GameSettings.GetDaysSinceLastPlayed(), 6);
		if (days < 1 || days <= MGLocalStorage.getInt("dailyRewardSequence", 0))
		{
			GE_GameSettings.updateDailyRewardsCheckin();
			return;
		}

		GE_GameSettings.giveDailyReward(days);
		// The rewards screen commits the check-in and leads on to the main menu.
		UI_Screen_Loading.followUpScreen = typeof(UI_Screen_DailyRewards);
	}

	#endregion

	#region data

	// The store reports each product it finds owned at start-up; it is kept as bought.
	private static void handlePurchasesRestored(IAP_GENERIC_STATE state, string productID)
	{
		if (state == IAP_GENERIC_STATE.succeeded)
		{
			GE_GameSettings.setItemPurchaseded(productID);
		}
	}

	// No cloud save here: the flag has no reader.
	public void flagCloudSaveRequired()
	{
	}

	// How many runs of car stats are gathered before they are reported; 0 gathers none.
	public void setCarDataInterval(int interval)
	{
		_carDataInterval = interval;
	}

	public void addCarStatsData(string carId, int dist)
	{
		if (_carDataInterval <= 0)
		{
			return;
		}

		CarStat stat = new CarStat();
		stat.carID = carId;
		stat.distance = dist;
		_carStats.Add(stat);

		if (_carStats.Count >= _carDataInterval)
		{
			string report = "car stats:";
			foreach (CarStat s in _carStats)
			{
				report += " " + s.carID + "=" + s.distance;
			}
			Debug.Log(report);
			_carStats.Clear();
		}
	}

	// Fetches url; the response body (empty on error) is in GETPOSTResults when onComplete runs.
	public void GET(string url, Action onComplete)
	{
		StartCoroutine(doGET(url, onComplete));
	}

	private IEnumerator doGET(string url, Action onComplete)
	{
		WWW www = new WWW(url);
		yield return www;

		GETPOSTResults = www.error == null ? www.text : string.Empty;
		if (onComplete != null)
		{
			onComplete();
		}
	}

	#endregion
}
