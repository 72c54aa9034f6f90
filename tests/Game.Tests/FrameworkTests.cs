using UnityEngine;
using Xunit;

// The framework rules the menus rest on: version numbers, hit-testing, back navigation, shared meshes and the cipher.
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

	// Text put through the cipher reads back as the same text, with nothing after it.
	[Fact]
	public void cipherReadsBackTheTextItWrote()
	{
		string text = "{\"numCoins\":1250,\"selectedCar\":\"WongMobile\"}";
		Assert.Equal(text, MGEncryptor.decrypt(MGEncryptor.encrypt(text)));
	}

	// Back steps through the screens visited, one at a time, to the menu.
	[Fact]
	public void backStepsThroughTheScreensVisited()
	{
		Play.menu();
		Play.tapButton("gBtnAbout");
		Play.waitFor<UI_Screen_About>();
		MGMenuSystem.instance.openUIScreen<UI_Screen_GameSocial>();
		Play.waitFor<UI_Screen_GameSocial>();
		Play.tapButton("gBtnBack");
		Play.waitFor<UI_Screen_About>();
		Play.tapButton("gBtnBack");
		Play.waitFor<UI_Screen_MainMenu>();
	}

	// A sprite drawn with another's mesh leaves that mesh to its owner when it is destroyed.
	[Fact]
	public void destroyingASpriteSharingAMeshKeepsTheOwnersMesh()
	{
		Play.menu();
		MGBaseObject owner = Play.screen.createSprite("gCoinIcon"), user = Play.screen.createSprite("gCoinIcon");
		user.swapMeshByRef(owner.GetComponent<MeshFilter>());
		user.destruct();
		Play.frames(1);
		Assert.True(owner.GetComponent<MeshFilter>().sharedMesh != null);
	}

	// An interaction that fires on move gets the finger's moves once it is pressed.
	[Fact]
	public void moveTriggeredInteractionFiresWhileDragged()
	{
		UI_Screen_MainMenu menu = Play.menu();
		MGUIInteraction cog = Play.buttons().Find(i => i.parentObj.name.Contains("gBtnCog"));
		int moves = 0;
		menu.setObjectInteraction(cog.parentObj, uii => moves++, MGUIInteraction.interactionPhase.move);
		Vector3 at = menu.screenCamera.WorldToScreenPoint(cog.collider.bounds.center);
		Play.drag(at, at + new Vector3(10, 0, 0), 5);
		Assert.Equal(5, moves);
	}
}
