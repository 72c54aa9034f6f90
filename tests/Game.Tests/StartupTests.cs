using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Cross promotion, launch screen, server data, version check, loading screen, main menu.
[Collection("engine")]
public class StartupTests
{
	// A copy of the data server whose settings file has the given values in place of the stand-in's.
	internal static string server(params string[] keyValues)
	{
		string stub = Path.Combine(Play.root, "stubs", "server");
		string rel = Path.GetRelativePath(stub, Directory.GetFiles(stub, "*", SearchOption.AllDirectories).Single());
		string json = File.ReadAllText(Path.Combine(stub, rel));
		for (int i = 0; i < keyValues.Length; i += 2)
		{
			int at = json.IndexOf("\"" + keyValues[i] + "\": \"");
			int start = json.IndexOf(": \"", at) + 3;
			json = json.Substring(0, start) + keyValues[i + 1] + json.Substring(json.IndexOf('"', start));
		}
		string dir = Path.Combine(Path.GetTempPath(), "server_" + Path.GetRandomFileName());
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, rel)));
		File.WriteAllText(Path.Combine(dir, rel), json);
		return dir;
	}

	// The scene the player builds goes through the start-up screens to the main menu; the main
	// assets load after half a second.
	[Fact]
	public void startupPathReachesMainMenu()
	{
		Play.start();
		Play.frames(25);
		Assert.False(Play.field<bool>(GE_Assets.instance, "_hasLoadedMainAssets"));
		Play.frames(20);
		Assert.True(Play.field<bool>(GE_Assets.instance, "_hasLoadedMainAssets"));
		Play.waitFor<UI_Screen_MainMenu>();
		List<string> opened = Regex.Matches(Play.log.ToString(), "Menu/Navigate/(\\w+)/").Select(m => m.Groups[1].Value).ToList();
		Assert.Equal(new[] { "UI_Screen_CrossPromo", "UI_Screen_Launch", "UI_Screen_Loading" }, opened);
		Assert.Equal("1.0.0", MGLocalStorage.getString("currentVersion"));
		Assert.Contains("Welcome back, driver", Play.texts());
	}

	[Fact]
	public void serverDataTunesTheGame()
	{
		Play.start(true, p => EngineHost.serverFolder = server("timeTilMaxSpeed", "30", "baseCarCost", "300", "bulletinTitle", "Race day", "version", "1.0.4"));
		Play.frames(1);
		Play.waitFor<UI_Screen_MainMenu>();
		Assert.Equal(30f, GE_GameSettings.timeTilMaxSpeed);
		Assert.Equal(300, GE_GameSettings.baseCarCost);
		Assert.Contains("Race day", Play.texts());

		// A start without the server keeps its values, except those the launch screen omits.
		Play.restart(false);
		Play.frames(1);
		Assert.Equal(30f, MGServerData.instance.getFloat("timeTilMaxSpeed", 1f));
		Assert.Equal("1.0.4", MGServerData.instance.getString("version", "none"));
		Assert.Equal("none", MGServerData.instance.getString("updateNotes", "none"));
		Assert.Equal("none", MGServerData.instance.getString("versionParagraph", "none"));
	}

	// A newer install than the last one seen shows its notes and pays the update reward once; a newer
	// version on the server only goes on to the menu.
	[Fact]
	public void updateNotesAndRewardOnceForNewerInstall()
	{
		Play.start(true, p => PlayerPrefs.SetString("lastSavedLocalVersion", "0.9.5"));
		Play.frames(1);
		Play.wait(3);
		Assert.IsType<UI_Screen_Launch>(Play.screen);
		Assert.Contains(GE_CopyDeck.GameUpdated, Play.texts());
		Assert.Contains("Smoother steering", Play.texts());
		Assert.Equal(GE_GameSettings.updateRewardCoins, GE_GameSettings.numCoins);
		Play.tapButton("OK");
		Play.waitFor<UI_Screen_MainMenu>();

		Play.restart(true, p => EngineHost.serverFolder = server("version", "1.2.0"));
		Play.frames(1);
		Play.waitFor<UI_Screen_MainMenu>();
		Assert.DoesNotContain(GE_CopyDeck.GameUpdated, Play.log.ToString());
		Assert.Contains("newer version available: 1.2.0", Play.log.ToString());
		Assert.Equal(GE_GameSettings.updateRewardCoins, GE_GameSettings.numCoins);
	}

	[Fact]
	public void offlineStartGoesOnToMainMenu()
	{
		Play.start(false);
		Play.frames(1);
		Play.waitFor<UI_Screen_MainMenu>(3);
		Assert.Contains("could not load vnum > Error: 404", Play.log.ToString());
		Assert.Equal(string.Empty, MGLocalStorage.getString("currentVersion"));
		Assert.Empty(Play.texts());
	}

	// The promotion is asked for on every third opening from the third on, never for a premium player.
	[Fact]
	public void crossPromotionOnEveryThirdOpening()
	{
		Play.start(true, p => PlayerPrefs.SetInt("timesOpenedGame", 2));
		Play.frames(1);
		Play.waitFor<UI_Screen_Launch>(1);
		Assert.Contains("CALLED ACTIVATED", Play.log.ToString());
		Play.restart();
		Play.frames(1);
		Play.waitFor<UI_Screen_Launch>(1);
		Assert.DoesNotContain("CALLED ACTIVATED", Play.log.ToString());
		Play.restart(true, p => { PlayerPrefs.SetInt("timesOpenedGame", 5); PlayerPrefs.SetInt("hasPurchasedIAP_gopremium", 1); });
		Play.frames(1);
		Play.waitFor<UI_Screen_Launch>(1);
		Assert.DoesNotContain("CALLED ACTIVATED", Play.log.ToString());
	}

	// A purchase is reported at its own price; once switched off, nothing more is sent.
	[Fact]
	public void analyticsReportsThePurchasePriceAndStopsWhenDisabled()
	{
		Play.start();
		Play.frames(1);
		GE_Analytics.PurchaseEnd("succeeded", "Piggy Bank", "Car", 0.99f, "piggybank");
		Assert.Contains("Analytics: transaction 1/Thumbdrift/" + (double)0.99f + "/0/0", Play.log.ToString());
		Assert.Contains("Analytics: item 1/Piggy Bank/piggybank/Car/" + (double)0.99f + "/1", Play.log.ToString());
		GE_Analytics.disable();
		try
		{
			int sent = Regex.Matches(Play.log.ToString(), "Analytics: ").Count;
			Play.waitFor<UI_Screen_MainMenu>();
			GE_Analytics.PurchaseEnd("succeeded", "Piggy Bank", "Car", 0.99f, "piggybank");
			Assert.Equal(sent, Regex.Matches(Play.log.ToString(), "Analytics: ").Count);
		}
		finally
		{
			typeof(GE_Analytics).GetField("_enabled", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
		}
	}
}
