/*
 * Builds a screen of lifetime player stats, achievement and leaderboard buttons, a login label and
 * the most-used car model. createScreenArrangement lays everything out, then RefreshSocialItems
 * matches the login text and button visibility to MGGameServices.isReady. That refresh runs after
 * the build, on every open, on layout refresh, and on each OnSignedIn event while the screen is
 * open. openScreen and closeScreen add and remove that event handler in pairs, and a login toggle
 * closes and reopens the screen after a short delay so the new sign-in state is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//==============================================================================
/// The player stats and game services screen.
//==============================================================================
public class UI_Screen_GameSocial : UI_Screen_Thumbdrift_Base
{
	MGButton _btnGamesSocial;
	MGButton _btnAchievements;
	MGButton _btnLeaderboards;
	/// <summary>
	/// Login label parented to _btnGamesSocial; its text is rewritten on every refresh.
	/// </summary>
	MGTextField _txtLogin;

	protected override void createScreenArrangement()
	{
		base.createScreenArrangement();

		createBackBtn(false);

		// Stats sit in two columns at mpos minus and plus wdth, with rows stepping down by hght
		// from topbegin.
		float mpos = 0.0f;
		float topbegin = 500;
		float z = -2;

		float wdth = 200;
		float hght = 190;
		Vector3 valOffset = new Vector3(0, -50, z);

		// The right column sits 0.38 hght above the left one in each row: the first left stat is
		// at y 427.8 while its right partner is at 500, and the second row is at 215 left and
		// 287.2 right. The mission count subtracts one, so a current mission of 5 out of 20 shows
		// "4/20".
		CreateStat(GE_CopyDeck.MissionsComplete, (GE_GameSettings.getMissionNum() - 1) + "/" + GE_GameSettings.maxMissions, new Vector3(mpos - wdth, topbegin - (hght * 0.38f), z), valOffset);
		CreateStat(GE_CopyDeck.MissionsSkipped, GE_GameSettings.missionsSkipped + "", new Vector3(mpos + wdth, topbegin, z), valOffset);
		CreateStat(GE_CopyDeck.TotalDist, GE_GameSettings.totalDistanceAdjusted.ToString("N0"), new Vector3(mpos - wdth, topbegin - (hght * 1.5f), z), valOffset);
		CreateStat(GE_CopyDeck.TotalCrashes, GE_GameSettings.totalDeaths.ToString("N0"), new Vector3(mpos + wdth, topbegin - (hght * 1.5f) + (hght * 0.38f), z), valOffset);
		CreateStat(GE_CopyDeck.TotalCoins, GE_GameSettings.totalCoinsAllTime.ToString("N0"), new Vector3(mpos - wdth, topbegin - (hght * 2.5f), z), valOffset);
		// Deaths are clamped to at least 1, so with no crashes the average equals the total
		// distance instead of dividing by zero.
		CreateStat(GE_CopyDeck.Average, (GE_GameSettings.totalDistanceAdjusted / Mathf.Max(GE_GameSettings.totalDeaths, 1)).ToString("N0"), new Vector3(mpos + wdth, topbegin - (hght * 2.5f) + (hght * 0.38f), z), valOffset);

		// The default font is set before the labelled buttons are created.
		MGTextField.defaultFont = GE_Assets.instance.currentFont;

		_btnAchievements = createLabeledButtonSprite(GE_CopyDeck.ScreenTitle_Achievements, "gRectangleBtn", handleAchievements);
		_btnAchievements.s = 1;
		_btnAchievements.label.rz = 0;
		// With topbegin 500 and hght 190 this is -162.5 minus half the button height.
		_btnAchievements.y = topbegin - (hght * 3.75f) - _btnAchievements.h2 + 50;
		// In landscape the button is pinned 20 units in from the right border; in portrait it
		// keeps its default x.
		if (Screen.width > Screen.height)
		{
			_btnAchievements.x = MGUIScreenBase.rightBorder - (_btnAchievements.w2) - 20.0f;
		}

		ScaleTextFitObject(_btnAchievements.label, _btnAchievements, 0.9f, 0.95f);
		// The label moves right by a tenth of the button width, clearing space for the icon placed
		// 35% of the width left of the button's x.
		_btnAchievements.label.x = _btnAchievements.x + (_btnAchievements.w * 0.1f);
		MGBaseObject gIconAchievements = createSprite("gIconAchievement");
		gIconAchievements.x = _btnAchievements.x -(_btnAchievements.w * 0.35f);
		gIconAchievements.y = _btnAchievements.y - (gIconAchievements.h2 * 0f);
		gIconAchievements.s = 0.9f;
		gIconAchievements.transform.SetParent(_btnAchievements.transform);

		_btnLeaderboards = createLabeledButtonSprite(GE_CopyDeck.ScreenTitle_Leaderboards, "gRectangleBtn", handleLeaderboards);
		_btnLeaderboards.s = 1;
		_btnLeaderboards.label.rz = 0;
		// Leaderboards sits one full button height plus 50 units below Achievements.
		_btnLeaderboards.y = _btnAchievements.y - 50 - _btnAchievements.h;
		if (Screen.width > Screen.height)
		{
			_btnLeaderboards.x = MGUIScreenBase.rightBorder - (_btnLeaderboards.w2) - 20.0f;
		}
		ScaleTextFitObject(_btnLeaderboards.label, _btnLeaderboards, 0.9f, 0.95f);
		_btnLeaderboards.label.x = _btnLeaderboards.x + (_btnLeaderboards.w * 0.1f);
        

		MGBaseObject gIconLeaderboard = createSprite("gIconLeaderboard");
		gIconLeaderboard.x = _btnLeaderboards.x -(_btnLeaderboards.w * 0.35f);
		gIconLeaderboard.y = _btnLeaderboards.y - (gIconLeaderboard.h2 * 0.1f);
		gIconLeaderboard.s = 0.9f;
		gIconLeaderboard.transform.SetParent(_btnLeaderboards.transform);
        
		MGTextField.defaultFont = GE_Assets.instance.currentFont;

		_btnGamesSocial = createButtonSprite("gBtnGameSocial", handleGamesSocialClicked);

		_btnGamesSocial.x = MGUIScreenBase.leftBorder + _btnGamesSocial.w + 9999f;
		_btnGamesSocial.y = MGUIScreenBase.bottomBorder + _btnGamesSocial.h + 30.0f;

		// The first text comes from isReady; the label is then placed just below its button's
		// bottom edge.
		_txtLogin = createText(MGGameServices.isReady ? GE_CopyDeck.Logout : GE_CopyDeck.Login, MGTextField.hAlign.center, MGTextField.vAlign.center, GE_Assets.instance.color_UI_beige);
		_txtLogin.x = _btnGamesSocial.x;
		_txtLogin.y = _btnGamesSocial.y - _btnGamesSocial.h2 - _txtLogin.h2;
		_txtLogin.transform.SetParent(_btnGamesSocial.transform);

		Transform carMesh = null;

		Debug.Log("GE_GameSettings.getMostUsedCar(): " + GE_GameSettings.getMostUsedCar());
		// The car is shown only when a most-used car exists and its data ID is already in
		// loadedCars.
		if (GE_GameSettings.getMostUsedCar() != null)
		{
			if (GE_Assets.instance.loadedCars.ContainsKey(GE_GameSettings.getMostUsedCar().carDataID))
				carMesh = GE_Assets.instance.loadedCars[GE_GameSettings.getMostUsedCar().carDataID].transform;
		}

		if (carMesh != null)
		{
			GE_PlayerCar playerCar = createObj<GE_PlayerCar>(carMesh);
			setObjectInteraction(playerCar, handleCarClicked);
			GE_InvisCollider tapCol = playerCar.gameObject.GetComponent<GE_InvisCollider>();
			Destroy(tapCol);

			playerCar.isInUI = true;
			playerCar.x = MGUIScreenBase.rightBorder - 180.0f;
			playerCar.y = MGUIScreenBase.bottomBorder + 185;
			playerCar.z = -80.0f;
			playerCar.s = 65;
			playerCar.transform.rotation = Quaternion.Euler(new Vector3(5, 225, 5));
			playerCar.basePivot.transform.localPosition = Vector3.zero;

			// Changes the layer on the whole car hierarchy, not only the root.
			MGTools.recursiveLayerChange(playerCar.transform, "MGUI");
			if (GE_GameSettings.getMostUsedCar() != null)
			{
				// Shows one tenth of the car's all-time distance, on the same row as the login
				// label.
				MGTextField text = createText((GE_GameSettings.getDistanceAllTime(GE_GameSettings.getMostUsedCar().carDataID)/10).ToString(), MGTextField.hAlign.left, MGTextField.vAlign.center, GE_Assets.instance.color_UI_beige, GE_Assets.instance.englishFont);
				text.x = playerCar.x;
				text.y = _txtLogin.y;
				MGBaseObject gIconOdometer = createSprite("gIconOdometer");
				gIconOdometer.s = 0.3f;
				gIconOdometer.transform.SetParent(text.transform);
				gIconOdometer.x = text.x - gIconOdometer.w;
				gIconOdometer.y = text.y - gIconOdometer.h2 / 2 + 2;
				gIconOdometer.ly = 0;
				gIconOdometer.lrz = 0;
			}
		}

		// Sets the login text and button visibility for the state at build time.
		RefreshSocialItems();
	}

	void handleCarClicked(MGUIInteraction uii)
	{
		// Only reachable when the car was built, which needed a non-null most-used car.
		MGMenuSystem.instance.openUIScreen<UI_Screen_LoadingCarSelect>(GE_GameSettings.getMostUsedCar().carDataID);
	}

	public override void openScreen()
	{
		base.openScreen();
		RefreshSocialItems();
		// Subscribed after the refresh; closeScreen removes it, so each open and close pair leaves
		// no extra handler.
		MGGameServices.OnSignedIn += RefreshSocialItems;
	}

	public override void closeScreen()
	{
		base.closeScreen();
		MGGameServices.OnSignedIn -= RefreshSocialItems;
	}

    //=========================================================================
    /// Reload the layout on resume
    //=========================================================================
    public override void refreshLayout() {
        base.refreshLayout();
        RefreshSocialItems();
    }

    void ToggleSocialLoginLogout()
	{
		MGGameServices.ToggleLogin();
		StartCoroutine(WaitThenRefresh());
	}

	void RefreshSocialItems()
	{
		// Signed-in players see Logout, the rest see Login.
		_txtLogin.uText.text = MGGameServices.isReady ? GE_CopyDeck.Logout : GE_CopyDeck.Login;

		// Both service buttons show only while the game services report ready.
		_btnAchievements.visible = MGGameServices.isReady;
		_btnLeaderboards.visible = MGGameServices.isReady;
	}

	/// <summary>
	/// closeScreen drops the sign-in handler and openScreen adds it back and refreshes, with a 0.45
	/// second pause between the two.
	/// </summary>
	IEnumerator WaitThenRefresh()
	{
		closeScreen();
		yield return new WaitForSeconds(0.45f);
		openScreen();
	}

	void ShowLeaderboards()
	{
		Debug.Log("Show Leaderboards");
		MGGameServices.ShowLeaderboards();
	}

	void ShowAchievements()
	{
		Debug.Log("Show achievements");
		MGGameServices.ShowAchievemnts();
	}

	void handleLeaderboards(MGUIInteraction uii)
	{
		ShowLeaderboards();
	}

	void handleAchievements(MGUIInteraction uii)
	{
		ShowAchievements();
	}

	void handleGamesSocialClicked(MGUIInteraction uii)
	{
	}

    /// <summary>
    /// Draws a gold caption at pos and its beige value at size 72, offset by valPos (50 units lower
    /// in this screen).
    /// </summary>
    private void CreateStat(string text, string val, Vector3 pos, Vector3 valPos)
	{
		MGTextField item = createText(text, MGTextField.hAlign.center, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold);
		item.transform.position = pos;
		MGTextField valData = createText(val, MGTextField.hAlign.center, MGTextField.vAlign.center, GE_Assets.instance.color_UI_beige, GE_Assets.instance.englishFont, 72);
		valData.transform.position = pos + valPos;

		RectTransform valRect = valData.gameObject.GetComponent<RectTransform>();
		// Enlarges the value's rect 2.5 times on both axes, so a 100 by 40 rect becomes 250 by
		// 100.
		valRect.sizeDelta = Vector2.Scale(valRect.sizeDelta, Vector2.one * 2.5f);
	}


    public override void Update() {
        base.Update();
    }
}
