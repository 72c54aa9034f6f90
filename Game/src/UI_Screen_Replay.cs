/*
 * Builds and drives the replay screen, where the player scrubs through the finished run, moves the
 * replay camera and shares a square screenshot with a caption. createScreenArrangement lays out
 * the share button, the time slider, the viewfinder corners and a hidden group of stats overlays.
 * The touch, pinch and wheel handlers only change target values: the replay position and the
 * camera adjust fields on GE_GameEngine.instance. Update eases the position toward its target and
 * pushes it to the engine each frame. Tapping share shows the overlays, Update waits two frames,
 * then frameCap reads the screen, picks a caption and hands both to MGSocial; OnShareComplete then
 * moves on to the share-done screen.
 */
using UnityEngine;
using System.Collections;


using System;
using System.Collections.Generic;
using System.Security.Cryptography;

using DataTypes;

using data = Data;

/// <summary>
/// Screen that owns the replay scrub bar, camera gestures and the screenshot share flow.
/// </summary>
public class UI_Screen_Replay : UI_Screen_Thumbdrift_Base
{
	/// <summary>
	/// Replay position the slider aims for, kept within 0..1 while dragging; currentTime follows it
	/// and is what the engine receives.
	/// </summary>
	public float targetTime;
	public float currentTime;
	/// <summary>
	/// Fraction of the gap to targetTime that currentTime closes each Update; 1 means it jumps
	/// straight to the target.
	/// </summary>
	public float timeEase;
	
	// BASE
	MGBaseObject _timeBar;
	MGBaseObject _timeHandle;	
	
	/// <summary>
	/// Set by handleDown and cleared in handleUp, so each touch steers either the time bar or the
	/// camera.
	/// </summary>
	bool _timeDrag;

	bool _cameraDrag;
	
	MGButton _btnShareConfirm;
	public Texture2D _shareImage;
	
	GameObject _crossHairs;
	GameObject _shareOverlays;
	
	bool _didShare;
	
	/// <summary>
	/// _doFrameCap requests a capture and _doFrameCapBuffer counts Updates so the capture starts
	/// one frame after the overlays are shown.
	/// </summary>
	bool _doFrameCap = false;
	int _doFrameCapBuffer = 0;
	
	/// <summary>
	/// True until the player has ever dragged the camera, read from the stored "didAutoShareOrbit"
	/// flag.
	/// </summary>
	bool _doAutoOrbit = false;

    public override void init()
    {
        base.init();
    }
	
