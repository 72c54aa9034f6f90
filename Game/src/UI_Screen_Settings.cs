using System;
using UnityEngine;

public class UI_Screen_Settings : UI_Screen_Thumbdrift_Base
{
	private MGSliderBar _turnSensitivity;

	private MGTextField _tmLabel;

	private MGTextField _tsfxLabel;

	private MGTextField _tnLabel;

	private MGTextField _tctrlLabel;

	private MGTextField _tLanguageLabel;

	private MGButton _restorePurchasesBtn;

	private MGButton _removeAdsBtn;

	private TouchScreenKeyboard _keyboard;

	private string _enteredCode;

	private bool _hasEnteredCode;

	private int _secretReset;

	private bool _waitingForPurchasesRestored;

	private bool _iapInProgress;

	private bool _waitingForPurchaseApproval;

	private MGTextField _tQualityLabel;

	protected override void createScreenArrangement()
	{
		base.createScreenArrangement();
		_waitingForPurchasesRestored = false;
		createBackBtn();
		MGTextField.defaultFont = GE_Assets.instance.currentFont;
		MGBaseObject secretTutorialSpot = createSprite("gCoinIcon");
		secretTutorialSpot.x = MGUIScreenBase.rightBorder - secretTutorialSpot.w2;
		secretTutorialSpot.y = MGUIScreenBase.topBorder - secretTutorialSpot.h2;
		secretTutorialSpot.GetComponent<Renderer>().enabled = false;
		// The coin icon is an invisible hotspot in the top-right corner. Interacting with it
		// starts the tutorial, but only for players who have already played it.
		setObjectInteraction(secretTutorialSpot, handleSecretTutorial, MGUIInteraction.interactionPhase.all, 5f);
		// Slider range is 0.25 to 1 with a default of 0.6. The value is stored under
		// "steerSensitivity".
		_turnSensitivity = createSliderBar("gSliderBase", "gSliderHandle", 0.25f, 1f, 0.6f, 10f, true, changeSliderVal, saveSliderVal, "steerSensitivity", GE_CopyDeck.SteerSensitivity, 5f, 3f);
		// Label bands run from 0 to 1.01 so the top value of 1.0 still falls inside the Max band.
		_turnSensitivity.addLabelOverride(0f, 0.26f, GE_CopyDeck.SliderMin);
		_turnSensitivity.addLabelOverride(0.26f, 0.45f, GE_CopyDeck.SliderLow);
		_turnSensitivity.addLabelOverride(0.45f, 0.75f, GE_CopyDeck.SliderNormal);
		_turnSensitivity.addLabelOverride(0.75f, 0.9f, GE_CopyDeck.SliderHigh);
		_turnSensitivity.addLabelOverride(0.9f, 1.01f, GE_CopyDeck.SliderMax);
		_turnSensitivity.updateLabelDisplay();
		_turnSensitivity.sliderLabel.rz = 0f;
		_turnSensitivity.rz = MathLib.degreesToRadians(10f);
		_turnSensitivity.transform.parent = base.transform;
		MGBaseObject sensitivityIcon = createSprite("gSensitivityIcon");
		// The icon is parented to the handle so it moves with it. LPZ is called before the local
		// offsets are applied.
		sensitivityIcon.transform.parent = _turnSensitivity.sliderHandle.transform;
		sensitivityIcon.LPZ();
		sensitivityIcon.x -= 9f;
		sensitivityIcon.y += 18f;
		sensitivityIcon.z -= 50f;
		sensitivityIcon.s = 0.75f;
		// Phones always get the reduced slider. Tablets get it only when the slider base is wider
		// than the right border minus a 50-unit margin.
		if (!MGDeviceData.isTablet || MGUIScreenBase.rightBorder - 50f < _turnSensitivity.sliderBase.w)
		{
			_turnSensitivity.s = 0.75f;
		}
		_turnSensitivity.y = MGUIScreenBase.topBorder - 240f;
		MGBaseObject musicToggle = createSprite("gToggleBtn");
		setObjectInteraction(musicToggle, handleToggleMusic);
		musicToggle.x = 120f;
		musicToggle.y = _turnSensitivity.y - 140f;
		MGTextField musicCaption = createText(GE_CopyDeck.Music);
		// Each caption is pushed back along slantForward by half its own width, half the toggle's
		// width and a 30-unit gap, so longer captions stay clear of the button.
		musicCaption.transform.position = musicToggle.transform.position - slantForward * (musicCaption.w2 + musicToggle.w2 + 30f) + new Vector3(-20f, 20f, 0f);
		_tmLabel = createText(GE_CopyDeck.On, MGTextField.hAlign.center, MGTextField.vAlign.center, Color.black, null, 50);
		_tmLabel.transform.position = musicToggle.transform.position + new Vector3(-18f, 30f, -50f);
		if (MGLocalStorage.getInt("musicOn", 1) <= 0)
		{
			_tmLabel.setString(GE_CopyDeck.Off);
			changeTargetFadeColorOnObj(_tmLabel, Color.white);
			musicToggle.setCurrentFrame(1);
		}
		MGBaseObject greyBand = createSprite("gGreyBand");
		// The band's x-scale is the full screen width (twice rightBorder) over the sprite width,
		// plus 0.5 extra. This keeps the band reaching both edges after the 10-degree rotation.
		greyBand.sx = MGUIScreenBase.rightBorder * 2f / greyBand.w + 0.5f;
		greyBand.y = musicToggle.y;
		greyBand.rz = MathLib.degreesToRadians(10f);
		// The band sits 5 units further in z than its toggle, so it draws behind it.
		greyBand.z = musicToggle.z + 5f;
		MGBaseObject sfxToggle = createSprite("gToggleBtn");
		setObjectInteraction(sfxToggle, handleToggleSFX);
		sfxToggle.x = 120f;
		// Each toggle is one full button height below the previous one, overlapped by 20 units.
		sfxToggle.y = musicToggle.y - sfxToggle.h2 - sfxToggle.h2 + 20f;
		MGTextField sfxCaption = createText(GE_CopyDeck.SoundFX);
		sfxCaption.transform.position = sfxToggle.transform.position - slantForward * (sfxCaption.w2 + sfxToggle.w2 + 30f) + new Vector3(-20f, 20f, 0f);
		_tsfxLabel = createText(GE_CopyDeck.On, MGTextField.hAlign.center, MGTextField.vAlign.center, Color.black, null, 50);
		_tsfxLabel.transform.position = sfxToggle.transform.position + new Vector3(-18f, 30f, -50f);
		if (MGLocalStorage.getInt("sfxOn", 1) <= 0)
		{
			_tsfxLabel.setString(GE_CopyDeck.Off);
			changeTargetFadeColorOnObj(_tsfxLabel, Color.white);
			sfxToggle.setCurrentFrame(1);
		}
		greyBand = createSprite("gGreyBand");
		greyBand.sx = MGUIScreenBase.rightBorder * 2f / greyBand.w + 0.5f;
		greyBand.y = sfxToggle.y;
		greyBand.rz = MathLib.degreesToRadians(10f);
		greyBand.z = sfxToggle.z + 5f;
		MGBaseObject flipToggle = createSprite("gToggleBtn");
		setObjectInteraction(flipToggle, handleToggleControlFlip);
		flipToggle.x = 120f;
		flipToggle.y = sfxToggle.y - sfxToggle.h2 - flipToggle.h2 + 20f;
		MGTextField flipCaption = createText(GE_CopyDeck.FlipControls);
		flipCaption.transform.position = flipToggle.transform.position - slantForward * (flipCaption.w2 + flipToggle.w2 + 30f) + new Vector3(-20f, 20f, 0f);
		_tctrlLabel = createText(GE_CopyDeck.Off, MGTextField.hAlign.center, MGTextField.vAlign.center, Color.black, null, 50);
		_tctrlLabel.transform.position = flipToggle.transform.position + new Vector3(-18f, 30f, -50f);
		// The stored invertSteer value is read the other way round from musicOn and sfxOn: 0 or
		// less means flipping is On (frame 0, black text). The default of 1 therefore shows Off.
		if (MGLocalStorage.getInt("invertSteer", 1) <= 0)
		{
			_tctrlLabel.setString(GE_CopyDeck.On);
			changeTargetFadeColorOnObj(_tctrlLabel, Color.black);
			flipToggle.setCurrentFrame(0);
		}
		else
		{
			_tctrlLabel.setString(GE_CopyDeck.Off);
			changeTargetFadeColorOnObj(_tctrlLabel, Color.white);
			flipToggle.setCurrentFrame(1);
		}
		greyBand = createSprite("gGreyBand");
		greyBand.sx = MGUIScreenBase.rightBorder * 2f / greyBand.w + 0.5f;
		greyBand.y = flipToggle.y;
		greyBand.rz = MathLib.degreesToRadians(10f);
		greyBand.z = flipToggle.z + 5f;
		MGBaseObject qualityToggle = createSprite("gToggleBtn");
		setObjectInteraction(qualityToggle, handleToggleQuality);
		qualityToggle.x = 120f;
		qualityToggle.y = flipToggle.y - flipToggle.h2 - qualityToggle.h2 + 20f;
		qualityToggle.setCurrentFrame(1);
		MGTextField qualityCaption = createText(GE_CopyDeck.GraphicsQuality);
		qualityCaption.transform.position = qualityToggle.transform.position - slantForward * (qualityCaption.w2 + qualityToggle.w2 + 30f) + new Vector3(-20f, 20f, 0f);
		_tQualityLabel = createText(GE_CopyDeck.SliderMax, MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, null, 50);
		_tQualityLabel.transform.position = qualityToggle.transform.position + new Vector3(-18f, 30f, -50f);
		containTextInFrame(_tQualityLabel, qualityToggle);
		// Level 2 is Low and level 1 is Med. Any other value, including 0, is labelled High.
		if (GE_GameSettings.performanceLevel == GE_GameSettings.PERFORMANCE_LOW)
		{
			_tQualityLabel.setString(GE_CopyDeck.GraphicsQualityLow);
			changeTargetFadeColorOnObj(_tQualityLabel, Color.black);
			qualityToggle.setCurrentFrame(0);
		}
		else if (GE_GameSettings.performanceLevel == GE_GameSettings.PERFORMANCE_MED)
		{
			_tQualityLabel.setString(GE_CopyDeck.GraphicsQualityMed);
			changeTargetFadeColorOnObj(_tQualityLabel, Color.black);
			qualityToggle.setCurrentFrame(0);
		}
		else
		{
			_tQualityLabel.setString(GE_CopyDeck.GraphicsQualityHigh);
			changeTargetFadeColorOnObj(_tQualityLabel, Color.black);
			qualityToggle.setCurrentFrame(0);
		}
		greyBand = createSprite("gGreyBand");
		greyBand.sx = MGUIScreenBase.rightBorder * 2f / greyBand.w + 0.5f;
		greyBand.y = qualityToggle.y;
		greyBand.rz = MathLib.degreesToRadians(10f);
		greyBand.z = qualityToggle.z + 5f;
		MGBaseObject languageToggle = createSprite("gToggleBtn");
		setObjectInteraction(languageToggle, handleToggleLanguage);
		languageToggle.x = 120f;
		languageToggle.y = qualityToggle.y - qualityToggle.h2 - languageToggle.h2 + 20f;
		MGTextField languageCaption = createText(GE_CopyDeck.Language);
		languageCaption.transform.position = languageToggle.transform.position - slantForward * (languageCaption.w2 + languageToggle.w2 + 30f) + new Vector3(-20f, 20f, 0f);
		_tLanguageLabel = createText(GE_CopyDeck.LanguageTranslated, MGTextField.hAlign.center, MGTextField.vAlign.center, Color.black, null, 50);
		_tLanguageLabel.transform.position = languageToggle.transform.position + new Vector3(-18f, 30f, -50f);
		_tLanguageLabel.setString(GE_CopyDeck.LanguageTranslated);
		changeTargetFadeColorOnObj(_tLanguageLabel, Color.white);
		languageToggle.setCurrentFrame(1);
		ScaleTextFitObject(_tLanguageLabel, languageToggle, 0.75f, 0.35f);
		greyBand = createSprite("gGreyBand");
		greyBand.sx = MGUIScreenBase.rightBorder * 2f / greyBand.w + 0.5f;
		greyBand.y = languageToggle.y;
		greyBand.rz = MathLib.degreesToRadians(10f);
		greyBand.z = languageToggle.z + 5f;
		MGTextField.defaultFont = GE_Assets.instance.currentFont;
		_restorePurchasesBtn = createLabeledButtonSprite(GE_CopyDeck.RestorePurchases, "gRectangleBtn", handleRestorePurchases);
		if (!MGDeviceData.isTablet)
		{
			_restorePurchasesBtn.s = 0.75f;
		}
		_restorePurchasesBtn.label.rz = 0f;
		_restorePurchasesBtn.y = MGUIScreenBase.bottomBorder + _restorePurchasesBtn.h2 + 35f;
		// In landscape the buttons move to the right edge. In portrait they keep their default x.
		if (Screen.width > Screen.height)
		{
			_restorePurchasesBtn.x = MGUIScreenBase.rightBorder - _restorePurchasesBtn.w2 - 20f;
		}
		if (!MGIAP.isStoreReady || !NetChecker.Instance.isNetVerified())
		{
			_restorePurchasesBtn.visible = false;
		}
		_restorePurchasesBtn.visible = false;
		MGButton supportBtn = createLabeledButtonSprite(GE_CopyDeck.Support, "gRectangleBtn", handleSupport);
		supportBtn.s = 0.001f;
		supportBtn.label.rz = 0f;
		// The support button stacks above the restore button only when restore is visible.
		// Otherwise it sits at the bottom border.
		if (_restorePurchasesBtn != null && _restorePurchasesBtn.visible)
		{
			supportBtn.y = _restorePurchasesBtn.y + _restorePurchasesBtn.h2 + supportBtn.h2 + 35f;
		}
		else
		{
			supportBtn.y = MGUIScreenBase.bottomBorder + supportBtn.h2 + 35f;
		}
		if (Screen.width > Screen.height)
		{
			supportBtn.x = MGUIScreenBase.rightBorder - supportBtn.w2 - 20f;
		}
		MGButton enterCodeBtn = createLabeledButtonSprite(GE_CopyDeck.EnterCode, "gRectangleBtn", handleCarCodeClick);
		if (!MGDeviceData.isTablet)
		{
			enterCodeBtn.s = 0.75f;
		}
		enterCodeBtn.label.rz = 0f;
		enterCodeBtn.y = supportBtn.y + supportBtn.h2 + enterCodeBtn.h2 + 35f;
		if (Screen.width > Screen.height)
		{
			enterCodeBtn.x = MGUIScreenBase.rightBorder - enterCodeBtn.w2 - 20f;
		}
	}

