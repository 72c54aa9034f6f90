// Stand-in for the Unity engine: Application (desktop platform; OpenURL and Quit are printed).
using System;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isMobilePlatform { get { return false; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }

		public static void Quit()
		{
			Console.Out.WriteLine("Application.Quit");
			EngineHost.quitRequested = true;
		}
	}

	public enum SystemLanguage
	{
		English = 10
	}
}