	/// <summary>
	/// Lays out every element of the screen once and leaves the share overlays hidden until a share
	/// is confirmed.
	/// </summary>
	protected override void createScreenArrangement()
	{	
		_useBG = false;
		_doFrameCapBuffer = 0;
		_doFrameCap = false;

		MGLocalStorage.setInt("hasUsedReplay",1);

		base.createScreenArrangement();

		// The stored float defaults to 0, so auto orbit runs until a camera drag writes 1.
		_doAutoOrbit = MGLocalStorage.getFloat("didAutoShareOrbit",0) == 0;

		createBackBtn();
		
		// The replay starts at the end of the run and, with the small ease, drifts slowly back
		// toward the middle.
		currentTime = 1f;

		targetTime = 0.5f;

		timeEase = 0.001f;
		
		if (GE_GameEngine.instance != null)
		{
			// Random starting zoom between 0 and 0.5, so each replay frames the car a little
			// differently.
			GE_GameEngine.instance.replayCamZoomAdjust = UnityEngine.Random.value * 0.5f;
			
			Debug.Log("GE_GameEngine.instance.replayCamZoomAdjust: "+GE_GameEngine.instance.replayCamZoomAdjust);
		}
		
		_btnShareConfirm = createButtonSprite("btnShareForCoins", handleShareConfirm);
		_btnShareConfirm.s = 0.75f;
		_btnShareConfirm.y = MGUIScreenBase.bottomBorder + _btnShareConfirm.h2 + 40f;

		MGTextField.defaultFont = GE_Assets.instance.currentFont;

		MGTextField shareLabel = createText(GE_CopyDeck.Share, MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white , null, 0, 0f);
		shareLabel.transform.rotation = Quaternion.identity;
		// The label sits over the left part of the button, shifted left by 21% of its width,
		// leaving the right part for the coin amount.
		shareLabel.x = _btnShareConfirm.x - _btnShareConfirm.w * 0.42f / 2f;
		shareLabel.y = _btnShareConfirm.y;	
		containTextInFrame(shareLabel, _btnShareConfirm.w * 0.58f, _btnShareConfirm.h * 0.8f);
		shareLabel.transform.SetParent(_btnShareConfirm.transform);
		
		if (GE_GameSettings.eligibleForShareCoins)
		{
			MGTextField shareCoinsText = createText("100", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.black, GE_Assets.instance.englishFont, 0, 0f);
			shareCoinsText.transform.rotation = Quaternion.identity;
			shareCoinsText.x = _btnShareConfirm.x + _btnShareConfirm.w * 0.58f / 2f - 20f;
			shareCoinsText.y = _btnShareConfirm.y;	
			containTextInFrame(shareCoinsText, _btnShareConfirm.w * 0.3f, _btnShareConfirm.h * 0.8f);
			shareCoinsText.transform.SetParent(_btnShareConfirm.transform);
			
			MGTextField.defaultFont = GE_Assets.instance.currentFont;
		}
		else
		{
			// Without the coin reward the button uses a different sprite and the label is centred
			// on it.
			_btnShareConfirm.swapSpriteData(MGAtlasLoader.getSpriteNamed("btnShareNoCoins"));
			shareLabel.x = 0f;
		}
		
		// IN-GAME REPLAY
		MGBaseObject _clockIcon = createSprite("gClockIcon");
		_timeBar = createSprite("gTimerBar");
		_timeBar.s = 0.75f;
		_timeHandle = createSprite("gTimeSlider");
		_timeHandle.s = 0.75f;

		_timeBar.y = MGUIScreenBase.bottomBorder + _timeBar.h2 + 170f;

		// The handle starts at the right end of the bar, matching currentTime = 1.
		_timeHandle.x = _timeBar.w2;
		_timeHandle.y = _timeBar.y - 10f;

		_clockIcon.x = 0f;
		_clockIcon.y = _timeHandle.y + _timeHandle.h2 + _clockIcon.h2 + 10f;

		_crossHairs = new GameObject("crossHairs");
		_crossHairs.transform.parent = this.transform;

		// The four corners are one sprite rotated by 0, R180, R90 and -R90; each y is derived from
		// its own x, so they frame a square set by the horizontal borders in portrait and the
		// vertical ones in landscape.
		MGBaseObject _trCrossHair = createSprite("gViewFinderCorner");
		_trCrossHair.transform.parent = _crossHairs.transform;
		MGBaseObject _blCrossHair = createSprite("gViewFinderCorner");
		_blCrossHair.transform.parent = _crossHairs.transform;
		MGBaseObject _tlCrossHair = createSprite("gViewFinderCorner");
		_tlCrossHair.transform.parent = _crossHairs.transform;
		MGBaseObject _brCrossHair = createSprite("gViewFinderCorner");
		_brCrossHair.transform.parent = _crossHairs.transform;

		_blCrossHair.rz = MathLib.R180;
		_tlCrossHair.rz = MathLib.R90;
		_brCrossHair.rz = -MathLib.R90;

		// Interactables
		_shareOverlays = new GameObject("shareOverlays");
		_shareOverlays.transform.parent = this.transform;

		// Animation is switched off while the overlays are built and switched back on at the end
		// of this method.
		UI_Screen_Thumbdrift_Base.animatedUIEnabledOnNewObjects = false;			
		
		MGBaseObject _calvavexLogo = createSprite("gCALVAVEXLogo");
		_calvavexLogo.transform.parent = _shareOverlays.transform;
		MGBaseObject _bottomFrame = createSprite("gShareFrame");
		_bottomFrame.transform.parent = _shareOverlays.transform;

		if (isPortrait)
		{
			_trCrossHair.x = MGUIScreenBase.rightBorder - _trCrossHair.w2 - 20f;
			_trCrossHair.y = _trCrossHair.x;

			_blCrossHair.x = MGUIScreenBase.leftBorder + _blCrossHair.w2 + 20f;
			_blCrossHair.y = _blCrossHair.x;
			
			_tlCrossHair.x = MGUIScreenBase.leftBorder + _tlCrossHair.w2 + 20f;
			_tlCrossHair.y = -_tlCrossHair.x;
			
			_brCrossHair.x = MGUIScreenBase.rightBorder - _brCrossHair.w2 - 20f;
			_brCrossHair.y = -_brCrossHair.x;

			// Scales the frame so its base width spans twice the border, the full width of the
			// square framed by the corners.
			_bottomFrame.s = MGUIScreenBase.rightBorder * 2f / _bottomFrame.baseW;
			_bottomFrame.y = -MGUIScreenBase.rightBorder + _bottomFrame.h2;
			
			_calvavexLogo.s = 1;
			_calvavexLogo.x = MGUIScreenBase.leftBorder + _calvavexLogo.w2 + 45f;
			_calvavexLogo.y = MGUIScreenBase.rightBorder - _calvavexLogo.h2;
		}
		else
		{
			_trCrossHair.x = MGUIScreenBase.topBorder - _trCrossHair.w2 - 20f;
			_trCrossHair.y = _trCrossHair.x;

			_blCrossHair.x = MGUIScreenBase.bottomBorder + _blCrossHair.w2 + 20f;
			_blCrossHair.y = _blCrossHair.x;
			
			_tlCrossHair.x = MGUIScreenBase.bottomBorder + _tlCrossHair.w2 + 20f;
			_tlCrossHair.y = -_tlCrossHair.x;
			
			_brCrossHair.x = MGUIScreenBase.topBorder - _brCrossHair.w2 - 20f;
			_brCrossHair.y = -_brCrossHair.x;

			_bottomFrame.y = MGUIScreenBase.bottomBorder + _bottomFrame.h2;
			_bottomFrame.s = MGUIScreenBase.topBorder * 2f / _bottomFrame.baseW;
			
			_calvavexLogo.s = _bottomFrame.s;		
			_calvavexLogo.x = MGUIScreenBase.bottomBorder + _calvavexLogo.w2 + 45f;
			_calvavexLogo.y = MGUIScreenBase.topBorder - _calvavexLogo.h2;
		}
		
		Debug.Log("bottomFrame.s: "+_bottomFrame.s);

		MGTextField playerDistText = createText(GE_GameEngine.instance.getDisplayPlayerDist().ToString("n0"), MGTextField.hAlign.left, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold, GE_Assets.instance.englishFont, 72, 0f);
		
		playerDistText.x = MGUIScreenBase.leftBorder + 40f;
		playerDistText.y = _bottomFrame.y - _bottomFrame.h2 + 42f * _bottomFrame.s;
		playerDistText.z -= 25;
		
		playerDistText.transform.SetParent(_shareOverlays.transform);	

		MGTextField playerCarText = createText(GE_GameEngine.instance.currentCarName, MGTextField.hAlign.left, MGTextField.vAlign.center, Color.white, null, 84, 0f);		
		
		// The car name follows the distance text along slantForward, starting 50 units past its
		// end.
		playerCarText.transform.position = playerDistText.transform.position + (slantForward * (playerDistText.w + 50));
		
		playerCarText.transform.SetParent(_shareOverlays.transform);	
		
		// Long car names are shrunk to 75% of the right border; for example a width of 600 with a
		// border of 400 gives scale 300 / 600 = 0.5.
		if (playerCarText.w > MGUIScreenBase.rightBorder * 0.75f)
		{
			playerCarText.s = (MGUIScreenBase.rightBorder * 0.75f) / (playerCarText.w);
		}
		
		Debug.Log("GE_GameEngine.instance.currentCarLogo: "+GE_GameEngine.instance.currentCarLogo);
		
		// A car logo sprite is added only when the engine reports a non-empty logo name.
		if (GE_GameEngine.instance.currentCarLogo != String.Empty)
		{
			MGBaseObject carLogo = createSprite(GE_GameEngine.instance.currentCarLogo);
			carLogo.s = 0.75f;
			carLogo.x = MGUIScreenBase.rightBorder - carLogo.w2 - 15f;
			carLogo.y = _calvavexLogo.y + _calvavexLogo.h2 - carLogo.h2 - 15f;
			carLogo.transform.SetParent(_shareOverlays.transform);	
		}
		
		// Total, record and death counts stack at 0.25, -0.005 and -0.245 of the frame's
		// half-height, all at the same slant offset.
		MGTextField playerTotalText = createText(GE_GameSettings.totalDistanceDisplay, MGTextField.hAlign.left, MGTextField.vAlign.center, Color.white * 0.8f, GE_Assets.instance.englishFont, 30, 0f);
		playerTotalText.transform.position = _bottomFrame.transform.position + new Vector3(0,_bottomFrame.h2 * 0.25f,0) + (slantForward * (MGUIScreenBase.rightBorder - (90 * _bottomFrame.s)));
		
		playerTotalText.transform.SetParent(_shareOverlays.transform);	
		
		MGTextField playerRecordText = createText(GE_GameSettings.getDistanceRecordAdjusted(GE_GameEngine.instance.level).ToString("n0"), MGTextField.hAlign.left, MGTextField.vAlign.center, Color.white * 0.8f, GE_Assets.instance.englishFont, 30, 0f);
		playerRecordText.transform.position = _bottomFrame.transform.position + new Vector3(0,_bottomFrame.h2 * -0.005f,0) + (slantForward * (MGUIScreenBase.rightBorder - (90 * _bottomFrame.s)));
		
		playerRecordText.transform.SetParent(_shareOverlays.transform);	
		
		MGTextField playerDeathText = createText(GE_GameSettings.totalDeaths.ToString("n0"), MGTextField.hAlign.left, MGTextField.vAlign.center, Color.white * 0.8f, GE_Assets.instance.englishFont, 30, 0f);
		playerDeathText.transform.position = _bottomFrame.transform.position + new Vector3(0,_bottomFrame.h2 * -0.245f,0) + (slantForward * (MGUIScreenBase.rightBorder - (90 * _bottomFrame.s)));
		
		playerDeathText.transform.SetParent(_shareOverlays.transform);					
		
		UI_Screen_Thumbdrift_Base.animatedUIEnabledOnNewObjects = true;
		
		// The overlays appear only while a share capture is prepared.
		_shareOverlays.gameObject.SetActive(false);
	}
	
