/*
 * Exercises the daily rewards, the main menu's routes, Settings, languages, stats, About,
 * notification prompts and the save. Each test restarts the game on the same save and works the
 * screens with taps, keys and typed codes. restartToMenu reboots with optional pref changes and
 * waits for the main menu, and restartAndTypeTutorialCode builds on it to reach Settings and enter
 * a code. Checks read GE_GameSettings, MGLocalStorage, screen texts, private fields and the log,
 * which records opened URLs, toasts and scheduled notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Daily rewards, main menu and Play, settings, languages, stats, about, notifications and the save.
[Collection("engine")]
public class MenuTests
{
	/// <summary>
	/// Pref callback that sets up a returning player driving TsubomashiEMO.
	/// </summary>
	static void played(string prefs)
	{
		Play.returningPlayer("TsubomashiEMO");
	}

	static UI_Screen_MainMenu restartToMenu(Action<string> prefs = null)
	{
		// The pref changes are applied to the existing save as part of the restart, before the
		// menu is waited for.
		Play.restart(true, prefs);
		Play.frames(1);
		return Play.waitFor<UI_Screen_MainMenu>();
	}

	static void tap(MGUIInteraction i)
	{
		Play.tap(Play.screen.screenCamera.WorldToScreenPoint(i.collider.bounds.center));
	}

	// The Settings toggles from the top: music, sound, flip controls, graphics, language.
	static List<MGUIInteraction> toggles()
	{
		// Sorted by descending y, so index 0 is the top toggle; the tests pick toggles by these
		// indices, language being index 4.
		return Play.buttons().Where(i => i.parentObj.name.Contains("gToggleBtn")).OrderByDescending(i => i.collider.bounds.center.y).ToList();
	}

	static string label(string field)
	{
		return Play.field<MGTextField>(Play.screen, field).uText.text;
	}

	static void typeCode(string code)
	{
		Play.tapButton(GE_CopyDeck.EnterCode);
		EngineHost.TypeText(code);
		// Two frames for the typed code to take effect before the caller checks the result.
		Play.frames(2);
	}

	// A new start of the player on the same save, then the tutorial code typed in Settings.
	static void restartAndTypeTutorialCode(Action<string> prefs = null)
	{
		restartToMenu(prefs);
		Play.tapButton("gBtnCog");
		Play.waitFor<UI_Screen_Settings>();
		typeCode("tutorial");
	}

	[Fact]
	public void dailyRewardPaidOnceWithRowsLitByDaysAway()
	{
		Play.start(true, p =>
		{
			// Anchor 26 hours back and last check-in 3 hours back; the asserts expect day 1 to be
			// paid with only its title lit.
			PlayerPrefs.SetString("dailyRewardsAnchor", DateTime.Now.AddHours(-26).ToString());
			PlayerPrefs.SetString("dailyRewardsCheckin", DateTime.Now.AddHours(-3).ToString());
		});
		Play.frames(1);
		Play.waitFor<UI_Screen_DailyRewards>();
		Assert.Equal(GE_GameSettings.dailyRewardDay1, GE_GameSettings.numCoins);
		string[] titles = { GE_CopyDeck.DailyRewardsDay1Title, GE_CopyDeck.DailyRewardsDay2Title, GE_CopyDeck.DailyRewardsDay3Title, GE_CopyDeck.DailyRewardsDay4Title, GE_CopyDeck.DailyRewardsDay5Title, GE_CopyDeck.DailyRewardsDay6Title };
		// A title counts as lit when its colour's r + g + b is 0, that is black.
		List<string> lit = Play.screen.GetComponentsInChildren<MGTextField>().Where(t => titles.Contains(t.uText.text) && t.uText.color.r + t.uText.color.g + t.uText.color.b == 0).Select(t => t.uText.text).ToList();
		Assert.Equal(titles.Take(1), lit);
		Play.tapButton("COOL! ONWARD!");
		Play.waitFor<UI_Screen_MainMenu>();

		// Back on the same day: nothing more is paid and the menu comes straight away.
		restartToMenu();
		// The log must show no daily rewards screen on the second start.
		Assert.DoesNotContain("UI_Screen_DailyRewards", Play.log.ToString());
		Assert.Equal(GE_GameSettings.dailyRewardDay1, GE_GameSettings.numCoins);
	}

	// The sixth day gives the daily-reward car the first time, coins after that.
	[Fact]
	public void sixthDayGivesTheRewardCarOnce()
	{
		Play.start(true, p =>
		{
			// 150 hours from the anchor lands on the sixth day: it pays no coins and sets the
			// reward car's special unlock instead.
			PlayerPrefs.SetString("dailyRewardsAnchor", DateTime.Now.AddHours(-150).ToString());
			PlayerPrefs.SetString("dailyRewardsCheckin", DateTime.Now.AddHours(-3).ToString());
		});
		Play.frames(1);
		Play.waitFor<UI_Screen_DailyRewards>();
		Assert.Equal(0, GE_GameSettings.numCoins);
		Assert.True(GE_GameSettings.specialCarUnlocked(Data.Cars.CowboySnowboy.specialUnlockID));

		// Another day-6 reward still pays nothing; only once dailyRewardSequence is 5 does it pay
		// dailyRewardDay6.
		GE_GameSettings.giveDailyReward(6);
		Assert.Equal(0, GE_GameSettings.numCoins);
		PlayerPrefs.SetInt("dailyRewardSequence", 5);
		GE_GameSettings.giveDailyReward(6);
		Assert.Equal(GE_GameSettings.dailyRewardDay6, GE_GameSettings.numCoins);
	}

	[Fact]
	public void mainMenuShowsSelectedCarBulletinAndLinks()
	{
		// Also points the engine at a server folder that turns on showFailyBrakesButton, whose
		// link is checked below.
		UI_Screen_MainMenu m = Play.menu(p => { played(p); EngineHost.serverFolder = StartupTests.server("showFailyBrakesButton", "true"); });
		Assert.Equal("TsubomashiEMO", Play.field<GE_PlayerCar>(m, "car").carDataID);
		Assert.Contains("Welcome back, driver", Play.texts());
		Play.tapButton("gBtnTrophy");
		Play.waitFor<UI_Screen_GameSocial>();
		Play.tapButton("gBtnBack");
		Play.tapButton("gBtnCog");
		Play.waitFor<UI_Screen_Settings>();
		Play.tapButton("gBtnBack");
		Play.tapButton("gBtnAbout");
		Play.waitFor<UI_Screen_About>();
		Play.tapButton("gBtnBack");
		Play.waitFor<UI_Screen_MainMenu>();

		Play.tapButton(GE_CopyDeck.ViewMoreCALVAVEXGames);
		// The square button that carries no text label.
		tap(Play.buttons().First(i => i.parentObj.name.Contains("gSquareBtn") && i.parentObj.GetComponentInChildren<MGTextField>() == null));
		Play.tapButton("gBtnTrailer");
		string log = Play.log.ToString();
		Assert.Contains("OpenURL: http://www.studio.example/games", log);
		Assert.Contains("OpenURL: " + GE_GameSettings.failyBrakesURLAndroid, log);
		Assert.Contains("OpenURL: " + GE_GameSettings.tutorialVideoURL, log);

		// Escape on the main menu asks the host to quit.
		EngineHost.KeyDown(KeyCode.Escape);
		Play.frames(1);
		EngineHost.KeyUp(KeyCode.Escape);
		Assert.True(EngineHost.quitRequested);
	}

	// Play: the first car's reveal, then the tutorial, then (in the Santa season) the Santa car, then level select.
	[Fact]
	public void playRoutesByProgress()
	{
		Play.menu();
		Play.tapButton("gBtnplayBase");
		Play.waitFor<UI_Screen_CarSelect>();
		Play.wait(1);
		Assert.Equal(1, MGLocalStorage.getInt("didUnlockFirstCar"));
		Assert.True(GE_GameSettings.isCarOwned(GE_GameSettings.selectedCar));

		// A second start without hasPlayedTutorial: Play goes straight into the tutorial.
		restartToMenu();
		Play.tapButton("gBtnplayBase");
		Play.waitFor<UI_Screen_Gameplay>();
		Assert.Equal(Data.Tracks.tutorial, GE_Main.instance.currentLevel);

		restartToMenu(p => PlayerPrefs.SetInt("hasPlayedTutorial", 1));
		Play.tapButton("gBtnplayBase");
		DateTime now = DateTime.Now;
		// Santa season here is all of December and January 1 to 3; outside it Play goes straight
		// to level select.
		if (now.Month == 12 || (now.Month == 1 && now.Day <= 3))
		{
			Play.waitFor<UI_Screen_CarSelect>();
			Assert.True(GE_GameSettings.isCarOwned("Santa"));
			Assert.Equal("Santa", GE_GameSettings.selectedCar);
			restartToMenu();
			Play.tapButton("gBtnplayBase");
		}
		Play.waitFor<UI_Screen_LevelSelect>();
	}

	[Fact]
	public void settingsAreKeptAfterRestart()
	{
		Play.menu();
		Play.tapButton("gBtnCog");
		Play.waitFor<UI_Screen_Settings>();
		Vector3 slider = Play.screen.screenCamera.WorldToScreenPoint(Play.buttons().First(i => i.parentObj.name.Contains("gSliderBase")).collider.bounds.center);
		// Dragging the slider 300 pixels right must raise the saved sensitivity above 0.75.
		Play.drag(slider, slider + new Vector3(300, 0, 0));
		Assert.True(MGLocalStorage.getFloat("steerSensitivity") > 0.75f);
		string steering = Play.field<MGSliderBar>(Play.screen, "_turnSensitivity").sliderLabel.uText.text;
		Assert.NotEqual(GE_CopyDeck.SteerSensitivity + ": " + GE_CopyDeck.SliderNormal, steering);
		List<MGUIInteraction> t = toggles();
		// Taps the first four toggles: music, sound, flip controls and graphics.
		for (int i = 0; i < 4; i++) tap(t[i]);
		Assert.False(Play.field<AudioSource>(MGSoundManager.instance, "_music").isPlaying);
		Assert.Equal(0f, MGSoundManager.instance._audioSoundVolume);
		Play.tapButton("gBtnBack");
		Play.waitFor<UI_Screen_MainMenu>();

		restartToMenu();
		Assert.False(Play.field<AudioSource>(MGSoundManager.instance, "_music").isPlaying);
		Assert.Equal(0f, MGSoundManager.instance._audioSoundVolume);
		// One tap of the graphics toggle leaves PERFORMANCE_MED after the restart.
		Assert.Equal(GE_GameSettings.PERFORMANCE_MED, GE_GameSettings.performanceLevel);
		Play.tapButton("gBtnCog");
		Play.waitFor<UI_Screen_Settings>();
		Assert.Equal(steering, Play.field<MGSliderBar>(Play.screen, "_turnSensitivity").sliderLabel.uText.text);
		Assert.Equal(new[] { GE_CopyDeck.Off, GE_CopyDeck.Off, GE_CopyDeck.On, GE_CopyDeck.GraphicsQualityMed }, new[] { label("_tmLabel"), label("_tsfxLabel"), label("_tctrlLabel"), label("_tQualityLabel") });
	}

	[Fact]
	public void settingsCodesUnlockCarOrStartTutorialAndWrongCodeIsRefused()
	{
		Play.menu(played);
		Play.tapButton("gBtnCog");
		Play.waitFor<UI_Screen_Settings>();
		// The D key submits no code in a player build.
		EngineHost.KeyDown(KeyCode.D);
		Play.frames(1);
		EngineHost.KeyUp(KeyCode.D);
		Play.wait(1);
		Assert.DoesNotContain("Toast: " + GE_CopyDeck.CarCodeFail, Play.log.ToString());
		Assert.IsType<UI_Screen_Settings>(Play.screen);
		Assert.Equal("TsubomashiEMO", GE_GameSettings.selectedCar);
		// An unknown code shows the failure toast and stays in Settings.
		typeCode("nocar");
		Assert.Contains("Toast: " + GE_CopyDeck.CarCodeFail, Play.log.ToString());
		Assert.IsType<UI_Screen_Settings>(Play.screen);

		// This code unlocks and selects Outatime and opens car select.
		typeCode("FLUX88");
		Play.waitFor<UI_Screen_CarSelect>();
		Play.wait(1);
		Assert.Equal("Outatime", GE_GameSettings.selectedCar);
		Assert.True(GE_GameSettings.isCarOwned("Outatime"));

		restartAndTypeTutorialCode();
		Play.waitFor<UI_Screen_Gameplay>();
		Assert.Equal(Data.Tracks.tutorial, GE_Main.instance.currentLevel);

		// Random, with the car an earlier run picked no longer loaded: a loaded car is picked again.
		restartAndTypeTutorialCode(p => { PlayerPrefs.SetString("selectedCar", "Random"); PlayerPrefs.SetString("randomCarLoaded", "TsubomashiEMO"); });
		Play.waitFor<UI_Screen_Gameplay>();
		Assert.True(GE_GameSettings.isCarOwned(GE_GameEngine.instance.activeCar.carDataID));

		// A saved car the game does not have builds no run: the main menu comes back.
		restartAndTypeTutorialCode(p => PlayerPrefs.SetString("selectedCar", "NoSuchCar"));
		Play.waitFor<UI_Screen_MainMenu>();
	}

	[Fact]
	public void chosenLanguageChangesScreensAndIsKept()
	{
		// The language is a static setting, so finally puts English back for the tests that
		// follow.
		try
		{
			Play.menu();
			Play.tapButton("gBtnCog");
			Play.waitFor<UI_Screen_Settings>();
			tap(toggles()[4]);
			Play.wait(0.5f);
			Assert.Equal("UI_Screen_Languages", Play.screen.GetType().Name);
			// Thirteen language buttons carry an intVal of 0 or more.
			Assert.Equal(13, Play.buttons().Count(i => i.intVal >= 0));
			tap(Play.buttons().First(i => i.intVal == (int)DTranslation.eLanguage.de));
			Play.waitFor<UI_Screen_Settings>();
			Assert.Contains("Musik", Play.texts());
			Assert.Contains("Deutsch", Play.texts());
			Play.tapButton("gBtnBack");
			Play.tapButton("gBtnAbout");
			Play.waitFor<UI_Screen_About>();
			Assert.Contains(Data.copy.info_credits.GetCopy(DTranslation.eLanguage.de), Play.texts());

			restartToMenu();
			Play.tapButton("gBtnCog");
			Play.waitFor<UI_Screen_Settings>();
			Assert.Contains("Musik", Play.texts());
		}
		finally
		{
			DTranslation.language = DTranslation.eLanguage.en;
		}
	}

	[Fact]
	public void statsScreenShowsSavedStatsAndMostUsedCar()
	{
		Play.menu(p =>
		{
			played(p);
			PlayerPrefs.SetString("selectedCar", "WongMobile");
			PlayerPrefs.SetInt("carOwned_WongMobile", 1);
			PlayerPrefs.SetInt("distanceInCarAlltime_WongMobile", 50000);
			PlayerPrefs.SetInt("totalDistance", 123450);
			PlayerPrefs.SetInt("totalDeaths", 10);
			PlayerPrefs.SetInt("totalCoinsAllTime", 4321);
			PlayerPrefs.SetInt("missionNum", 6);
			PlayerPrefs.SetInt("missionsSkipped", 2);
		});
		Play.tapButton("gBtnTrophy");
		Play.waitFor<UI_Screen_GameSocial>();
		List<string> texts = Play.texts();
		// Distances show at a tenth: 123450 as 12,345 and 50000 as 5000. N0 uses the current
		// culture's group separator.
		foreach (string s in new[] { "5/75", "2", 12345.ToString("N0"), "10", 4321.ToString("N0"), 1234.ToString("N0"), "5000" }) Assert.Contains(s, texts);
		Assert.Equal("WongMobile", GE_GameSettings.mostUsedCarID);
		// Tapping the most used car opens car select.
		Play.tapButton("uiCollider_WongMobile");
		Play.waitFor<UI_Screen_CarSelect>();
	}

	[Fact]
	public void aboutShowsVersionCreditsAndLinks()
	{
		Play.menu();
		Play.tapButton("gBtnAbout");
		Play.waitFor<UI_Screen_About>();
		Assert.Contains("v" + GE_Main.instance.vnum, Play.texts());
		Assert.Contains("Avery Lindqvist", Play.texts());
		Play.tapButton("gCALVAVEXLogoTrans");
		Play.tapButton("gBatterie");
		Assert.Contains("OpenURL: http://www.studio.example\n", Play.log.ToString());
		Assert.Contains("OpenURL: http://batterie.com.au/listen", Play.log.ToString());
		// Escape on About goes back to the main menu.
		EngineHost.KeyDown(KeyCode.Escape);
		Play.frames(1);
		EngineHost.KeyUp(KeyCode.Escape);
		Play.waitFor<UI_Screen_MainMenu>();
	}

	// A track reached by total distance is announced before level select. An early tap is ignored.
	[Fact]
	public void newTrackIsAnnouncedBeforeLevelSelect()
	{
		Play.menu(p =>
		{
			played(p);
			// A total distance of 3500 reaches Forest Road, which has not yet been announced.
			PlayerPrefs.SetInt("totalDistance", 3500);
		});
		Play.tapButton("gBtnplayBase");
		Play.waitFor<UI_Screen_Notification>();
		Assert.Equal(new[] { GE_CopyDeck.NewTrackUnlocked, "Forest Road" }, Play.texts());
		// A tap straight away is ignored, and the notice stays until 0.6 s have passed.
		Play.tap(new Vector3(540, 960, 0));
		Assert.IsType<UI_Screen_Notification>(Play.screen);
		Play.wait(0.6f);
		Play.tap(new Vector3(540, 960, 0));
		Play.waitFor<UI_Screen_LevelSelect>();
		Assert.Equal(1, MGLocalStorage.getInt("didNotifyTrackAvailable_forest"));
	}

	// Claiming a free car asks once whether to remind the player; only a yes schedules the reminder.
	[Fact]
	public void freeCarReminderScheduledOnlyWhenAllowed()
	{
		foreach (bool yes in new[] { true, false })
		{
			// The last free car ten minutes ago makes the next one available.
			Play.levelSelect("TsubomashiEMO", p => PlayerPrefs.SetString("lastFreebieDate", DateTime.Now.AddMinutes(-10).ToString()));
			Play.tapButton("gBtnPlayIcon");
			Play.waitFor<UI_Screen_CarSelect>();
			Play.wait(1);
			Play.tapButton("gBtnMedWhite");
			// answerOpen must report true for both answers, showing the reminder question was
			// asked each time.
			Assert.True(AndroidDialog.answerOpen(yes));
			Play.frames(2);
			// Collects the delay in seconds of every scheduled notification from the log.
			List<int> scheduled = Regex.Matches(Play.log.ToString(), "Notification scheduled in (\\d+) s").Select(m => int.Parse(m.Groups[1].Value)).ToList();
			Assert.Equal(yes, MGNotifications.isNotificationsAllowed);
			Assert.Equal(!yes, MGNotifications.deniedNotifications);
			Assert.Equal(yes ? 1 : 0, scheduled.Count);
			// The reminder falls between 29 and 30 minutes, 1740 to 1800 seconds.
			if (yes) Assert.InRange(scheduled[0], 29 * 60, 30 * 60);
		}
	}

	[Fact]
	public void saveDataSurvivesRestartAndResetdataClearsIt()
	{
		Play.menu(played);
		GE_GameSettings.addCoins(500);
		GE_GameSettings.unlockCar("WongMobile");
		GE_GameSettings.selectedCar = "WongMobile";
		GE_GameSettings.setDistanceRecord(4200, Data.Tracks.gymkhana);
		GE_GameSettings.addToTotalDistance(4200);
		MGLocalStorage.setFloat("steerSensitivity", 0.3f);
		// One frame so the changes are saved before the restart.
		Play.frames(1);

		restartToMenu();
		Assert.Equal(500, GE_GameSettings.numCoins);
		Assert.True(GE_GameSettings.isCarOwned("WongMobile"));
		Assert.Equal("WongMobile", GE_GameSettings.selectedCar);
		Assert.Equal(4200, GE_GameSettings.getDistanceRecord(Data.Tracks.gymkhana));
		Assert.Equal(4200, GE_GameSettings.totalDistance);
		Assert.Equal(0.3f, MGLocalStorage.getFloat("steerSensitivity"));
		Assert.True(GE_GameSettings.hasPlayedTutorial);

		Play.tapButton("gBtnCog");
		Play.waitFor<UI_Screen_Settings>();
		// The resetdata code wipes the save; the restart then shows a first-time player.
		typeCode("resetdata");
		restartToMenu();
		Assert.Equal(0, GE_GameSettings.numCoins);
		Assert.False(GE_GameSettings.isCarOwned("WongMobile"));
		Assert.Equal(0, GE_GameSettings.getDistanceRecord(Data.Tracks.gymkhana));
		Assert.Equal(0, GE_GameSettings.totalDistance);
		Assert.False(GE_GameSettings.hasPlayedTutorial);
		// Even the first car's reveal is cleared, so Play would show it again.
		Assert.Equal(0, MGLocalStorage.getInt("didUnlockFirstCar"));
	}
}
