/*
 * Drives the level select, run start, tutorial, steering and track streaming through simulated
 * taps, drags, key presses and frame steps, then checks engine state, saved prefs, screen texts
 * and the log. Each test builds its own engine through the Play helpers, so GE_GameEngine.instance
 * is read afresh after every run or restart. roadAhead projects the car onto Play.roadLine and
 * returns a point further along it. drive steers a held finger toward whatever point its target
 * callback returns on each frame. pieces reads the current level's private track list so tests can
 * watch the track grow and be cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Level select, starting a run, the tutorial, driving and the endless track.
[Collection("engine")]
public class LevelTests
{
	static List<GE_TrackPiece> pieces()
	{
		// Called afresh each time rather than cached, because the level and its list belong to
		// whichever engine is current.
		return Play.field<List<GE_TrackPiece>>(GE_GameEngine.instance.currentLevel, "_trackPieces");
	}

	// The point 15 units further along the road than the car, moved sideways (to the right) by side.
	static Vector3 roadAhead(float side)
	{
		// Needs a road line of at least two points, since the result is built from line[seg + 1].
		Vector3 car = GE_GameEngine.instance.activeCar.transform.position;
		List<Vector3> line = Play.roadLine();
		int seg = 0;
		float best = float.MaxValue, along = 0;
		for (int i = 0; i < line.Count - 1; i++)
		{
			Vector3 d = line[i + 1] - line[i];
			// t is the car's projection onto segment i as a fraction of its length, clamped so a
			// car before or past the segment snaps to its nearer end.
			float t = Mathf.Clamp01(Vector3.Dot(car - line[i], d) / d.sqrMagnitude);
			// Squared distance to that closest point, enough for comparing segments without a
			// square root.
			float dist = (line[i] + d * t - car).sqrMagnitude;
			if (dist < best)
			{
				best = dist;
				seg = i;
				// along is the distance from line[seg] to the car's foot point plus the 15-unit
				// lookahead; a car at t 0.4 on a 50-unit segment gives 20 + 15 = 35.
				along = t * d.magnitude + 15;
			}
		}
		// Carries the lookahead into later segments: with along 35 and a 30-unit segment it moves
		// on with 5 left. It stops at the second-last point so seg + 1 stays in range, so near the
		// line's end the point is extended along the last segment.
		while (seg < line.Count - 2 && along > (line[seg + 1] - line[seg]).magnitude)
		{
			along -= (line[seg + 1] - line[seg]).magnitude;
			seg++;
		}
		Vector3 dir = (line[seg + 1] - line[seg]).normalized;
		// (dir.z, 0, -dir.x) is dir turned a quarter turn to the right seen from above: forward +z
		// gives +x. A negative side therefore moves the point left.
		return line[seg] + dir * along + new Vector3(dir.z, 0, -dir.x) * side;
	}

	// Drives as a person does: the finger held low on the screen and moved sideways. The game turns
	// the car away from the side the finger moves to, so the finger goes left to turn right.
	static void drive(float seconds, Func<Vector3> target, Func<bool> until = null)
	{
		// Kept so the loop ends when a crash or restart replaces the engine instance.
		GE_GameEngine e = GE_GameEngine.instance;
		EngineHost.MouseDown(540, 300);
		Play.frames(1);
		// Budget is seconds × 60 frames, so 4 seconds allows at most 240. It stops early when the
		// engine changes, the car is gone or dead, or until returns true.
		for (int f = 0; f < seconds * 60 && GE_GameEngine.instance == e && e.activeCar != null && !e.activeCar.isDead && (until == null || !until()); f++)
		{
			Transform car = e.activeCar.transform;
			Vector3 to = target() - car.position;
			// Signed heading error in degrees between the car's yaw and the bearing to the target;
			// Atan2(x, z) measures the bearing from +z, as the yaw does.
			float err = Play.deltaAngle(car.eulerAngles.y, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg);
			// Proportional steering at 1.5 pixels per degree, clamped to 200 either way and
			// subtracted because the finger moves opposite to the turn. An error of 30° puts the
			// finger at 540 - 45 = 495.
			EngineHost.MouseMove(540 - Mathf.Clamp(err * 1.5f, -200, 200), 300);
			Play.frames(1);
		}
		EngineHost.MouseUp(540, 300);
		Play.frames(1);
	}

	static MGTextField text(string s)
	{
		// First throws when no field has exactly this text, which fails the test.
		return Play.screen.GetComponentsInChildren<MGTextField>().First(t => t.uText != null && t.uText.text == s);
	}

	static AudioSource music
	{
		get { return Play.field<AudioSource>(MGSoundManager.instance, "_music"); }
	}

	[Fact]
	public void levelSelectShowsUnlocksRecordsAndTheDaytonaWindow()
	{
		// The asserts below expect stored distances shown at a tenth: 12346 shows as 1,235 and
		// 5000 as 500.
		Play.levelSelect("TsubomashiEMO", p =>
		{
			PlayerPrefs.SetInt("totalDistance", 5000);
			PlayerPrefs.SetInt("didNotifyTrackAvailable_forest", 1);
			PlayerPrefs.SetInt("specialUnlock_retro", 1);
			PlayerPrefs.SetInt("distanceRecord_gymkhana", 12346);
			// Opening two hours from now gives a countdown starting 01:59:.
			PlayerPrefs.SetString("daytonaUnlockTime", DateTime.Now.AddHours(2).ToString());
		});
		List<string> texts = Play.texts();
		Assert.Contains("1,235", texts);
		Assert.Contains("500 / 1,500", texts);
		Assert.Contains("500 / 2,500", texts);
		Assert.Contains("500 / 4,000", texts);
		Assert.Contains(texts, t => t.StartsWith("01:59:"));
		// Takes the first text under each button. Buttons without text and one-character entries
		// are dropped so only the open track names remain, in order.
		string[] open = Play.buttons().Select(b => b.parentObj.GetComponentsInChildren<MGTextField>().Select(t => t.uText.text).FirstOrDefault()).ToArray();
		Assert.Equal(new[] { "Gymkhana", "Forest Road", "Retro" }, open.Where(n => n != null && n.Length > 1).ToArray());

		// A tap on a locked track or on the closed Daytona does nothing.
		Play.tap(Play.screenPoint(text("City").transform.parent));
		Play.tap(Play.screenPoint(text("Daytona").transform.parent));
		Play.wait(1);
		Assert.IsType<UI_Screen_LevelSelect>(Play.screen);

		Play.tapButton("gBtnPlayIcon");
		Play.waitFor<UI_Screen_CarSelect>();
	}

	[Fact]
	public void daytonaInItsWindowStartsTheFixedTrackAndClosesItsWindow()
	{
		// An unlock time one minute in the past puts Daytona inside its window.
		GE_GameEngine e = Play.run("TsubomashiEMO", p => PlayerPrefs.SetString("daytonaUnlockTime", DateTime.Now.AddMinutes(-1).ToString()), "Daytona");
		Assert.Equal("daytona", e.level.id);
		Assert.True(e.currentLevel.fixedTrack);
		// Starting the run uses the window up: the replay count reads 0 and Daytona is no longer
		// available.
		Assert.Equal(0, MGLocalStorage.getInt("daytonaReplays", -1));
		Assert.False(GE_GameSettings.isDaytonaAvailable);
		Play.wait(5);
		// Five seconds in, the fixed track still has one piece, where streamed tracks have ten.
		Assert.Single(pieces());

		// A crash there submits the distance to Daytona's own board.
		Play.tap(new Vector3(540, 300, 0));
		EngineHost.KeyDown(KeyCode.RightArrow);
		Play.waitForCrash(e.activeCar);
		Assert.Contains("SUBMIT SCORE to best_daytona", Play.log.ToString());
	}

	[Fact]
	public void aRunTakesTheGraphicsQualityFromTheSettings()
	{
		// Bit mask of the skybox layer, used to test both cameras' culling masks.
		int skybox = 1 << LayerMask.NameToLayer("skybox");
		foreach (int quality in new[] { GE_GameSettings.PERFORMANCE_LOW, GE_GameSettings.PERFORMANCE_HIGH })
		{
			GE_GameEngine e = Play.run("TsubomashiEMO", p => PlayerPrefs.SetInt("performanceLevel", quality));
			Assert.Equal(quality == GE_GameSettings.PERFORMANCE_LOW ? e.currentLevel.farClipPlaneLow : e.currentLevel.farClipPlaneHigh, e.gameCamera.farClipPlane);
			// The game camera leaves the skybox out, while the separate skybox camera is active
			// and draws it.
			Assert.Equal(0, e.gameCamera.cullingMask & skybox);
			Assert.True(e.skyboxCamera.gameObject.activeInHierarchy && (e.skyboxCamera.cullingMask & skybox) != 0);
		}
	}

	[Fact]
	public void bannerTapLoadsTheLevelAndTheCarDrivesInToTheMusic()
	{
		Play.levelSelect("TsubomashiEMO");
		// A drag that scrolls the list and ends on a banner is not a tap.
		Vector3 banner = Play.screenPoint(text("Gymkhana").transform.parent);
		// A drag from 60 pixels above the banner down onto it must not count as a tap on it.
		Play.drag(banner + new Vector3(0, 60, 0), banner, 4);
		Play.wait(1);
		Assert.IsType<UI_Screen_LevelSelect>(Play.screen);

		Play.tapButton("Gymkhana");
		Assert.IsType<UI_Screen_LevelLoad>(Play.screen);
		Play.waitFor<UI_Screen_Gameplay>(2);
		GE_GameEngine e = GE_GameEngine.instance;
		Assert.IsType<GE_Gymkhana>(e.currentLevel);
		Assert.Equal(ENGINE_MODE.intro, e.engineMode);
		// The car starts far behind the start, below z -100, and drives in during the intro.
		Assert.True(e.activeCar.transform.position.z < -100);
		Assert.False(music.isPlaying);
		Assert.Equal(10, pieces().Count);

		// Polls up to 80 × 0.1 s = 8 s for the intro to end.
		for (int i = 0; i < 80 && e.engineMode == ENGINE_MODE.intro; i++) Play.wait(0.1f);
		Assert.Equal(ENGINE_MODE.gameplay, e.engineMode);
		Assert.True(e.activeCar.visible);
		Assert.True(e.activeCar.transform.position.z > 45);
		Assert.True(music.isPlaying);
		Assert.Equal("td_gameloop", music.clip.name);
	}

	[Fact]
	public void tutorialIsWonByStayingOnTheRoadAndLeavingItStartsTheCountAgain()
	{
		GE_GameEngine e = Play.tutorial();
		Assert.Contains(GE_CopyDeck.DragOrSwipe, Play.texts());
		Play.wait(1);
		Assert.Equal(0, e.activeCar.transform.position.z, 3);

		// Aims 21 units right of the road to leave it, and stops once off the track past z 60.
		drive(4, () => roadAhead(21), () => !e.isOnTrack && e.activeCar.transform.position.z > 60);
		Assert.False(e.isOnTrack);
		Play.frames(1);
		// One frame after leaving the road the remaining count reads 6, so the count has started
		// over.
		Assert.Equal(6, e.tutorialSecondsRemaining);

		// Back to the road's centre line until the tutorial moves past phase 0.
		drive(20, () => roadAhead(0), () => e.tutorialPhase > 0);
		Assert.Equal(1, e.tutorialPhase);
		Play.frames(1);
		Assert.Contains(GE_CopyDeck.TrainingComplete, Play.texts());
		// The tutorial is marked played only once the completion message gives way to the main
		// menu.
		Assert.False(GE_GameSettings.hasPlayedTutorial);
		Play.waitFor<UI_Screen_MainMenu>(4);
		Assert.True(GE_GameSettings.hasPlayedTutorial);
	}

	[Fact]
	public void tutorialCrashRestartsItAndTheWarpCoinOpensTheSpecialTracks()
	{
		GE_GameEngine e = Play.tutorial();
		// Aiming 40 units right of the road is expected to end in a crash within the 10 seconds.
		drive(10, () => roadAhead(40));
		Assert.True(e.activeCar == null || e.activeCar.isDead);
		// After 3.5 s a different engine instance, running the tutorial again, must be in charge.
		Play.wait(3.5f);
		GE_GameEngine again = GE_GameEngine.instance;
		Assert.NotSame(e, again);
		Assert.True(again.isTutorial);
		Assert.IsType<UI_Screen_Gameplay>(Play.screen);

		// Off the road on the right, and into the warp coin once one lies ahead.
		drive(60, () =>
		{
			Vector3 car = again.activeCar.transform.position;
			// A warp piece whose front exit is more than 10 units ahead and whose rear exit is
			// less than 20 ahead is coming up now. Until one is, the car keeps 17 units right of
			// the road.
			GE_TrackPiece warp = pieces().FirstOrDefault(tp => tp.name == "warp" && tp.forwardExit.transform.position.z > car.z + 10 && tp.rearExit.transform.position.z < car.z + 20);
			return warp != null ? warp.transform.Find("warpcoin").position : roadAhead(17);
		}, () => Play.screen is UI_Screen_LevelSelect);
		Assert.IsType<UI_Screen_LevelSelect>(Play.screen);
		foreach (string id in new[] { "forest", "retro", "city", "ice", "desert" })
		{
			Assert.Equal(1, MGLocalStorage.getInt("specialUnlock_" + id, 0));
		}
		Assert.True(GE_GameSettings.hasPlayedTutorial);
		Assert.Contains(Play.log.ToString().Split('\n'), l => l.StartsWith("colliderName: warpcoin"));
	}

	static float yaw
	{
		// Signed heading from 0; the tests read a turn to the left as negative.
		get { return Play.deltaAngle(0, GE_GameEngine.instance.activeCar.transform.eulerAngles.y); }
	}

	// The turn a fresh training run makes while the finger moves dx sideways for a quarter second.
	static float turnAfterDrag(Action<string> prefs, float dx)
	{
		Play.tutorial(prefs);
		EngineHost.MouseDown(540, 300);
		Play.frames(1);
		// Ramps the finger over the first 5 frames, dx/5 per frame (8 px at dx 40), then holds it
		// for 10 more; 15 frames at the 60 per second used by drive is the quarter second.
		for (int f = 1; f <= 15; f++)
		{
			EngineHost.MouseMove(540 + dx * Math.Min(1, f / 5f), 300);
			Play.frames(1);
		}
		return yaw;
	}

	[Fact]
	public void steeringFollowsTheSettingsAndTurnsDriftWithSkidsAndSmoke()
	{
		float plain = turnAfterDrag(null, 40);
		Assert.True(plain < -10, "a drag to the right turns the car left: " + plain);
		Assert.True(GE_GameEngine.instance.activeCar.drift > 0.5f);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<GE_SkidLine>());
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<GE_TrackSmokeParticle>(), p => p.gameObject.activeInHierarchy);

		// With invertSteer 0 the turn must be mirrored: equal and opposite to one decimal place.
		float flipped = turnAfterDrag(p => PlayerPrefs.SetInt("invertSteer", 0), 40);
		Assert.Equal(-plain, flipped, 1);
		// Full sensitivity must turn at least 10 degrees further left than the default.
		float sensitive = turnAfterDrag(p => PlayerPrefs.SetFloat("steerSensitivity", 1), 40);
		Assert.True(sensitive < plain - 10, plain + " vs " + sensitive);

		// A tap of an arrow key turns the car a few degrees the way it says.
		Play.tutorial();
		// The tap starts the run and 30 frames let it settle before the keys are tried.
		Play.tap(new Vector3(540, 300, 0));
		Play.frames(30);
		foreach (KeyCode key in new[] { KeyCode.RightArrow, KeyCode.LeftArrow })
		{
			float before = yaw;
			EngineHost.KeyDown(key);
			Play.frames(1);
			EngineHost.KeyUp(key);
			Play.frames(30);
			// The sign is flipped for the left arrow, so each key must turn the car 2 to 20
			// degrees its own way.
			Assert.InRange((yaw - before) * (key == KeyCode.RightArrow ? 1 : -1), 2f, 20f);
		}
	}

	[Fact]
	public void aPressHighOnTheScreenNeitherStartsNorSteers()
	{
		GE_GameEngine e = Play.tutorial();
		// A drag at y 1500, far above the y 300 the steering tests press at.
		Play.drag(new Vector3(540, 1500, 0), new Vector3(800, 1500, 0));
		Play.wait(0.5f);
		Assert.False(e.firstTouch);
		Assert.Equal(0, yaw);
		Assert.Equal(0, e.activeCar.transform.position.z, 3);
	}

	[Fact]
	public void speedRisesOverTheRunAndSlowFramesDropTheQuality()
	{
		GE_GameEngine e = Play.tutorial();
		drive(1, () => roadAhead(17));
		float early = e.carSpeed;
		drive(8, () => roadAhead(17));
		Assert.True(e.carSpeed > early + 0.04f, early + " -> " + e.carSpeed);
		Assert.Equal(0, GE_GameSettings.performanceLevel);

		// Five steps of 1/30 s, half the 60 per second rate, are enough to drop the quality from 0
		// to 1 and log it.
		for (int i = 0; i < 5; i++) EngineHost.Step(1 / 30f);
		Assert.Equal(1, GE_GameSettings.performanceLevel);
		Assert.Contains("SWITCHED QUALITY DOWN", Play.log.ToString());

		// A new player counts as on a bad run and starts slower than one who drives well.
		Assert.Equal(10, GE_GameSettings.badRunCounter);
		Play.tutorial(p => PlayerPrefs.SetInt("badRunCounter", 0));
		drive(1, () => roadAhead(17));
		Assert.True(GE_GameEngine.instance.carSpeed > early + 0.04f, early + " vs " + GE_GameEngine.instance.carSpeed);
	}

	[Fact]
	public void trackGrowsAheadAndIsClearedBehindWhileTheRoadIsChecked()
	{
		GE_GameEngine e = Play.tutorial();
		GE_TrackPiece first = pieces()[0];
		// z of the current track end, to show later that the track has grown past it.
		float end = pieces().Last().forwardExit.transform.position.z;
		drive(10, () => roadAhead(17));
		Assert.False(e.isOnTrack);
		// Unity's == reports a destroyed object as null, so this shows the first piece was
		// destroyed behind the car.
		Assert.True(first == null);
		Assert.True(pieces().Last().forwardExit.transform.position.z > end);
		Assert.True(pieces().Count <= 10);
		// Read with reflection straight from GE_BaseGameLevel, where the private _frontCap field
		// is declared.
		GE_TrackPiece cap = (GE_TrackPiece)typeof(GE_BaseGameLevel).GetField("_frontCap", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(e.currentLevel);
		// The front cap must sit against the rear exit of whichever piece is now first.
		Assert.Equal(pieces()[0].rearExit.transform.position, cap.forwardExit.transform.position);

		drive(2, () => roadAhead(0), () => e.isOnTrack);
		Assert.True(e.isOnTrack);
	}

	[Fact]
	public void aSmokePuffTakenAgainFromThePoolLivesPastItsFirstFrameOffScreen()
	{
		// The stand-in draws everything active, so a hidden renderer stands for a puff off screen.
		GE_GameEngine e = Play.run("TsubomashiEMO");
		Play.waitForMode(ENGINE_MODE.gameplay);
		List<GE_TrackSmokeParticle> puffs = new List<GE_TrackSmokeParticle>();
		// Drains the pool: takes puffs until getSmokeParticle returns null, hiding each one.
		for (GE_TrackSmokeParticle p; (p = e.getSmokeParticle()) != null; puffs.Add(p)) p.visible = false;
		Play.frames(20);
		// After 20 frames every hidden puff has been switched off.
		Assert.All(puffs, p => Assert.False(p.gameObject.activeSelf));
		puffs.ForEach(p => p.visible = true);
		// A puff taken again and hidden at once must still be active one frame later.
		GE_TrackSmokeParticle again = e.getSmokeParticle();
		again.visible = false;
		Play.frames(1);
		Assert.True(again.gameObject.activeSelf);
	}
}