	public override void openScreen()
	{
		base.openScreen();
	}
	
	/// <summary>
	/// Shows the share overlays, hides the viewfinder so it is not captured, and asks Update to
	/// start the capture.
	/// </summary>
	private void handleShareConfirm(MGUIInteraction uii)
	{
		_shareOverlays.SetActive(true);
		_crossHairs.SetActive(false);
		_doFrameCap = true;
	}
	
	/// <summary>
	/// Captures a centred square screenshot, picks and fills in a caption, starts the share and
	/// restores the viewfinder.
	/// </summary>
	private IEnumerator frameCap()
	{
		// Waiting for the end of the frame lets ReadPixels read a fully rendered frame that
		// includes the overlays.
		yield return new WaitForEndOfFrame();

		float whDiff = (Screen.height - Screen.width);

		// Any texture left from an earlier capture is released before a new one is made.
		if (_shareImage != null)
		{
			Destroy(_shareImage);
		}
		
		if (isPortrait)
		{
			// Portrait captures a Screen.width square and landscape a Screen.height square; the
			// source rect is offset by half the difference of the sides so the square is centred,
			// vertically in portrait and horizontally in landscape. Example: 1080x1920 portrait
			// gives a 1080x1080 square read from y = 420.
			_shareImage = new Texture2D(Screen.width, Screen.width);
		}
		else
		{
			_shareImage = new Texture2D(Screen.height, Screen.height);
		}

		// SQUARE SCREEN
		_shareImage.ReadPixels(new Rect(Mathf.Max(0, -whDiff / 2), Mathf.Max(0, whDiff / 2), _shareImage.width, _shareImage.height), 0, 0);
		_shareImage.Apply(); 				

		Debug.LogWarning("Car was "+GE_GameSettings.selectedCar.ToLower());

		// Standard is always in the pool unless a distance rule below replaces the whole list.
		List<ShareText.eShareType> chosenShareTypes = new List<ShareText.eShareType>();

		chosenShareTypes.Add(ShareText.eShareType.Standard);

		// Runs under 50 use only the Crap texts 90% of the time; runs over 200 use only Standard
		// 30% of the time; otherwise a car-specific type is added by substring of the lowercased
		// car name.
		if (GE_GameEngine.instance.getDisplayPlayerDist() < 50 && UnityEngine.Random.value < 0.9f)
		{
			chosenShareTypes.Clear();
			chosenShareTypes.Add(ShareText.eShareType.Crap);
		}
		else if (GE_GameEngine.instance.getDisplayPlayerDist() > 200 && UnityEngine.Random.value < 0.3f)
		{
			chosenShareTypes.Clear();
			chosenShareTypes.Add(ShareText.eShareType.Standard);
		}		
		else if (GE_GameSettings.selectedCar.ToLower().Contains("outatime"))
		{
			chosenShareTypes.Add(ShareText.eShareType.Outatime);
		}
		else if (GE_GameSettings.selectedCar.ToLower().Contains("radrex"))
		{
			chosenShareTypes.Add(ShareText.eShareType.RadRexV8);
		}
		else if (GE_GameSettings.selectedCar.ToLower().Contains("voxeylady"))
		{
			chosenShareTypes.Add(ShareText.eShareType.VoxeyLady);
		}
		else if (GE_GameSettings.selectedCar.ToLower().Contains("treaded") || GE_GameSettings.selectedCar.ToLower().Contains("greenpeace"))
		{
			chosenShareTypes.Add(ShareText.eShareType.Tank);
		}
		else if (GE_GameSettings.selectedCar.ToLower().Contains("gtr"))
		{
			chosenShareTypes.Add(ShareText.eShareType.GTR);
		}
		else if (GE_GameSettings.selectedCar.ToLower().Contains("jacksepticeye"))
		{
			chosenShareTypes.Add(ShareText.eShareType.JackSepticEye);
		}
		else if (GE_GameSettings.selectedCar.ToLower().Contains("romanatwod"))
		{
			chosenShareTypes.Add(ShareText.eShareType.RomanAtwod);
		}
		else if (GE_GameSettings.selectedCar.ToLower().Contains("trike"))
		{
			chosenShareTypes.Add(ShareText.eShareType.Trike);
		}
		else if (GE_GameSettings.selectedCar.ToLower().Contains("corvettec6z06"))
		{
			chosenShareTypes.Add(ShareText.eShareType.CorvetteC6Z06);
		}		
		else
		{
			// Fallback looks for an enum name exactly equal to the car name, case-sensitive, and
			// logs a warning when the last name is reached without a match.
			string[]enums = Enum.GetNames( typeof(ShareText.eShareType));
			for (int i = 0; i < enums.Length; i++)
			{
				if (enums[i] == GE_GameSettings.selectedCar)
				{
					Debug.Log("Added shares for "+GE_GameSettings.selectedCar);
					chosenShareTypes.Add((ShareText.eShareType)Enum.Parse(typeof(ShareText.eShareType), enums[i]));
					break;
				}
				else if (i == enums.Length - 1)
				{
					Debug.LogWarning("Couldn't find share text for "+GE_GameSettings.selectedCar);
				}				
			}			
		}

		// Standard texts are inserted at the front, so indices below numberOfStandardQuotes are
		// standard and the rest are the chosen special types.
		int numberOfStandardQuotes = 0;

		List<ShareText> sharePossibilities = new List<ShareText>();
		foreach(ShareText s in data.shareText)
		{
			if (chosenShareTypes.Contains(s.shareType))
			{
				if (s.shareType == ShareText.eShareType.Standard)
				{
					numberOfStandardQuotes++;
					sharePossibilities.Insert(0,s);
				}
				else
				{
					sharePossibilities.Add(s);
				}
			}
		}

		bool useStandardQuoteInRandomisation = true;

		// When special texts exist there is a 70% chance the standard ones are excluded from the
		// draw.
		if (numberOfStandardQuotes != sharePossibilities.Count && UnityEngine.Random.value < 0.7f)
		{
			useStandardQuoteInRandomisation = false;

		}
		
		// Random.Range with int arguments excludes the maximum; for example 5 standard and 3
		// special texts give an index in 5..7, or in 0..7 when standard texts are allowed.
		int chosenQuote = UnityEngine.Random.Range( (useStandardQuoteInRandomisation? 0 : numberOfStandardQuotes) ,sharePossibilities.Count);

		Debug.Log("Share text: "+numberOfStandardQuotes+" / "+chosenQuote+" / "+useStandardQuoteInRandomisation+" / "+sharePossibilities.Count);

		// Parse it
		string shareString = sharePossibilities[chosenQuote].shareString;
				
		// Placeholders are replaced in every occurrence: "^" with the displayed distance, "*" with
		// today's weekday name, "~" with the stored share text string.
		shareString = shareString.Replace("^",GE_GameEngine.instance.getDisplayPlayerDist().ToString());
		shareString = shareString.Replace("*",System.DateTime.Now.DayOfWeek.ToString());
		shareString = shareString.Replace("~",GE_GameSettings.shareTextString);
		
		Debug.Log("SHARED MESSAGE: "+shareString);

		// The handler is added each time a capture runs and removed when the share completes.
		MGSocial.ShareComplete += new Action(OnShareComplete);
		
		MGSocial.ShareImage(shareString, _shareImage);
		
		MGGameServices.SetAchievement(data.achievement.share_photo,true);
		
		if (_shareImage != null)
		{
			Destroy(_shareImage);
		}
		
		// The overlays stay visible here; WaitToFinishShareProcess hides them after the share
		// finishes.
		_crossHairs.gameObject.SetActive(true);
		
		_didShare = false;
	}

