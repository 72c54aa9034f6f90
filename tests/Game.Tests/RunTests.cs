using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Coins, missions, the crash, the end of a run, pause and the replay, played like a person.
[Collection("engine")]
public class RunTests
{
	// Drives as a person does: a finger held low on the screen and moved sideways to aim at the middle
	// of the road ahead, until the time is up, the car is gone or done() says so.
	static void drive(float seconds, Func<bool> done = null)
	{
		GE_GameEngine e = GE_GameEngine.instance;
		EngineHost.MouseDown(540, 300);
		Play.frames(1);
		for (int f = 0; f < seconds * 60 && e.activeCar != null && !e.activeCar.isDead && (done == null || !done()); f++)
		{
			Transform car = e.activeCar.transform;
			Vector3 v = e.activeCar.velocity;
			float heading = v.magnitude > 0.05f ? Mathf.Atan2(v.x, v.z) * Mathf.Rad2Deg : car.eulerAngles.y;
			Vector3 dir = Quaternion.Euler(0, heading, 0) * Vector3.forward;
			List<Vector3> line = Play.roadLine();
			int at = line.FindIndex(p => Vector3.Dot(p - car.position, dir) > 12 + 10 * v.magnitude);
			Vector3 target = line[at];
			Vector3 to = target - car.position;
			float err = Play.deltaAngle(heading, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg);
			float want = Play.deltaAngle(car.eulerAngles.y, heading + err * 2);
			EngineHost.MouseMove(540 - Mathf.Clamp(want * 2, -300, 300), 300);
			Play.frames(1);
		}
		EngineHost.MouseUp(540, 300);
		Play.frames(1);
	}

	// A touch starts the car (after a restart it waits for one); holding one arrow key steers into a barrier.
	static void crash()
	{
		GE_PlayerCar car = GE_GameEngine.instance.activeCar;
		Play.tap(new Vector3(540, 300, 0));
		EngineHost.KeyDown(KeyCode.RightArrow);
		Play.waitForCrash(car);
		EngineHost.KeyUp(KeyCode.RightArrow);
	}

	// Game over, tapping on past a new track's notice and skipping the double-coins offer (a tap low
	// on the screen) when they come first.
	static UI_Screen_Gameover toGameover()
	{
		for (int i = 0; i < 150 && !(Play.screen is UI_Screen_Gameover); i++)
		{
			Play.wait(0.1f);
			if (Play.screen is UI_Screen_DoubleCoins || Play.screen is UI_Screen_Notification)
			{
				Play.wait(0.6f);
				Play.tap(new Vector3(540, 200, 0));
			}
		}
		return Play.waitFor<UI_Screen_Gameover>();
	}

	static string text(string field)
	{
		return Play.field<MGTextField>(Play.screen, field).uText.text;
	}

	[Fact]
	public void coinsAreCollectedInCombosWithADistanceBonusAndThePiggybankDoubles()
	{
		GE_GameEngine e = Play.run("WongMobile", p => PlayerPrefs.SetInt("hasPurchasedIAP_piggybank", 1));
		int bestCombo = 0;
		string bonus = null;
		GE_Coin[] seen = new GE_Coin[0];
		int again = -1;
		drive(150, () =>
		{
			// A coin touched again just after its pickup (by the car's second collider) is not counted twice.
			GE_Coin taken = seen.FirstOrDefault(c => !c.gameObject.activeSelf);
			if (taken != null && again < 0)
			{
				int coins = e.getNumCoinsCollected();
				e.activeCar.trigger(taken.GetComponentInChildren<Collider>(true));
				again = e.getNumCoinsCollected() - coins;
			}
			seen = UnityEngine.Object.FindObjectsOfType<GE_Coin>();
			if (Play.field<MGTextField>(Play.screen, "_comboText").visible) bestCombo = Math.Max(bestCombo, int.Parse(text("_comboText").Substring(1)));
			if (text("_noticeText").Contains(GE_CopyDeck.DistanceBonus)) bonus = text("_noticeText") + " " + text("_noticeSubText");
			return bonus != null && e.getPlayerDist() > 5300;
		});
		Assert.Equal("500 " + GE_CopyDeck.DistanceBonus + " +50", bonus);
		Assert.True(bestCombo >= 2, "combo " + bestCombo);
		Assert.True(e.getNumCoinsCollected() > 60 && e.getNumCoinsCollected() % 2 == 0, "coins " + e.getNumCoinsCollected());
		Assert.Equal(e.getNumCoinsCollected().ToString("n0"), text("_coinsText"));

		Assert.Equal(0, again);
	}