	private void handleSupport(MGUIInteraction uii)
	{
		if (uii.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			GE_Analytics.Linkout("support email");
			SendEmail();
		}
	}

	private void SendEmail()
	{
		string deviceId = GE_UniqueIdentifier.generateDeviceUniqueIdentifier(true);
		string to = "support@thumbdrift.example";
		// Only the first six characters of the device identifier go into the subject. Substring
		// throws if the identifier is shorter than six characters.
		string sub = MyEscapeURL("Thumb Drift support | " + SystemInfo.operatingSystem + " | " + deviceId.Substring(0, 6) + "");
		string msg = "Put your message here";
		// Stat E is lifetime coins minus current coins, i.e. coins spent. For example, 5000 earned
		// and 1200 held gives "E: 3800".
		string stats = "A: " + GE_GameSettings.totalDistanceAdjusted + " | B: " + GE_GameSettings.getMissionNum() + " | C: " + GE_GameSettings.missionsSkipped + " | D: " + GE_GameSettings.totalCoinsAllTime + " | E: " + (GE_GameSettings.totalCoinsAllTime - GE_GameSettings.numCoins) + " | F: " + GE_GameSettings.numCarsOwned + " | G: " + GE_GameSettings.totalDeaths;
		// The Remove Ads entry prints the negation of the stored flag. With useAds false the line
		// reads "Remove Ads: True".
		string deviceInfo = "Build: " + GE_Main.instance.vnum + "\nOS: " + SystemInfo.operatingSystem + "\nModel: " + SystemInfo.deviceModel + "\nNotifications: " + MGNotifications.isNotificationsAllowed + "\nRemove Ads: " + !GE_GameSettings.useAds + "\nLang: " + Application.systemLanguage + "/" + GE_GameSettings.chosenLanguage + "\nNetwork: " + NetChecker.Instance.isNetVerified() + "\nStats: [" + stats + "]";
		// The header line and the device block come before the placeholder message, so the user
		// types below the technical info.
		string body = MyEscapeURL("[Thumbdrift Technical Support Info. Do not remove]\n" + deviceInfo + "\n-----------------------\n" + msg);
		Application.OpenURL("mailto:" + to + "?subject=" + sub + "&body=" + body);
	}