	/// <summary>
	/// Unsubscribes itself first so each subscription made in frameCap is handled once.
	/// </summary>
	void OnShareComplete()
	{
		MGSocial.ShareComplete -= OnShareComplete;
		StartCoroutine(WaitToFinishShareProcess());
	}

	/// <summary>
	/// Waits 1.5 seconds after the share completes, then hides the overlays and opens the
	/// share-done screen.
	/// </summary>
	private IEnumerator WaitToFinishShareProcess()
	{
		yield return new WaitForSeconds(1.5f);

		_shareOverlays.gameObject.SetActive(false);
		
		MGMenuSystem.instance.openUIScreen<UI_Screen_DidShare>();
	}

    /// <summary>
    /// Back always returns to the game-over screen.
    /// </summary>
    protected override void handleBack(MGUIInteraction uii = null)
    {
        MGMenuSystem.instance.openUIScreen<UI_Screen_Gameover>();
    }

    public override bool handleDown(int tID, Vector3 tPosition)
    {
        bool b = base.handleDown(tID, tPosition);
		
		// A touch within 150 world units vertically of the bar scrubs time; anywhere else steers
		// the camera.
		if (Mathf.Abs(screenCamera.ScreenToWorldPoint(tPosition).y - _timeBar.y) < 150f)
		{
			_timeDrag = true;
			_cameraDrag = false;
		}
		else
		{
			_cameraDrag = true;
		}

        return b;
    }
    	
