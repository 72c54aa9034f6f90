// Stand-in for the Unity engine: Application (desktop platform; OpenURL and Quit are printed).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isMobilePlatform { get { return false; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static int targetFrameRate { get; set; } = -1;

		public static string persistentDataPath
		{
			get
			{
				string p = Path.Combine(Directory.GetCurrentDirectory(), "persistentData");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }

		public static void Quit()
		{
			Console.Out.WriteLine("Application.Quit");
			EngineHost.quitRequested = true;
		}
	}

	public enum SystemLanguage
	{
		Chinese = 6,
		English = 10,
		French = 14,
		German = 15,
		Japanese = 22,
		Korean = 23,
		Russian = 30,
		Spanish = 34,
		Unknown = 42
	}
}