	private string MyEscapeURL(string url)
	{
		return WWW.EscapeURL(url).Replace("+", "%20");
	}

	private void handleCarCodeClick(MGUIInteraction uii)
	{
		if (uii.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			Debug.LogError("LOAD CAR CODES");
			GE_Assets.instance.LoadCars(loadAll: false, null, loadIfCarCode: true, "");
			_keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default, false);
		}
	}

	private void changeSliderVal(MGSliderBar slider, float val)
	{
	}

	private void saveSliderVal(MGSliderBar slider, float val)
	{
	}

	private void handleRestorePurchases(MGUIInteraction uii = null)
	{
		// One store operation at a time: restore and purchase requests are ignored while either is
		// pending.
		if (!_iapInProgress && !_waitingForPurchasesRestored)
		{
			_waitingForPurchasesRestored = true;
			MGMeshUtil.setMeshColor(_restorePurchasesBtn, new Color(1f, 1f, 1f, 0.5f));
			// Restore also listens to TransactionComplete because restored items can arrive there
			// with the restored state.
			MGIAP.TransactionComplete += purchaseCallback;
			MGIAP.PurchasesRestored += restorePurchasesCallback;
			GE_Analytics.RestorePurchasesBegin();
			MGIAP.RestorePurchases();
		}
	}

	public void restorePurchasesCallback(IAP_GENERIC_STATE inState, string msg)
	{
		// The button is re-enabled for every restore result. The handler is unsubscribed only on
		// failed or restored, so other states leave it listening.
		_waitingForPurchasesRestored = false;
		MGMeshUtil.setMeshColor(_restorePurchasesBtn, new Color(1f, 1f, 1f, 1f));
		GE_Analytics.RestorePurchasesCallback(inState.ToString());
		switch (inState)
		{
		case IAP_GENERIC_STATE.failed:
			MGIAP.PurchasesRestored -= restorePurchasesCallback;
			MGNotifications.ShowOSNativePopup("Restore Failed", msg);
			break;
		case IAP_GENERIC_STATE.restored:
			MGIAP.PurchasesRestored -= restorePurchasesCallback;
			MGNotifications.ShowOSNativePopup(GE_CopyDeck.FinishRestoreTitle, GE_CopyDeck.FinishRestoreSubtitle);
			break;
		}
	}

	private void handleRemoveAds(MGUIInteraction uii)
	{
		if (!NetChecker.Instance.isNetVerified())
		{
			Debug.Log("Not connect to internet");
			MGNotifications.ShowOSNativePopup(GE_CopyDeck.StartPurchaseFailTitle, GE_CopyDeck.StartPurchaseFailSubtitle);
		}
		else if (!_iapInProgress && !_waitingForPurchasesRestored)
		{
			// _removeAdsBtn may be null, so every use of it is guarded.
			if (_removeAdsBtn != null)
			{
				MGMeshUtil.setMeshColor(_removeAdsBtn, new Color(1f, 1f, 1f, 0.5f));
			}
			_iapInProgress = true;
			MGIAP.TransactionComplete += purchaseCallback;
			MGIAP.purchaseItem("gopremium");
			GE_Analytics.PurchaseBegin("gopremium");
		}
	}

	public void purchaseCallback(IAP_GENERIC_STATE inState, string productID)
	{
		switch (inState)
		{
		case IAP_GENERIC_STATE.failed:
			MGIAP.TransactionComplete -= purchaseCallback;
			MGNotifications.ShowOSNativePopup(GE_CopyDeck.CompletePurchaseFailTitle, GE_CopyDeck.CompletePurchaseFailSubtitle);
			break;
		case IAP_GENERIC_STATE.succeeded:
			GE_GameSettings.setItemPurchaseded(productID);
			// The approval popup appears only when an earlier callback reported the purchase as
			// deferred.
			if (_waitingForPurchaseApproval)
			{
				MGNotifications.ShowOSNativePopup(GE_CopyDeck.PurchaseApprovedTitle, GE_CopyDeck.PurchaseApprovedSubtitle);
			}
			MGIAP.TransactionComplete -= purchaseCallback;
			GE_GameSettings.setItemPurchaseded(productID);
			if (_removeAdsBtn != null)
			{
				_removeAdsBtn.destruct();
			}
			break;
		case IAP_GENERIC_STATE.restored:
			GE_GameSettings.setItemPurchaseded(productID);
			break;
		case IAP_GENERIC_STATE.deferred:
			Debug.Log("pending purchase -- handle deferred callback");
			_waitingForPurchaseApproval = true;
			break;
		}
		// Analytics are logged for every state of the premium product, including deferred.
		if (productID == "gopremium")
		{
			GE_Analytics.PurchaseEnd(inState.ToString(), MGIAP.getDisplayName("gopremium"), "Premium", MGIAP.getUnformattedPrice("gopremium"), "gopremium");
		}
		if (_removeAdsBtn != null)
		{
			MGMeshUtil.setMeshColor(_removeAdsBtn, new Color(1f, 1f, 1f, 1f));
		}
		// In-progress is cleared for every state, including deferred, so another purchase can
		// start while approval is pending.
		_iapInProgress = false;
	}

	private void handleSecretTutorial(MGUIInteraction uii = null)
	{
		if (GE_GameSettings.hasPlayedTutorial)
		{
			GE_Main.instance.startLevel(Data.Tracks.tutorial);
		}
	}

	private void handleSecretReset(MGUIInteraction uii = null)
	{
		_secretReset++;
		// The counter resets data on the 13th call and then starts again from zero.
		if (_secretReset > 12)
		{
			_secretReset = 0;
			handleResetData();
		}
	}

	private void handleToggleMusic(MGUIInteraction uii)
	{
		if (uii.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			MGSoundManager.instance.playSoundByName("UI_toggle");
			// A missing key counts as 1 (on), so the first tap turns music off.
			if (MGLocalStorage.getInt("musicOn", 1) > 0)
			{
				MGLocalStorage.setInt("musicOn", 0);
				_tmLabel.setString(GE_CopyDeck.Off);
				_tmLabel.setColor(Color.white);
				uii.parentObj.setCurrentFrame(1);
			}
			else
			{
				MGLocalStorage.setInt("musicOn", 1);
				_tmLabel.setString(GE_CopyDeck.On);
				_tmLabel.setColor(Color.black);
				uii.parentObj.setCurrentFrame(0);
			}
		}
		// This runs on every interaction phase, not only on release. The music state is re-applied
		// from storage each time, so repeated calls must be harmless.
		if (MGLocalStorage.getInt("musicOn", 1) < 1)
		{
			MGSoundManager.instance.ChangeMusicVolume(0f);
			MGSoundManager.instance.stopMusic();
		}
		else
		{
			MGSoundManager.instance.ChangeMusicVolume(0.6f);
			MGSoundManager.instance.setMusic("td_menuloop");
		}
	}

	private void handleToggleSFX(MGUIInteraction uii)
	{
		if (uii.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			MGSoundManager.instance.playSoundByName("UI_toggle");
			if (MGLocalStorage.getInt("sfxOn", 1) > 0)
			{
				MGLocalStorage.setInt("sfxOn", 0);
				_tsfxLabel.setString(GE_CopyDeck.Off);
				_tsfxLabel.setColor(Color.white);
				uii.parentObj.setCurrentFrame(1);
			}
			else
			{
				MGLocalStorage.setInt("sfxOn", 1);
				_tsfxLabel.setString(GE_CopyDeck.On);
				_tsfxLabel.setColor(Color.black);
				uii.parentObj.setCurrentFrame(0);
			}
		}
		// SFX volume is applied on every phase from the stored flag. Anything below 1 mutes it.
		if (MGLocalStorage.getInt("sfxOn", 1) < 1)
		{
			MGSoundManager.instance.ChangeVolume(0f);
		}
		else
		{
			MGSoundManager.instance.ChangeVolume(1f);
		}
	}

	private void handleToggleControlFlip(MGUIInteraction uii)
	{
		if (uii.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			MGSoundManager.instance.playSoundByName("UI_toggle");
			// Stores the opposite of the current value as a strict 0/1. Any stored value of 0 or
			// less becomes 1, and anything else becomes 0.
			MGLocalStorage.setInt("invertSteer", (MGLocalStorage.getInt("invertSteer", 1) <= 0) ? 1 : 0);
			if (MGLocalStorage.getInt("invertSteer", 1) <= 0)
			{
				_tctrlLabel.setString(GE_CopyDeck.On);
				_tctrlLabel.setColor(Color.black);
				uii.parentObj.setCurrentFrame(0);
			}
			else
			{
				_tctrlLabel.setString(GE_CopyDeck.Off);
				_tctrlLabel.setColor(Color.white);
				uii.parentObj.setCurrentFrame(1);
			}
		}
	}

	private void handleToggleQuality(MGUIInteraction uii)
	{
		if (uii.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			MGSoundManager.instance.playSoundByName("UI_toggle");
			// Cycles 0 to 1 to 2 and back to 0, which in label terms is High to Med to Low to
			// High. The modulo keeps any stored level inside 0..2.
			int level = GE_GameSettings.performanceLevel;
			level++;
			level %= 3;
			GE_GameSettings.SetPerformanceLevel(level);
			// The switch re-reads performanceLevel after SetPerformanceLevel, so the label shows
			// whatever level the setter actually kept.
			switch (GE_GameSettings.performanceLevel)
			{
			case GE_GameSettings.PERFORMANCE_LOW:
				_tQualityLabel.setString(GE_CopyDeck.GraphicsQualityLow);
				_tQualityLabel.setColor(Color.black);
				uii.parentObj.setCurrentFrame(0);
				break;
			case GE_GameSettings.PERFORMANCE_MED:
				_tQualityLabel.setString(GE_CopyDeck.GraphicsQualityMed);
				_tQualityLabel.setColor(Color.black);
				uii.parentObj.setCurrentFrame(0);
				break;
			case GE_GameSettings.PERFORMANCE_HIGH:
				_tQualityLabel.setString(GE_CopyDeck.GraphicsQualityHigh);
				_tQualityLabel.setColor(Color.black);
				uii.parentObj.setCurrentFrame(0);
				break;
			}
		}
	}

	private void handleToggleLanguage(MGUIInteraction uii)
	{
		if (uii.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			MGMenuSystem.instance.openUIScreen<UI_Screen_Languages>("");
		}
	}

	private void handleResetData(MGUIInteraction uii = null)
	{
		// Both stores are wiped and saved before the anchor points are reset. The screen then
		// closes and reopens so it is rebuilt from the default values.
		MGLocalStorage.deleteAll();
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		GE_GameSettings.resetShareCoinsAnchorPoint();
		GE_GameSettings.resetFreebieAnchorPoint();
		closeScreen();
		openScreen();
	}

	public override void closeScreen()
	{
		base.closeScreen();
		// Cars loaded for code entry are released when the screen closes.
		GE_Assets.instance.UnloadUnusedCars();
	}

	protected override void handleBack(MGUIInteraction uii = null)
	{
		MGMenuSystem.instance.openUIScreen<UI_Screen_MainMenu>("");
	}

	public override bool handleUp(int tID, Vector3 tPosition)
	{
		base.handleUp(tID, tPosition);
		// Returning false lets the release pass through to other handlers after the base class has
		// processed it.
		return false;
	}

	public override void Update()
	{
		base.Update();
#if UNITY_EDITOR
		if (Input.GetKeyDown(KeyCode.D))
		{
			EnteredUnlockCode("mrmaNgO");
		}
#endif
		if (_keyboard != null)
		{
			// While the keyboard is open, the latest text is copied every frame. The code is
			// submitted only after the keyboard reports done, using the last text seen while it
			// was active.
			if (_keyboard.active)
			{
				_enteredCode = _keyboard.text;
				_hasEnteredCode = true;
			}
			else if (_keyboard.done && _hasEnteredCode)
			{
				EnteredUnlockCode(_enteredCode);
			}
		}
	}

	public void EnteredUnlockCode(string code)
	{
		// The reset and tutorial words do not return early. They still fall through to
		// TryUnlockCar, and a null result there shows the failure toast.
		if (code == "resetdata")
		{
			handleResetData();
		}
		if (code == "tutorial")
		{
			GE_Main.instance.startLevel(Data.Tracks.tutorial);
		}
		_hasEnteredCode = false;
		// TryUnlockCar returns the unlocked car's name, or null when the code matches nothing. The
		// name becomes the selected car and is passed to the loading screen.
		string carName = GE_GameSettings.TryUnlockCar(code);
		if (carName != null)
		{
			GE_GameSettings.selectedCar = carName;
			MGMenuSystem.instance.openUIScreen<UI_Screen_LoadingCarSelect>(carName);
		}
		else
		{
			MGNotifications.ShowToast(GE_CopyDeck.CarCodeFail, 1);
		}
	}
}