    public override bool handleMoved(Vector3 tVec, int tID, Vector3 tPosition)
    {
        bool b = base.handleMoved(tVec, tID, tPosition);
		
		if (_timeDrag)
		{
			timeEase = 1f;

			// Horizontal drag moves the target by 0.0035 per unit, so a 100-unit drag moves 0.35
			// of the replay; timeEase = 1 makes the position follow at once.
			targetTime += tVec.x * 0.0035f;

			if (targetTime > 1f)
			{
				targetTime = 1f;
			}
			if (targetTime < 0f)
			{
				targetTime = 0f;
			}
		}

		if (_cameraDrag)
		{
			// Any camera drag stops the automatic orbit, on this and later visits.
			_doAutoOrbit = false;

			MGLocalStorage.setFloat("didAutoShareOrbit",1);

			// Horizontal drag turns the orbit target; vertical drag changes the height target with
			// the sign flipped, limited to -0.5..0.25.
			GE_GameEngine.instance.replayOrbitAdjustTarget += tVec.x * 0.001f;
			
			GE_GameEngine.instance.replayCamHeightAdjustTarget += tVec.y * -0.002f;
			
			if (GE_GameEngine.instance.replayCamHeightAdjustTarget > 0.25f)
			{
				GE_GameEngine.instance.replayCamHeightAdjustTarget = 0.25f;
			}
			if (GE_GameEngine.instance.replayCamHeightAdjustTarget < -0.5f)
			{
				GE_GameEngine.instance.replayCamHeightAdjustTarget = -0.5f;
			}
		}

        return b;
    }
    	
