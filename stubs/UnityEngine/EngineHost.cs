// Stand-in for the Unity engine: the host side (frame loop, input feed, screen size, settings, test reset).
using System;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		static string resources;
		public static string serverFolder;
		public static string prefsFile = "playerprefs.txt";
		public static bool quitRequested;
		internal static TouchScreenKeyboard keyboard;
		static TouchScreenKeyboard typed;

		public static string resourcesPath
		{
			get { return resources ?? (resources = findResources()); }
			set
			{
				resources = value;
				Resources.clearCache();
			}
		}

		static string findResources()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string p = Path.Combine(d.FullName, "Game", "Resources");
					if (Directory.Exists(p)) return p;
				}
			return Path.Combine(Directory.GetCurrentDirectory(), "Resources");
		}

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		public static void Step(float dt)
		{
			Time.advance(dt);
			Input.update();
			for (bool again = true; again; )
			{
				again = false;
				foreach (MonoBehaviour mb in MonoBehaviour.all.ToArray())
				{
					if (mb.started || !mb.runnable) continue;
					mb.started = again = true;
					mb.call("Start");
				}
			}
			// FixedUpdate and the physics step run exactly once per Step whatever dt is, whereas
			// Unity runs them zero or more times a frame on a fixed timestep.
			callAll("FixedUpdate");
			Physics.internalStep();
			callAll("Update");
			Coroutine.runPhase(false);
			callAll("LateUpdate");
			Coroutine.runPhase(true);
			if (typed != null)
			{
				typed.active = false;
				typed.done = true;
				typed = null;
			}
			Object.processPendingDestroy();
			PlayerPrefs.flush();
		}

		static void callAll(string method)
		{
			foreach (MonoBehaviour mb in MonoBehaviour.all.ToArray()) if (mb.started && mb.runnable) mb.call(method);
		}

		public static void MouseDown(float x, float y) { Input.post(1, x, y, KeyCode.None); }
		public static void MouseMove(float x, float y) { Input.post(0, x, y, KeyCode.None); }
		public static void MouseUp(float x, float y) { Input.post(2, x, y, KeyCode.None); }
		public static void KeyDown(KeyCode k) { Input.post(3, 0, 0, k); }
		public static void KeyUp(KeyCode k) { Input.post(4, 0, 0, k); }
		public static void Scroll(float amount) { Input.post(5, amount, 0, KeyCode.None); }

		public static void SetFocus(bool focused)
		{
			foreach (MonoBehaviour mb in MonoBehaviour.all.ToArray())
			{
				if (mb.destroyed || !mb.awakened || !mb.gameObject.activeInHierarchy) continue;
				mb.call("OnApplicationFocus", focused, true);
				mb.call("OnApplicationPause", !focused, true);
			}
		}

		public static bool TypeText(string text)
		{
			if (keyboard == null) return false;
			// The text shows while the keyboard is open for one frame; done closes it after that frame.
			keyboard.text = text;
			typed = keyboard;
			keyboard = null;
			return true;
		}

		public static void Reset()
		{
			foreach (GameObject go in GameObject.liveObjects.ToArray())
				if (!go.destroyed && go._transform._parent == null) Object.DestroyImmediate(go);
			GameObject.liveObjects.Clear();
			MonoBehaviour.all.Clear();
			Object.pendingDestroy.Clear();
			Coroutine.running.Clear();
			Input.reset();
			Time.reset();
			Resources.clearCache();
			PlayerPrefs.forget();
			keyboard = null;
			typed = null;
			quitRequested = false;
		}
	}
}
