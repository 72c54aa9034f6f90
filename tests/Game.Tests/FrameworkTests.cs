using UnityEngine;
using Xunit;

// The framework rules the menus rest on: server data, local storage, hit-testing, frame time.
[Collection("engine")]
public class FrameworkTests
{
	[Fact]
	public void versionsCompareNumericallyPartByPart()
	{
		Assert.True(MGServerData.IsVersionNewerOrEqual("1.10", "1.9"));
		Assert.False(MGServerData.IsVersionNewerOrEqual("1.9", "1.10"));
		Assert.True(MGServerData.IsVersionNewerOrEqual("1.0", "1.0.0"));
		Assert.False(MGServerData.IsVersionNewerOrEqual("1.0.0", "1.0.1"));
		Assert.True(MGServerData.IsVersionNewerOrEqual("2", "1.9.9"));
	}

	// Server values are kept for a start without the server, except those the launch screen omits.
	[Fact]
	public void serverValuesAreKeptExceptOmittedKeys()
	{
		Play.start(true, p => EngineHost.serverFolder = StartupTests.server("timeTilMaxSpeed", "31", "version", "1.0.4"));
		Play.frames(1);
		Play.waitFor<UI_Screen_MainMenu>();
		Play.restart(false);
		Play.frames(1);
		Assert.Equal(31f, MGServerData.instance.getFloat("timeTilMaxSpeed", 1f));
		Assert.Equal("1.0.4", MGServerData.instance.getString("version", "none"));
		Assert.Equal("none", MGServerData.instance.getString("updateNotes", "none"));
		Assert.Equal("none", MGServerData.instance.getString("versionParagraph", "none"));
	}

	[Fact]
	public void localStorageDefaultsKeepsValuesAndDeletesAll()
	{
		Play.start();
		Play.frames(1);
		Assert.Equal(7, MGLocalStorage.getInt("j9_missing", 7));
		Assert.Equal(0.5f, MGLocalStorage.getFloat("j9_missing", 0.5f));
		Assert.Equal("x", MGLocalStorage.getString("j9_missing", "x"));
		MGLocalStorage.setInt("j9_int", 3);
		MGLocalStorage.setFloat("j9_float", 0.25f);
		MGLocalStorage.setString("j9_string", "a b");
		Play.frames(1);
		Play.restart();
		Play.frames(1);
		Assert.Equal(3, MGLocalStorage.getInt("j9_int", 7));
		Assert.Equal(0.25f, MGLocalStorage.getFloat("j9_float", 0.5f));
		Assert.Equal("a b", MGLocalStorage.getString("j9_string", "x"));
		MGLocalStorage.deleteAll();
		Play.restart();
		Assert.Equal(7, MGLocalStorage.getInt("j9_int", 7));
		Assert.Equal("x", MGLocalStorage.getString("j9_string", "x"));
	}

	// A tap is turned into a ray through the screen's camera: inside a button's box it fires, just
	// outside it does not.
	[Fact]
	public void tapFiresButtonOnlyInsideItsBox()
	{
		Play.start();
		Play.frames(1);
		Play.waitFor<UI_Screen_MainMenu>();
		MGUIInteraction cog = Play.buttons().Find(i => i.parentObj.name.Contains("gBtnCog"));
		Camera cam = Play.screen.screenCamera;
		Vector3 min = cam.WorldToScreenPoint(cog.collider.bounds.min), max = cam.WorldToScreenPoint(cog.collider.bounds.max);
		Play.tap(new Vector3((min.x + max.x) / 2, min.y - 15, 0));
		Play.wait(0.2f);
		Assert.IsType<UI_Screen_MainMenu>(Play.screen);
		Play.tap(new Vector3((min.x + max.x) / 2, min.y + 15, 0));
		Play.waitFor<UI_Screen_Settings>();
	}

	[Fact]
	public void frameTimeValuesFollowTimeScale()
	{
		Play.start();
		Play.frames(1);
		Assert.Equal(1f, MGTime.deltaP, 3);
		Assert.Equal(10f / 60f, MGTime.delta10, 4);
		Assert.Equal(60f, MGTime.fps, 1);
		try
		{
			Time.timeScale = 0.5f;
			Play.frames(1);
			Assert.Equal(0.5f, MGTime.deltaP, 3);
			Assert.Equal(25f / 120f, MGTime.delta25, 4);
			Assert.Equal(1f / 60f, MGTime.deltaTimeUnscaled, 4);
			Assert.Equal(60f, MGTime.fps, 1);
		}
		finally
		{
			Time.timeScale = 1f;
		}
	}
}