    public override bool handleUp(int tID, Vector3 tPosition)
    {
        bool b = base.handleUp(tID, tPosition);
		
		_cameraDrag = false;

		_timeDrag = false;

        return b;
    }

    public override bool handlePinchClose(float mag, float ratio, Vector3 centroid)
    {
        bool b = base.handlePinchClose(mag, ratio, centroid);

		// Pinch-close zooms by mag times 100 and is floored at -0.33; pinch-open raises it and
		// caps it at 1.33.
		GE_GameEngine.instance.replayCamZoomAdjust -= (mag * 100f);

		if (GE_GameEngine.instance.replayCamZoomAdjust < -0.33f)
		{
			GE_GameEngine.instance.replayCamZoomAdjust = -0.33f;
		}

        return b;
    }

    public override bool handlePinchOpen(float mag, float ratio, Vector3 centroid)
    {
        bool b = base.handlePinchClose(mag, ratio, centroid);
		
		GE_GameEngine.instance.replayCamZoomAdjust += (mag * 100f);
		
		if (GE_GameEngine.instance.replayCamZoomAdjust > 1.33f)
		{
			GE_GameEngine.instance.replayCamZoomAdjust = 1.33f;
		}
		
        return b;
    }

    public override bool handleMouseWheel(float wDelta, Vector3 mousePosition)
    {
        bool b = base.handleMouseWheel(wDelta, mousePosition);

		GE_GameEngine.instance.replayCamZoomAdjust += (wDelta * 0.05f);
		
		// The wheel path allows zoom down to -0.5, lower than the -0.33 floor used for
		// pinch-close.
		GE_GameEngine.instance.replayCamZoomAdjust = Mathf.Clamp(GE_GameEngine.instance.replayCamZoomAdjust, -0.5f, 1.33f);

        return b;
    }
	