	[Fact]
	public void aCrashKillsTheCarAndKeepsTheDistanceRecordTotalsAndAchievements()
	{
		GE_GameEngine e = Play.run("WongMobile", p => PlayerPrefs.SetInt("totalDeaths", 99));
		Play.waitForMode(ENGINE_MODE.gameplay);
		GE_PlayerCar car = e.activeCar;

		// A harmless object in the way (a decal, a cone's trigger) does not kill the car.
		GameObject cone = new GameObject("cone");
		cone.layer = LayerMask.NameToLayer("harmless");
		cone.AddComponent<BoxCollider>().size = new Vector3(4, 4, 4);
		cone.transform.position = car.colliderObj.transform.position + car.transform.forward * 6;
		Play.wait(0.5f);
		Assert.False(car.isDead);
		UnityEngine.Object.Destroy(cone);

		drive(3);
		crash();
		int dist = PlayerPrefs.GetInt("distanceRecord_gymkhana");
		Assert.True(dist > 0 && dist == e.getPlayerDist());
		Assert.Contains("colliderName: barrier", Play.log.ToString());
		Assert.False(e.carAlive);
		Assert.True(car.hullGibs.activeSelf && car.mechanicalGibs.activeSelf);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<GE_CarBoom>());
		Assert.NotNull(e.ragdoll);
		Assert.Equal(dist, PlayerPrefs.GetInt("totalDistance"));
		Assert.Equal(100, PlayerPrefs.GetInt("totalDeaths"));
		Assert.Equal(dist, PlayerPrefs.GetInt("distanceInCar_WongMobile"));
		Assert.Contains("submit score > id: best_gymkhana score: " + GE_GameSettings.divideDistanceValue(dist), Play.log.ToString());
		List<QueuedAchievement> ach = (List<QueuedAchievement>)typeof(MGGameServices).GetField("_queuedAchievements", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
		Assert.Contains(ach, a => a.id == Data.achievement.crash_100.ToString());

		// A pause while the driver flies holds until it is resumed.
		Play.tapButton("gBtnBack");
		Play.wait(1);
		Assert.Equal(0, Time.timeScale);
		Play.tapButton("gPauseGraphic");

		// Game over follows the crash; a second run that falls short keeps the record.
		toGameover();
		Play.tapButton("gBtnplayBase");
		Play.waitFor<UI_Screen_Gameplay>();
		Assert.True(e != GE_GameEngine.instance);
		crash();
		Assert.Equal(dist, PlayerPrefs.GetInt("distanceRecord_gymkhana"));
		Assert.True(PlayerPrefs.GetInt("totalDistance") < dist * 2);
		Assert.Equal(101, PlayerPrefs.GetInt("totalDeaths"));
	}

	[Fact]
	public void afterTheRunDoubleCoinsByVideoThenGameOverWithItsButtons()
	{
		GE_GameEngine e = Play.run("WongMobile", p => PlayerPrefs.SetInt("numCoins", 113));
		drive(60, () => e.getNumCoinsCollected() >= 5);
		crash();
		int coins = e.getNumCoinsTotal();
		Play.waitFor<UI_Screen_DoubleCoins>(10);

		// A tap in the first moment is taken as an accident and ignored.
		Play.tap(new Vector3(700, 1700, 0));
		Assert.IsType<UI_Screen_DoubleCoins>(Play.screen);
		Play.wait(0.5f);
		Play.tapButton("gBtnMiniBlack");
		UI_Screen_Gameover over = Play.waitFor<UI_Screen_Gameover>(10);
		Assert.Contains("FINISHED WATCHING AD? True", Play.log.ToString());
		// The count-up starts from the balance the run began with.
		Assert.Equal(113 + coins * 2, PlayerPrefs.GetInt("numCoins"));
		Assert.Contains("113", Play.texts());
		Assert.Contains("+" + coins * 2, Play.texts());
		Assert.True(Play.field<MGBaseObject>(over, "_recordBase").visible);
		Assert.Contains(GE_CopyDeck.NewRecord.ToUpper(), Play.texts());
		Assert.Equal(2, Play.texts().Count(t => t == e.getDisplayPlayerDist().ToString("n0")));
		// One coin moves every 0.15 s (ten frames).
		Play.wait(2.5f + coins * 2 / 6f);
		Assert.Contains((113 + coins * 2).ToString("n0"), Play.texts());
		Assert.DoesNotContain("+1", Play.texts());

		// Restart: a new run on the same track; a crash without coins goes straight to game over, no record.
		Play.tapButton("gBtnplayBase");
		Play.waitFor<UI_Screen_Gameplay>();
		Assert.True(e != GE_GameEngine.instance);
		Assert.Equal(Data.Tracks.gymkhana, GE_GameEngine.instance.level);
		crash();
		over = Play.waitFor<UI_Screen_Gameover>(10);
		Assert.False(Play.field<MGBaseObject>(over, "_recordBase").visible);

		// Customise -> the garage, back -> level select; a run and Home -> the main menu.
		Play.tapButton("gIconCustomizeGameover");
		Play.waitFor<UI_Screen_CarSelect>(10);
		Play.tapButton("gBtnBack");
		Play.waitFor<UI_Screen_LevelSelect>();
		Play.tapButton("Gymkhana");
		Play.waitFor<UI_Screen_Gameplay>();
		crash();
		Play.waitFor<UI_Screen_Gameover>(10);
		Play.tapButton("gIconGameOverHome");
		Play.waitFor<UI_Screen_MainMenu>();
		Assert.Null(UnityEngine.Object.FindObjectsOfType<GE_GameEngine>().FirstOrDefault());

		// A rewarded video that no screen waits for opens, rewards and closes without an error.
		GE_Advertising.Instance.ShowRewardVideo();
		Play.frames(4);
		Assert.Contains("IronSource: Reward Ad CLOSED", Play.log.ToString());
	}

