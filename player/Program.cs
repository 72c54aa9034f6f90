// The start: does the host's part of a Unity player. It builds the scene's root objects, runs the frame loop
// at 60 frames a second on a 1080x1920 screen and feeds it the commands typed on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Program
{
	const float frameTime = 1f / 60f;
	static Vector2 _pointer;

	public static int Main(string[] args)
	{
		// Each flag takes the next argument as its value, so the loop stops one short of the end
		// and a trailing flag with no value is ignored; the server folder is made absolute with
		// Path.GetFullPath, while the prefs path is kept as given.
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--server") EngineHost.serverFolder = Path.GetFullPath(args[i + 1]);
			if (args[i] == "--prefs") EngineHost.prefsFile = args[i + 1];
		}
		// The scene has to exist before the first command is read, because every command steps
		// frames.
		buildScene();
		string line;
		// One command per line until input ends, a "quit" line arrives or the engine asks to quit;
		// an exception from a command is printed and the loop goes on, so one bad line does not
		// end the session.
		while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit") break;
			try { run(line.Trim()); }
			catch (Exception e) { Console.WriteLine("Error: " + e); }
		}
		// Runs after the loop whichever way it ended, so preferences written during the session
		// are saved before exit.
		PlayerPrefs.Save();
		return 0;
	}

	// What Unity's scene holds: GE_Assets with its inspector references, GE_Main with its MGUI camera, the ads,
	// sound and analytics objects. GE_Assets comes first so that its Start runs before GE_Main's.
	public static void buildScene()
	{
		EngineHost.SetScreen(1080, 1920);
		GE_Assets assets = new GameObject("GE_Assets").AddComponent<GE_Assets>();
		assets.color_UI_beige = new Color(0.96f, 0.92f, 0.8f);
		assets.color_UI_gold = new Color(1f, 0.78f, 0.2f);
		assets.color_UI_darkGrey = new Color(0.2f, 0.2f, 0.2f);
		assets.citySkyColor = new Color(0.55f, 0.65f, 0.75f);
		assets.unlitShader = Shader.Find("MG/Unlit");
		assets.unlitTransparentShader = Shader.Find("MG/UnlitTransparent");
		assets.mediumShader = Shader.Find("MG/Medium");
		assets.maskedUiShader = Shader.Find("Custom/MGBasic_VColor_TexAlphaMask");
		assets.fanfareShader = Shader.Find("MG/Fanfare");
		assets.standardCurvedFogShaders = new List<Shader> { Shader.Find("MG/CurvedFogLow"), Shader.Find("MG/CurvedFogMed"), Shader.Find("MG/CurvedFogHigh") };
		assets.transparentShaders = new List<Shader> { Shader.Find("MG/TransparentLow"), Shader.Find("MG/TransparentMed"), Shader.Find("MG/TransparentHigh") };
		assets.mat_mask = new Material(assets.maskedUiShader);
		assets.mat_maskText = new Material(assets.maskedUiShader);
		assets.mat_black = new Material(assets.unlitShader);
		assets.mat_ground_grass = new Material(assets.unlitShader);
		assets.mat_ground_concrete = new Material(assets.unlitShader);
		assets.comboFont = new Font("combo");
		assets.fonts_roboto = new List<GE_Assets.LocalisedFont>();
		assets.fonts_DIN = new List<GE_Assets.LocalisedFont>();
		foreach (DTranslation.eLanguage lang in Enum.GetValues(typeof(DTranslation.eLanguage)))
		{
			assets.fonts_roboto.Add(new GE_Assets.LocalisedFont { font = new Font("Roboto_" + lang), lang = lang });
			assets.fonts_DIN.Add(new GE_Assets.LocalisedFont { font = new Font("DIN_" + lang), lang = lang });
		}
		// Each public Transform field other than defaultCar is filled by name with the suffix
		// "Transform" removed, so a field named fooTransform loads "Prefabs/foo"; a missing prefab
		// leaves the field null, as Resources.Load gives null in Unity.
		foreach (FieldInfo f in typeof(GE_Assets).GetFields())
		{
			if (f.FieldType == typeof(Transform) && f.Name != "defaultCar") f.SetValue(assets, Resources.Load<Transform>("Prefabs/" + f.Name.Replace("Transform", string.Empty)));
		}
		assets.driftSmoke = new List<Transform> { Resources.Load<Transform>("Prefabs/driftSmoke") };
		// The first intro car whose prefab loads becomes defaultCar; the null check skips every
		// later one.
		foreach (DataTypes.Cars car in Data.Cars)
		{
			if (car.isIntroCar && assets.defaultCar == null) assets.defaultCar = Resources.Load<Transform>("cars/" + car.prefabName);
		}

		// The orthographic UI camera is put on the MGUI layer and parented to GE_Main before the
		// GE_Main component is added.
		GameObject main = new GameObject("GE_Main");
		main.layer = LayerMask.NameToLayer("MGUI");
		GameObject cam = new GameObject("UICamera");
		cam.layer = main.layer;
		cam.transform.parent = main.transform;
		Camera c = cam.AddComponent<Camera>();
		c.orthographic = true;
		main.AddComponent<GE_Main>();
		new GameObject("GE_Advertising").AddComponent<GE_Advertising>();
		new GameObject("MGSoundManager").AddComponent<MGSoundManager>();
		new GameObject("GoogleAnalyticsV4").AddComponent<GoogleAnalyticsV4>();
	}

	static void frames(int n)
	{
		// Stops early if quitting is requested partway through a command.
		for (int i = 0; i < n && !EngineHost.quitRequested; i++) EngineHost.Step(frameTime);
	}

	static void run(string line)
	{
		// Words are split on spaces; num parses word i with the invariant culture, so decimals
		// always use a dot, and a missing or non-numeric word throws, which Main reports.
		string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return;
		Func<int, float> num = i => float.Parse(a[i], CultureInfo.InvariantCulture);
		switch (a[0])
		{
			// "wait" takes seconds: "wait 1.5" runs Mathf.RoundToInt(1.5 * 60) = 90 frames.
			// "frames" truncates its count toward zero.
			case "wait": frames(Mathf.RoundToInt(num(1) * 60)); break;
			case "frames": frames((int)num(1)); break;
			// Down and up land on separate frames, each followed by one frame, so the game sees a
			// press and then a release; "press", "move" and "release" split this up for drags.
			case "tap": _pointer = new Vector2(num(1), num(2)); EngineHost.MouseDown(_pointer.x, _pointer.y); frames(1); EngineHost.MouseUp(_pointer.x, _pointer.y); frames(1); break;
			case "press": _pointer = new Vector2(num(1), num(2)); EngineHost.MouseDown(_pointer.x, _pointer.y); frames(1); break;
			case "move": _pointer = new Vector2(num(1), num(2)); EngineHost.MouseMove(_pointer.x, _pointer.y); frames(1); break;
			case "release": EngineHost.MouseUp(_pointer.x, _pointer.y); frames(1); break;
			// The key name is parsed case-insensitively, so "key escape" gives KeyCode.Escape,
			// which the base screen's Update treats as back.
			case "key":
				KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), a[1], true);
				EngineHost.KeyDown(k); frames(1); EngineHost.KeyUp(k); frames(1); break;
			case "focus": EngineHost.SetFocus(a[1] == "on"); frames(1); break;
			case "scroll": EngineHost.Scroll(num(1)); frames(1); break;
			case "answer": AndroidDialog.answerOpen(a[1] == "yes"); frames(1); break;
			// Keeps everything after "type " (five characters), inner spaces included; a bare
			// "type" is shorter than that, so Substring throws and the error is printed.
			case "type": EngineHost.TypeText(line.Substring(5)); frames(1); break;
			case "show": show(); break;
			default: Console.WriteLine("Unknown command: " + line); break;
		}
	}

	// Prints the current screen, its visible texts and the objects it reacts to, at their screen points.
	static void show()
	{
		// The run summary is printed only while a game engine instance exists.
		if (GE_GameEngine.instance != null)
		{
			GE_GameEngine e = GE_GameEngine.instance;
			Console.WriteLine("Run: mode " + e._currentMode + ", distance " + e.getDisplayPlayerDist() + ", coins " + e.getNumCoinsCollected());
		}
		MGUIScreenBase screen = MGMenuSystem.instance == null ? null : MGMenuSystem.instance.getCurrentScreen();
		if (screen == null)
		{
			Console.WriteLine("Screen: none");
			return;
		}
		Console.WriteLine("Screen: " + screen.GetType().Name);
		Camera cam = screen.screenCamera;
		foreach (MGTextField t in screen.GetComponentsInChildren<MGTextField>())
		{
			if (t.visible && t.gameObject.activeInHierarchy && t.uText != null && !string.IsNullOrEmpty(t.uText.text)) Console.WriteLine("  text \"" + t.uText.text.Replace("\n", "\\n") + "\" at " + point(cam, t.transform.position));
		}
		// The screen's private _interactions dictionary is read by reflection; a null dictionary
		// ends the listing after the texts.
		FieldInfo f = typeof(MGUIScreenBase).GetField("_interactions", BindingFlags.Instance | BindingFlags.NonPublic);
		Dictionary<string, MGUIInteraction> interactions = (Dictionary<string, MGUIInteraction>)f.GetValue(screen);
		if (interactions == null) return;
		foreach (MGUIInteraction i in interactions.Values)
		{
			// Objects shrunk to nothing (the game hides some buttons so) cannot be tapped.
			if (i.parentObj == null || !i.parentObj.visible || !i.parentObj.gameObject.activeInHierarchy || i.collider == null || !i.collider.enabled || i.collider.bounds.size.x < 1) continue;
			// A button is named by the text of its first text child, or else by its object name.
			MGTextField label = i.parentObj.GetComponentInChildren<MGTextField>();
			string name = label != null && label.uText != null && !string.IsNullOrEmpty(label.uText.text) ? "\"" + label.uText.text + "\"" : i.parentObj.name;
			Console.WriteLine("  button " + name + " at " + point(cam, i.collider.bounds.center));
		}
	}

	static string point(Camera cam, Vector3 world)
	{
		// WorldToScreenPoint gives pixels from the bottom-left corner; they are rounded and
		// printed as two whole numbers, the form that tap takes.
		Vector3 p = cam.WorldToScreenPoint(world);
		return Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y);
	}
}