	//----------------------------------
	// UPDATE
	//
	public override void Update()
	{
		base.Update();

		// Auto orbit adds 0.001 to the orbit target each frame until a camera drag turns it off.
		if (_doAutoOrbit)
		{
			GE_GameEngine.instance.replayOrbitAdjustTarget += 0.001f;
		}

		if (_doFrameCap)
		{
			// The counter is reset only in createScreenArrangement, so a second share on the same
			// screen captures on the next Update.
			_doFrameCapBuffer++;

			// The first Update after confirming makes the counter 1 and the second makes it 2, so
			// one frame with the overlays is drawn before the capture starts.
			if (_doFrameCapBuffer > 1)
			{
				StartCoroutine(frameCap());
				_doFrameCap = false;

			}
		}

		// Exponential ease: from 1 toward 0.5 with ease 0.001, the first step gives 1 + (0.5 - 1)
		// × 0.001 = 0.9995.
		currentTime += (targetTime - currentTime) * timeEase;

		// timeEase creeps toward 1 each frame, so the slow initial drift speeds up over time.
		timeEase += (1f - timeEase) * MGTime.delta10 * 0.01f;
		
		// Maps currentTime 0 to -w2 and 1 to w - w2 along the bar.
		_timeHandle.x = (-_timeBar.w2) + (_timeBar.w * currentTime);
		
		// The eased position, not targetTime, is what the engine replays.
		GE_GameEngine.instance.setReplayPoint(currentTime);
	}	
}