	[Fact]
	public void aRunThatReachesANewTrackShowsItsNotificationBeforeGameOver()
	{
		Play.run("WongMobile", p => PlayerPrefs.SetInt("totalDistance", 2999));
		crash();
		Play.waitFor<UI_Screen_Notification>(10);
		Assert.Contains(Data.copy[Data.Tracks.forest.levelNameCopy].ToString(), string.Join(" ", Play.texts()));
		Play.wait(1);
		Play.tap(new Vector3(540, 960, 0));
		Play.waitFor<UI_Screen_Gameover>(10);
	}

	[Fact]
	public void pauseResumeExitAndTheCountdownAfterFocusReturns()
	{
		GE_GameEngine e = Play.run("WongMobile");

		// Back during the intro drive is ignored.
		Play.tapButton("gBtnBack");
		Assert.False(e.isPaused);
		Play.waitForMode(ENGINE_MODE.gameplay);
		Play.tapButton("gBtnBack");
		Assert.True(e.isPaused);
		float z = e.activeCar.transform.position.z;
		Play.wait(1);
		Assert.Equal(z, e.activeCar.transform.position.z);
		Assert.Equal(0, Time.timeScale);
		Play.tapButton("gPauseGraphic");
		Assert.False(e.isPaused);
		Play.wait(0.5f);
		Assert.True(e.activeCar.transform.position.z > z + 5);

		EngineHost.SetFocus(false);
		Play.frames(1);
		EngineHost.SetFocus(true);
		List<string> count = new List<string>();
		for (int i = 0; i < 150; i++)
		{
			Play.frames(1);
			MGTextField t = UI_Screen_Gameplay.instance.restoreFocusCountInTimer;
			if (t != null && t.uText != null && (count.Count == 0 || count.Last() != t.uText.text)) count.Add(t.uText.text);
			if (i == 30) Assert.Equal(0.001f, Time.timeScale);
		}
		Assert.Equal(new[] { "3", "2", "1", "DRIVE" }, count);
		Play.wait(2);
		Assert.Equal(1, Time.timeScale);

		Play.tapButton("gBtnBack");
		Play.tapButton("gIconGameOverHome");
		Play.waitFor<UI_Screen_MainMenu>();
		Assert.Contains("Analytics: event Level/Quit", Play.log.ToString());
	}

