using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// Runs the game as the player does: the same scene, 60 frames a second, taps at screen points.
// Everything the game prints is kept, and an exception thrown inside the game fails the test.
public static class Play
{
	public static StringWriter log;
	static string _prefs;

	public static string root
	{
		get { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(sourceFile()), "..", "..")); }
	}

	static string sourceFile([CallerFilePath] string path = "")
	{
		return path;
	}

	// A new player on a fresh save; offline serves no files, so the launch screen takes its offline path.
	public static void start(bool online = true, Action<string> beforeScene = null)
	{
		_prefs = Path.Combine(Path.GetTempPath(), "prefs_" + Path.GetRandomFileName());
		restart(online, beforeScene);
	}

	// Starts the player again on the same save.
	public static void restart(bool online = true, Action<string> beforeScene = null)
	{
		EngineHost.Reset();
		EngineHost.prefsFile = _prefs;
		EngineHost.resourcesPath = Path.Combine(root, "Game", "Resources");
		EngineHost.serverFolder = online ? Path.Combine(root, "stubs", "server") : Path.GetTempPath();
		// Every start draws the same random numbers, so a run takes the same track every time.
		UnityEngine.Random.seed = 1;
		// As in a new process, the free car clock is read from the save again.
		typeof(GE_GameSettings).GetField("_isFreebieTimeCached", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		typeof(GE_GameSettings).GetField("_numFreebies", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, -1);
		log = new StringWriter();
		Console.SetOut(log);
		if (beforeScene != null) beforeScene(_prefs);
		Program.buildScene();
	}

	// A player who has the first car and has played the tutorial; the December car is owned too, so Play
	// goes on to level select.
	public static void returningPlayer(string car)
	{
		PlayerPrefs.SetInt("didUnlockFirstCar", 1);
		PlayerPrefs.SetInt("hasPlayedTutorial", 1);
		PlayerPrefs.SetString("selectedCar", car);
		PlayerPrefs.SetInt("carOwned_" + car, 1);
		PlayerPrefs.SetInt("carOwned_Santa", 1);
		PlayerPrefs.SetInt("numCarsOwned", 2);
	}

	// A new player on a fresh save, at the main menu.
	public static UI_Screen_MainMenu menu(Action<string> beforeScene = null)
	{
		start(true, beforeScene);
		wait(1);
		return waitFor<UI_Screen_MainMenu>(15);
	}

	// A returning player in the given car taps the main menu's Play.
	static void pressPlay(string car, Action<string> prefs)
	{
		menu(p => { returningPlayer(car); if (prefs != null) prefs(p); });
		tapButton("gBtnplayBase");
	}

	public static UI_Screen_LevelSelect levelSelect(string car, Action<string> prefs = null)
	{
		pressPlay(car, prefs);
		return waitFor<UI_Screen_LevelSelect>();
	}

	// Main menu Play -> level select -> the banner's track -> a run.
	public static GE_GameEngine run(string car, Action<string> prefs = null, string banner = "Gymkhana")
	{
		levelSelect(car, prefs);
		tapButton(banner);
		waitFor<UI_Screen_Gameplay>();
		return GE_GameEngine.instance;
	}

	// A player who has not played the tutorial: Play goes to the training track.
	public static GE_GameEngine tutorial(Action<string> prefs = null)
	{
		pressPlay("TsubomashiEMO", p => { PlayerPrefs.SetInt("hasPlayedTutorial", 0); if (prefs != null) prefs(p); });
		waitFor<UI_Screen_Gameplay>();
		Assert.True(GE_GameEngine.instance.isTutorial);
		return GE_GameEngine.instance;
	}

	// The middle of the road: the track pieces' exits and distance nodes in order.
	public static List<Vector3> roadLine()
	{
		List<Vector3> pts = new List<Vector3>();
		foreach (GE_TrackPiece tp in field<List<GE_TrackPiece>>(GE_GameEngine.instance.currentLevel, "_trackPieces"))
		{
			if (pts.Count == 0) pts.Add(tp.rearExit.transform.position);
			foreach (Transform n in tp.distanceNodes) if ((n.position - pts[pts.Count - 1]).sqrMagnitude > 1) pts.Add(n.position);
			pts.Add(tp.forwardExit.transform.position);
		}
		return pts;
	}

	// The turn from one heading to another in degrees, from -180 to 180.
	public static float deltaAngle(float from, float to)
	{
		float d = (to - from) % 360;
		return d > 180 ? d - 360 : (d <= -180 ? d + 360 : d);
	}

	public static void waitForMode(ENGINE_MODE mode)
	{
		for (int i = 0; i < 1200 && GE_GameEngine.instance._currentMode != mode; i++) frames(1);
		Assert.Equal(mode, GE_GameEngine.instance._currentMode);
	}

	public static void waitForCrash(GE_PlayerCar car)
	{
		for (int i = 0; i < 1200 && !car.isDead; i++) frames(1);
		Assert.True(car.isDead);
	}

	public static void frames(int n)
	{
		for (int i = 0; i < n; i++)
		{
			EngineHost.Step(1f / 60f);
		}
		string text = log.ToString();
		int at = text.IndexOf("Exception:");
		Assert.True(at < 0, at < 0 ? "" : text.Substring(Math.Max(0, at - 200), Math.Min(1500, text.Length - Math.Max(0, at - 200))));
	}

	public static void wait(float seconds)
	{
		frames(Mathf.RoundToInt(seconds * 60));
	}

	public static MGUIScreenBase screen
	{
		get { return MGMenuSystem.instance == null ? null : MGMenuSystem.instance.getCurrentScreen(); }
	}

	// Waits until the screen of type T is open, at most the given seconds.
	public static T waitFor<T>(float seconds = 10) where T : MGUIScreenBase
	{
		for (int i = 0; i < seconds * 10 && !(screen is T); i++) wait(0.1f);
		Assert.IsType<T>(screen);
		return (T)screen;
	}

	public static void tap(Vector3 p)
	{
		EngineHost.MouseDown(p.x, p.y);
		frames(1);
		EngineHost.MouseUp(p.x, p.y);
		frames(1);
	}

	public static void drag(Vector3 from, Vector3 to, int steps = 10)
	{
		EngineHost.MouseDown(from.x, from.y);
		frames(1);
		for (int i = 1; i <= steps; i++)
		{
			Vector3 p = Vector3.Lerp(from, to, i / (float)steps);
			EngineHost.MouseMove(p.x, p.y);
			frames(1);
		}
		EngineHost.MouseUp(to.x, to.y);
		frames(1);
	}

	public static Vector3 screenPoint(Component c)
	{
		return screen.screenCamera.WorldToScreenPoint(c.transform.position);
	}

	// The visible objects the screen reacts to, by their object's name.
	public static List<MGUIInteraction> buttons()
	{
		FieldInfo f = typeof(MGUIScreenBase).GetField("_interactions", BindingFlags.Instance | BindingFlags.NonPublic);
		Dictionary<string, MGUIInteraction> all = (Dictionary<string, MGUIInteraction>)f.GetValue(screen);
		return all.Values.Where(i => i.parentObj != null && i.parentObj.visible && i.parentObj.gameObject.activeInHierarchy && i.collider != null && i.collider.enabled).ToList();
	}

	// Taps the button whose object or label holds the given name or text.
	public static void tapButton(string nameOrLabel)
	{
		MGUIInteraction b = buttons().FirstOrDefault(i => i.parentObj.name.Contains(nameOrLabel) || i.parentObj.GetComponentsInChildren<MGTextField>().Any(t => t.uText != null && t.uText.text == nameOrLabel));
		Assert.True(b != null, "no button " + nameOrLabel + " on " + screen.GetType().Name + ": " + string.Join(", ", buttons().Select(i => i.parentObj.name)));
		tap(screen.screenCamera.WorldToScreenPoint(b.collider.bounds.center));
	}

	public static List<string> texts()
	{
		return screen.GetComponentsInChildren<MGTextField>().Where(t => t.visible && t.uText != null && !string.IsNullOrEmpty(t.uText.text)).Select(t => t.uText.text).ToList();
	}

	public static T field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(o);
	}
}