	[Fact]
	public void missionsCountOnRestartedRunsAndPayTheirRewardOnce()
	{
		// Mission 6: collect 14 coins in one run, reward 20 + 3 * 5.
		GE_GameEngine e = Play.run("WongMobile", p => PlayerPrefs.SetInt("missionNum", 6));
		drive(30, () => e.getNumCoinsCollected() >= 14);
		Assert.False(Play.field<MGTextField>(Play.screen, "_missionText").visible);
		Assert.DoesNotContain("mission passed", Play.log.ToString());
		crash();
		toGameover();
		int banked = PlayerPrefs.GetInt("numCoins");

		Play.tapButton("gBtnplayBase");
		Play.waitFor<UI_Screen_Gameplay>();
		Play.wait(0.2f);
		Assert.Equal(GE_CopyDeck.Mission + " 6: Collect 14 coins in one run", text("_missionText"));
		Assert.Equal(GE_CopyDeck.Reward + " 35", text("_rewardText"));
		e = GE_GameEngine.instance;
		string notice = null;
		drive(60, () =>
		{
			if (notice == null && Play.field<MGTextField>(Play.screen, "_noticeText").visible) notice = text("_noticeText") + " / " + text("_noticeSubText");
			return e.getNumCoinsCollected() >= 20;
		});
		Assert.Equal(GE_CopyDeck.Mission + " 6 " + GE_CopyDeck.Complete + " / " + GE_CopyDeck.Reward + " +35", notice);
		Assert.Equal(7, PlayerPrefs.GetInt("missionNum"));
		Assert.Equal(35, e.getNumCoinsFromMission());
		Assert.Single(Play.log.ToString().Split('\n').Where(l => l == "mission passed"));
		crash();
		int coins = e.getNumCoinsTotal();
		Assert.Equal(e.getNumCoinsCollected() + 35, coins);
		toGameover();
		Assert.Equal(banked + coins, PlayerPrefs.GetInt("numCoins"));
	}

	[Fact]
	public void replayFromGameOverScrubsOrbitsZoomsAndSharesAPhoto()
	{
		GE_GameEngine e = Play.run("WongMobile");
		drive(5);
		crash();
		toGameover();
		Play.tapButton("gIconGameOverShare_android");
		UI_Screen_Replay r = Play.waitFor<UI_Screen_Replay>(10);
		Assert.Equal(1, PlayerPrefs.GetInt("hasUsedReplay"));
		// The scaled share button, its sprite swapped, keeps the size it is drawn at.
		MGBaseObject share = Play.field<MGBaseObject>(r, "_btnShareConfirm");
		Assert.Equal(share.GetComponent<Renderer>().bounds.size.x, share.w, 1);
		Play.wait(1);
		Assert.Equal(ENGINE_MODE.replay, e.engineMode);
		Assert.NotNull(e.activeCar);

		// Scrubbing along the time bar, past its end: the time stays within the run.
		Vector3 bar = Play.screenPoint(Play.field<MGBaseObject>(r, "_timeBar"));
		Play.drag(bar, bar - new Vector3(300, 0, 0));
		Assert.True(r.targetTime < 0.1f && r.targetTime >= 0);
		Play.wait(0.5f);
		Assert.True(r.currentTime < 0.1f);
		Play.drag(bar, bar + new Vector3(1000, 0, 0));
		Assert.Equal(1f, r.targetTime);

		// Dragging above orbits and raises the camera and stops the automatic orbit; the wheel zooms.
		float orbit = e.replayOrbitAdjustTarget;
		Play.drag(new Vector3(300, 1200, 0), new Vector3(700, 1100, 0));
		Assert.False(Play.field<bool>(r, "_doAutoOrbit"));
		Assert.True(Mathf.Abs(e.replayOrbitAdjustTarget - orbit) > 0.2f);
		Assert.NotEqual(0, e.replayCamHeightAdjustTarget);
		float zoom = e.replayCamZoomAdjust;
		EngineHost.Scroll(2);
		Play.frames(2);
		Assert.True(e.replayCamZoomAdjust > zoom);

		// Share: the photo with a line of text goes to the share sheet, then the thanks screen, then game over.
		Play.tapButton("btnShare");
		Play.wait(0.5f);
		Assert.Contains("SHARED MESSAGE: ", Play.log.ToString());
		Play.waitFor<UI_Screen_DidShare>(5);
		Play.wait(0.5f);
		Play.tap(new Vector3(540, 960, 0));
		Play.waitFor<UI_Screen_Gameover>();
	}

	// A cumulative goal is the next whole step above the running total (a total within half a step
	// of it gets half a step more): mission 1 steps by 5000 units, 500 m on display.
	[Fact]
	public void cumulativeMissionGoalIsTheNextStepAboveTheTotal()
	{
		Play.start(true, p => PlayerPrefs.SetInt("totalDistance", 5500));
		Play.frames(1);
		Assert.Equal("Drive 1,000 m in total (550)", GE_GameSettings.getCurrentMission().getDescription());
	}
}
