/*
 * Runs the car selection screen: a horizontal strip of small car copies, a large display copy of
 * whichever strip car sits nearest the centre, and the ways to unlock cars (random car for coins
 * or on a free timer, a fixed coin price, an in-app purchase, or a social follow or like).
 * createScreenArrangement clones every eligible loaded car into the strip and sorts unowned ones
 * into the random-unlock pool (_lockedCars) and the first-unlock pool (_introCars). Update drives
 * scroll momentum and snapping, finds the nearest car, rebuilds the large car through
 * buildLargeFormCar after a short delay, and plays the unlock fanfare. Every unlock path ends in
 * UnlockCar, which sets _rebuildSelectedCarDisplay so the next Update redraws the display. While
 * the "didUnlockFirstCar" flag is 0 the strip is hidden and an intro car is unlocked at once; this
 * first-unlock mode is detected by _numCoins still being null.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A single screen whose static _instance is set in init; many fields below are per-frame state
/// that Update, the input handlers and buildLargeFormCar read and write in turn.
/// </summary>
public class UI_Screen_CarSelect : UI_Screen_Thumbdrift_Base
{
		/// <summary>
		/// Assigned in init and read through the static instance property, so it refers to the last
		/// screen that ran init.
		/// </summary>
		private static UI_Screen_CarSelect _instance = null;
		/// <summary>
		/// Root of the strip, placed near the bottom border; _carScrollInner under it is the part
		/// that slides sideways.
		/// </summary>
		private MGBaseObject _carParent;
		private MGBaseObject _carScrollInner;
		/// <summary>
		/// Static, so a value set through setBackClass stays set between screen openings until
		/// handleBack uses and clears it.
		/// </summary>
		private static Type _backClass = null;
		private MGTextField _numCoins;
		/// <summary>
		/// Every thumbnail car built into the strip, in build order; its index is what lastCarIndex
		/// and carChangeAmount track.
		/// </summary>
		private List<GE_PlayerCar> _cars = new List<GE_PlayerCar>();
		/// <summary>
		/// Unowned thumbnails for which IsFreeButLocked is true; buyRandomThing draws from this
		/// pool and does nothing while it is empty.
		/// </summary>
		private List<GE_PlayerCar> _lockedCars = new List<GE_PlayerCar>();
		/// <summary>
		/// Unowned intro cars, or the one named by the intro override setting; only used for the
		/// very first unlock.
		/// </summary>
		private List<GE_PlayerCar> _introCars = new List<GE_PlayerCar>();
		/// <summary>
		/// The large display copy of the nearest thumbnail; destroyed and re-cloned each time
		/// buildLargeFormCar runs.
		/// </summary>
		private GE_PlayerCar _currentCar;
		private String _currentDisplayedName;
		/// <summary>
		/// x of the last thumbnail built; sets the left scroll limit at -_carStackMax - 25.
		/// </summary>
		private float _carStackMax;
		/// <summary>
		/// Scroll offset applied to _carScrollInner each frame; it eases 25% per frame toward
		/// _carPositionTarget.
		/// </summary>
		private float _carPositionCurrent;
		private float _carPositionTarget;
		/// <summary>
		/// Seconds since the nearest car last changed or the large car was last built; Update waits
		/// until it passes 0.5 before building a new large car.
		/// </summary>
		private float _largeformCarTimer = 0;
		/// <summary>
		/// Set by UnlockCar during the first unlock; while true Update keeps the random-car button
		/// hidden.
		/// </summary>
		private Boolean _autoExitOnFirstCar = false;
		private MGTextField _largeCarName;
		private MGBaseObject _lockIcon;
		private MGBaseObject _sponsorLogo;
		private MGButton _twitterFacebookConnectButton;
	/* IAP */
		private bool _iapInProgress = false;
		private MGBaseObject _purchaseBtn;
		private MGBaseObject _specialGlow;
		/// <summary>
		/// Set when the store reports a deferred purchase; hides the purchase button and makes the
		/// later success show an approval popup.
		/// </summary>
		private bool _waitingForPurchaseApproval = false;
		
		/// <summary>
		/// Seconds of fanfare timer before the reveal happens (name, sound, flare, glow shader).
		/// </summary>
		private float _fanfareThreshold = 2.25f;
		/// <summary>
		/// After the reveal the glow fades from full to zero over this many seconds.
		/// </summary>
		private float _fanfareGlowDuration = 0.75f;
		/// <summary>
		/// The sheen starts at 80% of the glow duration after the reveal and sweeps in over this
		/// many seconds.
		/// </summary>
		private float _fanfareSheenDuration = 0.5f;
		private MGBaseObject _fanfareFlare;
		/// <summary>
		/// Per-reveal copy of the car body material shared by the large car and its thumbnail;
		/// reset to null in buildLargeFormCar so each reveal makes a fresh copy.
		/// </summary>
		private Material _fanfareMat;
		
		/* Drag Position Variables */
		private Vector3 _lastDragPos;
		/// <summary>
		/// Strip drag delta of the latest move event, in screen pixels; decays by 5% per frame in
		/// Update once no more moves arrive.
		/// </summary>
		private Vector3 _currentDragDiff;
		/// <summary>
		/// Smoothed strip velocity; it carries momentum after release, absorbs the snapping pull
		/// and decays by 2% per frame.
		/// </summary>
		private Vector3 _falloffDragDiff;
		/// <summary>
		/// True while the current touch began low on the screen (over the strip) and outside
		/// first-unlock mode.
		/// </summary>
		private bool _carDragEngaged = false;
		
		/* Large-Form Car Drag Variables */
		private Vector3 _lastDragPos_Car;	
		/// <summary>
		/// Horizontal delta of the large-car drag; Update turns it into rotation of an owned
		/// display car.
		/// </summary>
		private Vector3 _currentDragDiff_Car;
		private Vector3 _falloffDragDiff_Car;
		private bool _carDragEngaged_Car = false;
		/// <summary>
		/// Grows by five times the horizontal large-car drag per move and resets on down and up;
		/// handleCarSelect counts a release as a tap only while it is below 10, so two pixels of
		/// drag already cancels the tap.
		/// </summary>
		private float _carDragTotal = 0;
		
		/// <summary>
		/// Strength of the snapping pull, 0 while dragging and ramping up after release.
		/// </summary>
		private float _correctionVel;
		/// <summary>
		/// Armed on touch down on a thumbnail and disarmed once strip movement in that touch passes
		/// 25 pixels, so only a near-still tap jumps to a car.
		/// </summary>
		private bool _thumbjumpArmed = false;
		private float _thumbJumpDisengage = 0;
		
		private MGTextField _freeCarTextTitle;
		private MGTextField _freeCarTextTime;
		
		/// <summary>
		/// Phase in radians of the free-car button wobble, advanced in AnimateFreeCarButton.
		/// </summary>
		private float _freeCarAnimationRate = 0;
		
		private MGBaseObject _carCam;
		private MGBaseObject _btnBuyRandomRandomCarIcon;
		private MGButton _btnBuyRandomThing;
		private MGBaseObject _btnBuyRandomThingCoinIcon;
		private MGButton _btnSponsor;
		private MGBaseObject _btnSelectInvis;
		/// <summary>
		/// Id of the nearest car when it can be acted on (owned, always unlocked, hint, or social
		/// unlock), otherwise empty; handleCarSelect returns early on empty.
		/// </summary>
		private string _selectedCarString;
		/// <summary>
		/// Product id of the in-app purchase currently in flight; empty when none, which
		/// handlePurchase needs before starting another.
		/// </summary>
		private string _pendingPurchaseID = string.Empty;
		/// <summary>
		/// While this is zero or above, Update does not snap to the nearest car; jumps and unlocks
		/// set it to 1 second so the scroll can reach its target undisturbed.
		/// </summary>
		private float _autoScrollTimer;
		/// <summary>
		/// Forces Update to rebuild the large car even when the nearest car's name has not changed,
		/// as after an unlock or a purchase.
		/// </summary>
		private bool _rebuildSelectedCarDisplay = false;
	/* Car Camera Positioning Vars */
		private float _timeToStartDrifting;
		/// <summary>
		/// After the large car is built it sits offset for this many seconds before drifting in to
		/// the centre.
		/// </summary>
		private float _timeWaitUntilDrift = 2.5f;
		
		private float _driftInSpeed;
		/// <summary>
		/// The drift-in lerp rate is picked at random between this and _driftInSpeed_Max for each
		/// large car.
		/// </summary>
		private float _driftInSpeed_Min = 2;
		private float _driftInSpeed_Max = 3;
		
		private float _timeSinceLastTouch;
		/// <summary>
		/// An owned display car starts turning on its own once no touch has landed for this many
		/// seconds.
		/// </summary>
		private float _timeWaitUntilTurntableStarts = 3.0f;
		
		/* Distance Unlock Status */
		private MGBaseObject _odometerBase;
		private MGTextField _milesInCar;
		
		private MGBaseObject _distIcon;
		
		private MGButton _goButton;
		
		private MGBaseObject _colorUnlockBar;
		private MGTextField _milesToNextUnlock;
		
		/// <summary>
		/// Swatch objects for the current large car, one per colour slot shown, so a slot index
		/// equals the colour index passed to HandleCarRecolorSelected.
		/// </summary>
		private List< MGBaseObject> _carColorSwatches;
		private MGBaseObject _swatchSelectedTarget;
		
		private static bool ShowCarRecolorSystem = true;
		
		/// <summary>
		/// straightUI must be set before base.init runs; the instance is stored afterwards.
		/// </summary>
		public override void init()
		{
			straightUI = true;
			base.init();
			_instance = this;
		}
		
		public static UI_Screen_CarSelect instance 
		{
			get
			{
				return _instance;
			}
		}
		
		/// <summary>
		/// Builds the whole screen; the cars, pools, coin display and random-car button built here
		/// are what Update and the handlers later work on.
		/// </summary>
		protected override void createScreenArrangement()
		{
			// The two button icons are nulled so Update makes them again for this build.
			base.createScreenArrangement();
			_btnBuyRandomRandomCarIcon = null;
			_btnBuyRandomThingCoinIcon = null;

			createBackBtn(false);
			// Global shader values are set to 1 so the cars are lit the same whatever scene was
			// shown before.
			Shader.SetGlobalFloat("_E_LUMA_FG", 1);
			Shader.SetGlobalFloat("_E_LUMA_BG", 1);
			Shader.SetGlobalFloat("_FOG_LUMA", 1);
			Shader.SetGlobalFloat("_SUN_EXPOSURE", 1);
			
			_carParent = createObj("carParent");
			_carParent.transform.parent = transform;
			_carParent.LPZ();
			// The strip root sits 210 units above the bottom border; the car camera and thumbnail
			// depths are placed relative to it.
			_carParent.y = MGUIScreenBase.bottomBorder + 210;
			
			_carScrollInner = createObj("carScrollInner");
			_carScrollInner.transform.parent = _carParent.transform;
			_carScrollInner.LPZ();
			
			/* Build Cars */
			float tTotalPos = 0;
			
			// Thumbnails from an earlier build are destroyed and the lists emptied so reopening
			// the screen does not stack a second copy of the strip.
			foreach(MGBaseObject cObj in _cars)
			{
				cObj.destruct();
			}
			
			foreach(MGBaseObject cObj in _lockedCars)
			{
				cObj.destruct();
			}
			
			_cars.Clear();
			_lockedCars.Clear();
			_introCars.Clear();
			
			// The car camera, placed above and in front of the strip root; it is pointed at the
			// first thumbnail in the loop below.
			_carCam = createObj(GE_Assets.instance.carCam);
			_carCam.GetComponent<Camera>().farClipPlane = 10000;
			_carCam.y = _carParent.y + 1285;
			_carCam.z = _carParent.z - 1500;			
			
			// A hidden placeholder odometer for first use; buildLargeFormCar destroys it and makes
			// a new one for each owned car.
			_odometerBase = createText(string.Empty, Color.white);
			_odometerBase.y += MGUIScreenBase.bottomBorder / 3.35f;
			_milesInCar = createText("0", MGTextField.hAlign.left, MGTextField.vAlign.center , Color.white, GE_Assets.instance.englishFont, 42);
			_milesInCar.y += _odometerBase.y - _odometerBase.h2 - 50f;
			_milesInCar.alignment = MGTextField.hAlign.right;
			_milesInCar.alignment = MGTextField.hAlign.left;
			_milesInCar.uText.alignment = TextAnchor.MiddleLeft;
			_milesInCar.transform.SetParent(_odometerBase.transform);
			_odometerBase.visible = false;
			
			string tDataIDs = string.Empty;
			
			/* Make sure we have the car info and status */
			GE_Assets.instance.LoadCars(true);
			
			// Filters each loaded car: cars left out of the build sheet are skipped, and IAP cars
			// are skipped until the first car is unlocked or while the store is not ready.
			foreach(GE_PlayerCar cCar in GE_Assets.instance.loadedCarsList)
			{				
				Transform cCarTransform = cCar.transform;
				GE_PlayerCar cCarComponent = cCarTransform.GetComponent<GE_PlayerCar>();
				
				/* Make sure we can see it */
				if(!cCarComponent.includeInBuildSheet) continue;
				
				if (cCarComponent.unlockedViaIAP && MGLocalStorage.getInt ("didUnlockFirstCar", 0) == 0) {
					continue;		
				}
				/* Are we not connected to the store? */
				if(cCarComponent.unlockedViaIAP && !MGIAP.isStoreReady) continue;
			
				// Collects the shown ids as a comma-joined list, for example "a" then "a,b".
				tDataIDs += tDataIDs.Length > 0 ? "," + cCarComponent.carDataID : cCarComponent.carDataID;
				
				// Clones the loaded car; the clone, not the loaded asset, becomes the thumbnail.
				GE_PlayerCar cCarScroll = createObj<GE_PlayerCar>(cCarTransform);
				cCarScroll.transform.parent = _carScrollInner.transform;
				
				if(cCarScroll.colliderObj != null)
				{
					// The thumbnail's collider object is switched off and its invisible collider
					// removed, leaving the UI interaction set below.
					cCarScroll.colliderObj.SetActive(false);
				}
				
				// All phases are routed to handleCarThumbSelect so it sees both the down that arms
				// a jump and the up that fires it; 3.25 is passed as the last argument.
				setObjectInteraction(cCarScroll, handleCarThumbSelect, MGUIInteraction.interactionPhase.all, 3.25f);
				
				GE_InvisCollider invCol = cCarScroll.gameObject.GetComponent<GE_InvisCollider>();
				Destroy(invCol);
				
				cCarScroll.isInUI = true;
				// Thumbnails are spaced 175 apart in build order: with three cars they sit at 0,
				// 175 and 350, and _carStackMax ends at 350.
				cCarScroll.x = tTotalPos;
				_carStackMax = tTotalPos;
				
				// The strip starts centred on the stored selected car only when no car id came in
				// as input; with input the later block picks the target instead.
				if(customInputVal == string.Empty && cCarScroll.carDataID == GE_GameSettings.selectedCar)
				{
					_carPositionTarget = -tTotalPos;
					_carPositionCurrent = -tTotalPos;
				}
				
				/* Set original position for animations */
				cCarScroll.carUIX = tTotalPos;
				tTotalPos += 175;
				
				cCarScroll.ly = 0;
				cCarScroll.z = _bg.z - 100;
				cCarScroll.s = 6;
				cCarScroll.basePivot.transform.localPosition = Vector3.zero;
				
				/* Add the question mark if this car replaces another one via promo */
				if(cCarScroll.specialUnlockID != string.Empty && !cCarScroll.isOwned)
				{
					MGBaseObject tQuestion = createSprite("gQuestionMark");
					tQuestion.transform.position = cCarScroll.transform.position;
					tQuestion.s = 0.2f;
					tQuestion.y += 25f;
					tQuestion.z = -100;
					tQuestion.transform.SetParent(_carScrollInner.transform);
					cCarScroll.uiLevelSelectIcon = tQuestion;
				}
				else if(cCarScroll.isUnlockedWithTwitter && !cCarScroll.isOwned && customInputVal != cCarScroll.carDataID)
				{					
					/* Show an lock-in-progress for tweet cars */
					MGBaseObject tSocialLogo = createSprite("gLogoTwitter");
					tSocialLogo.GetComponent<MeshRenderer>().material.color = UI_Screen_Twitter.twitterColor;
					tSocialLogo.transform.position = cCarScroll.transform.position;
					tSocialLogo.s = 0.35f;
					tSocialLogo.y += 10f;
					tSocialLogo.z = -100;
					tSocialLogo.transform.SetParent(_carScrollInner.transform);
				}
				else if(cCarScroll.isUnlockedWithFacebook && !cCarScroll.isOwned && customInputVal != cCarScroll.carDataID)
				{
					/* Show an lock-in-progress for like cars */
					MGBaseObject tSocialLogo = createSprite("gLogoFB");
					tSocialLogo.GetComponent<MeshRenderer>().material.color = UI_Screen_FacebookUnlock.facebookColor;
					tSocialLogo.transform.position = cCarScroll.transform.position;
					tSocialLogo.s = 0.35f;
					tSocialLogo.y += 10f;
					tSocialLogo.z = -100;
					tSocialLogo.transform.SetParent(_carScrollInner.transform);
				}
				else if(cCarScroll.unlockedViaIAP && !cCarScroll.isOwned && customInputVal != cCarScroll.carDataID)
				{
					/* Show an lock-in-progress for IAP cars */
					if(cCarScroll.getProductID() == "piggybank")
					{
						MGBaseObject tBundle = createObj("Container");
						tBundle.transform.position = cCarScroll.transform.position;
						tBundle.transform.SetParent(_carScrollInner.transform);
						
						MGTextField tTextX = createText("X", MGTextField.hAlign.center, MGTextField.vAlign.bottom, GE_Assets.instance.color_UI_gold, GE_Assets.instance.englishFont, 36, rightBorder * 1.25f);
						tTextX.transform.position = cCarScroll.transform.position + (slantForward * (tTextX.w2 + 5f)) + new Vector3(-8, 12, -25f);
						tTextX.y += 25f;
						tTextX.z = -100;
						tTextX.transform.SetParent(tBundle.transform);
						
						MGTextField tTextTimes = createText("2", MGTextField.hAlign.center, MGTextField.vAlign.bottom, Color.white, GE_Assets.instance.englishFont, 44, rightBorder * 1.25f);
						tTextTimes.transform.position = tTextX.transform.position + (slantForward * (tTextTimes.w2 + tTextX.w2)) + new Vector3(0, 6, 0);
						tTextTimes.transform.SetParent(tBundle.transform);
						
						MGBaseObject tCoin1 = createSprite("gCoinIcon");
						tCoin1.s = 0.3f;
						tCoin1.transform.position = tTextTimes.transform.position + (slantForward * (tTextTimes.w2 + tCoin1.w2 - 5f)) + new Vector3(0, -5, 0);
						tCoin1.z -= 50;
						tCoin1.transform.SetParent(tBundle.transform);
						
						MGBaseObject tCoin2 = createSprite("gCoinIcon");
						tCoin2.s = 0.3f;
						// The second coin is offset right by half a coin width plus 2 and up by
						// 10, so the two overlap.
						tCoin2.x = tCoin1.x + tCoin1.w2 + 2;
						tCoin2.y = tCoin1.y + 10;
						tCoin2.z -= 52;
						tCoin2.transform.SetParent(tBundle.transform);
						
						
						// Stored on the thumbnail so UnlockCar can remove the marker when the car
						// becomes owned.
						cCarScroll.uiLevelSelectIcon = tBundle;
						
					} else {
						
						MGBaseObject tLockIcon = createSprite("gIAPIcon");
						tLockIcon.GetComponent<MeshRenderer>().material.color = new Color32(70, 125, 70, 0xff);
						tLockIcon.transform.position = cCarScroll.transform.position;
						tLockIcon.s = 0.2f;
						tLockIcon.y += 17f;
						tLockIcon.z = -100;
						tLockIcon.transform.SetParent(_carScrollInner.transform);
						
						cCarScroll.uiLevelSelectIcon = tLockIcon;
					}
				}
				
				/* Add to locked car list */
				if(!cCarScroll.isOwned)
				{	
					if(cCarScroll.IsFreeButLocked())
						_lockedCars.Add(cCarScroll);
					
					// When an intro override id is set, that car joins the intro pool even if it
					// is not flagged as an intro car.
					if(GE_GameSettings.overrideIntroCarUnlock == cCarScroll.carDataID)
					{
						_introCars.Add(cCarScroll);
					} else if(cCarScroll.isIntroCar) {
						_introCars.Add(cCarScroll);
					}
					
					cCarScroll.SetCarMaterials(GE_Assets.instance.mat_black);
				}
				
				// The camera is aimed at a point 750 above the first thumbnail only, since _cars
				// is still empty at that time.
				if(_cars.Count < 1)
				{
					_carCam.transform.LookAt(cCarScroll.transform.position + new Vector3(0, 750, 0));
				}
				
				_cars.Add(cCarScroll);
				
				_carParent.transform.rotation = Quaternion.identity;

				// Moves the whole thumbnail hierarchy to the MGUI layer.
				MGTools.recursiveLayerChange(cCarScroll.transform, "MGUI");
			}
			
			// A coin sprite recoloured to zero alpha and stretched, used as an invisible tap
			// target over the large car that calls handleCarSelect.
			_btnSelectInvis = createSprite("gCoinIcon");
			MGMeshUtil.setMeshColor(_btnSelectInvis, new Color(1f, 0, 0, 0), false, false);
			changeMaxAlphaOnObj(_btnSelectInvis, 0f);
			_btnSelectInvis.y = 325;
			_btnSelectInvis.transform.localScale = new Vector3(4, 2.5f, 2.5f);
			_btnSelectInvis.z = -50;
			setObjectInteraction(_btnSelectInvis, handleCarSelect);
			/* First car mode */
			if(MGLocalStorage.getInt("didUnlockFirstCar", 0) == 0)
			{
				buyRandomThing(null);
				
				_carScrollInner.gameObject.SetActive(false);
				_carScrollInner.transform.parent.gameObject.SetActive(false);
				_odometerBase.visible = false;
				// Back from this mode returns to the main menu.
				_backClass = typeof(UI_Screen_MainMenu);
				return;
				
			} else {
				
				/* Center on Selected Car */
				_odometerBase.visible = true;
				MGBaseObject tCarTarget = createSprite("gCarTarget");
				tCarTarget.transform.parent = _carParent.transform;
				tCarTarget.LPZ();
				tCarTarget.ly = 30;
				tCarTarget.s = 0.65f;
				
				foreach(GE_PlayerCar car in _cars)
				{
					car.transform.rotation = Quaternion.identity;
				}
				
				// Applies the starting offset at once so the strip opens already on the selected
				// car instead of scrolling there.
				_carScrollInner.transform.localPosition = new Vector3(_carPositionCurrent, _carScrollInner.transform.localPosition.y, _carScrollInner.transform.localPosition.z);
				
				/* Num Coins */
				_numCoins = createText(GE_GameSettings.numCoins.ToString("n0"), MGTextField.hAlign.right, MGTextField.vAlign.center, null, GE_Assets.instance.englishFont, 48);
				_numCoins.x = rightBorder - 35f;
				_numCoins.y = topBorder - 60;
				
				MGBaseObject cCoins = createSprite("gCoinIcon");
				cCoins.s = 0.75f;
				cCoins.transform.position = _numCoins.transform.position - (slantForward * (_numCoins.w + 10 + cCoins.w2));
				
				/* Determine if UI should be shown */
				if(GE_Assets.instance.getNumNormalLockedCars() > 0 && GE_Timer.instance.statusOk())
				{
					/* Free Cars */
					_freeCarTextTitle = createText(GE_CopyDeck.FreeCar, MGTextField.hAlign.left, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold, null, 24);
					_freeCarTextTitle.x = leftBorder + 135f;
					_freeCarTextTitle.y = topBorder - 40f;
					
					_freeCarTextTime = createText(" ", MGTextField.hAlign.left, MGTextField.vAlign.center, null, GE_Assets.instance.englishFont, 48);
					_freeCarTextTime.x = leftBorder + 135f;
					_freeCarTextTime.y = _freeCarTextTitle.y - _freeCarTextTitle.h2 - 15f;
				}
				
				/* Buy Random Thing */
				String tContextText = string.Empty;
				if(MGLocalStorage.getInt("didUnlockFirstCar", 0) == 0)
				{
					tContextText = GE_CopyDeck.UnlockCar;
				}
				
				// The default font size is raised to 64 while the button is made and restored
				// afterwards; new-object animation is also off meanwhile.
				int tDefaultFontSize = MGTextField.defaultFontSize;
				MGTextField.defaultFontSize = 64;
                animatedUIEnabledOnNewObjects = false;
                Debug.Log("CREATE THE RANDOM THING BUTTON");
				_btnBuyRandomThing = createLabeledButtonSprite(tContextText, "gBtnMedWhite", buyRandomThing, string.Empty, -1, 1.3f);
				_btnBuyRandomThing.label.uText.font = GE_Assets.instance.englishFont;
				
				_btnBuyRandomThing.label.setColor(Color.black);
				
				animatedUIEnabledOnNewObjects = true;
				
				_btnBuyRandomThing.sx = 1.1f;
				_btnBuyRandomThing.y = MGUIScreenBase.bottomBorder + _btnBuyRandomThing.h2 + 35f;
				_btnBuyRandomThing.z = _bg.z - 5;
				
				ScaleTextFitObject(_btnBuyRandomThing.label, _btnBuyRandomThing, 0.85f, 0.45f);
				
				// The label is scaled to at most 75% of the button width and never enlarged: a
				// 300-wide button with a 500-wide label gives 0.45.
				float tNewScale = (_btnBuyRandomThing.w / _btnBuyRandomThing.label.w) * 0.75f;
				if(tNewScale > 1) tNewScale = 1f;
				_btnBuyRandomThing.label.s = tNewScale;
				
				MGTextField.defaultFontSize = tDefaultFontSize;
				
				// When coins are short the button fades to quarter alpha and shows frame 2; Update
				// keeps frame 2 set while that holds.
				if(GE_GameSettings.numCoins < GE_GameSettings.carCost)
				{
					changeTargetFadeColorOnObj(_btnBuyRandomThing, new Color(1, 1, 1, 0.25f));
				}
				
				changeTargetFadeColorOnObj(_btnBuyRandomThing.label, Color.black);
				
				if(GE_GameSettings.numCoins < GE_GameSettings.carCost)
					_btnBuyRandomThing.setCurrentFrame(2);
			}
			
			// When the screen opens with a car id as input, the strip targets that car and, if it
			// is not owned yet, unlocks it with the fanfare.
			if(customInputVal != string.Empty)
			{
				GE_PlayerCar cCar = null;
				foreach(GE_PlayerCar cCarObject in _cars)
				{
					if(customInputVal == cCarObject.carDataID)
						cCar = cCarObject;
				}
				
				if(cCar != null)
				{					
					_carPositionTarget = -cCar.carUIX;
					
					_falloffDragDiff = Vector3.zero;
					// Snapping is held off for a second so the scroll reaches the car first.
					_autoScrollTimer = 1f;
					
					// Marks the first unlock as done, so the next build is a normal one.
					MGLocalStorage.setInt("didUnlockFirstCar", 1);
					
					if(!cCar.isOwned)
					{
							GE_GameSettings.unlockCar(cCar.carDataID);
							GE_GameSettings.numCarsOwned++;
							SetAchievementCarsOwned();
							
							// Taken out of the random pool so a random unlock cannot pick this car
							// again.
							if(_lockedCars.Contains(cCar))
							{
								_lockedCars.Remove(cCar);
							}
							
							if(cCar.thumRef != null)
							{
								cCar.thumRef.fanfareActive = true;
							}
							
							// Restarts the fanfare from zero on the clone; buildLargeFormCar shows
							// it black until Update reaches the reveal threshold.
							cCar.fanfareActive = true;
							cCar.fanfareTimer = 0;
							
							MGSoundManager.instance.playSoundByName("carRevealAnticipation", 1.2f);
					}
					
				}
			}
	}
	
		/// <summary>
		/// Clears the first-car exit flag before base.openScreen so the random-car button can show
		/// again.
		/// </summary>
		public override void openScreen()
		{
			_autoExitOnFirstCar = false;
			base.openScreen();
			
			if(GE_GameSettings.canAskRating)
				StartCoroutine(DisplayRateMeDialog());

			// Re-checks the owned-car achievements on each opening.
			SetAchievementCarsOwned();
			
			// In first-unlock mode the back button is hidden, its handling disabled and its object
			// destroyed; otherwise back goes to level select.
			if (isFirstUnlockTutorialMode) {
				_backBtn.visible = false;
				_handleBackButton = false;
				_backBtn.gameObject.SetActive(false);
			    Destroy(_backBtn.gameObject);
			} else {
				setBackClass<UI_Screen_LevelSelect>();
			}
		}
		
		/// <summary>
		/// Saves how many colours the current car has unlocked, as all-time distance divided by the
		/// distance per colour, or -1 for cars with no recolours; buildLargeFormCar then marks
		/// swatches above that index with a warning.
		/// </summary>
		public override void closeScreen()
		{
			if(_currentCar != null)
			{
				if(_currentCar.carRecolors.recolorsCount == 0)
				{
					GE_GameSettings.lastUnlockedColor = -1;
				} else {
					GE_GameSettings.lastUnlockedColor = 
						GE_GameSettings.getDistanceAllTime(_currentCar.carDataID) / GE_GameSettings.distancePerCarColorUnlock;
				}
			}
			
			base.closeScreen();
			// Materials of the selected car are cleared and unused loaded cars unloaded after the
			// base close.
			GE_PlayerCar.ClearCarMaterialsDict(GE_GameSettings.selectedCar);
			GE_Assets.instance.UnloadUnusedCars();
		}
		
		/// <summary>
		/// The URL is kept in lastURL because OpenLink, also used as the dialog's confirm callback,
		/// takes no arguments; a car flagged for the parental warning goes through a native dialog
		/// first.
		/// </summary>
		private void handleSponsorLinkout(MGUIInteraction uii)
		{
			GE_Analytics.Linkout("sponsorLink");
			lastURL = uii.stringVal;
			if(_currentCar.sponsorLinkParentalWarning)
			{
				MGNotifications.ShowOSNativeDialog("This video contains coarse language", "Only proceed if you are aged 15+", "Proceed", "Decline", OpenLink, null);
			}else{
				OpenLink();
			}
		}
		private string lastURL = "";
		public void OpenLink(){
			Application.OpenURL(lastURL);
		}
		
	
		/// <summary>
		/// Records which screen handleBack opens next; T must be a screen type.
		/// </summary>
		public static void setBackClass<T>() where T : UI_Screen_Thumbdrift_Base
		{
			_backClass = typeof(T);
		}
		
		/// <summary>
		/// Opens the stored back screen once and clears it, unless it is this screen's own type; in
		/// every other case opens level select.
		/// </summary>
		protected override void handleBack(MGUIInteraction uii = null)
		{
			if (_backClass != null) {
				Debug.Log("backclass vs thisclass  " + _backClass + " VS " + GetType());
			}
			if(_backClass != null && _backClass != GetType())
			{
				MGMenuSystem.instance.openUIScreen(_backClass);
				_backClass = null;
			}
			else
			{
				MGMenuSystem.instance.openUIScreen<UI_Screen_LevelSelect>();
			}
		}
		
		/// <summary>
		/// Index in _cars of the nearest thumbnail as last seen by Update.
		/// </summary>
		private int lastCarIndex;
		/// <summary>
		/// Tap handling for thumbnails: down arms, handleMoved disarms after 25 pixels of strip
		/// drag, and an armed up either selects the car already on display or scrolls to the tapped
		/// one.
		/// </summary>
		private void handleCarThumbSelect(MGUIInteraction uii)
		{
			
			if(uii.currentPhase == MGUIInteraction.interactionPhase.down)
			{
				_thumbjumpArmed = true;
				_thumbJumpDisengage = 0;
			}
			
			if(uii.currentPhase == MGUIInteraction.interactionPhase.up && _thumbjumpArmed)
			{
				GE_PlayerCar cCar = (GE_PlayerCar) uii.parentObj;
				
				/* Interacting With The Same Car */
				if(_currentCar != null && cCar.carDataID == _currentCar.carDataID)
				{
					handleCarSelect(uii);
				} 
				else 
				{
					// Jump: targets the car's rest x, cancels momentum and pauses snapping for a
					// second.
					_carPositionTarget = -cCar.carUIX;
					_falloffDragDiff = Vector3.zero;
					_autoScrollTimer = 1f;
					// Setting lastUnlockedColor to 100 puts it above every swatch index shown (at
					// most 9), so no warning markers appear on the next build.
					GE_GameSettings.lastUnlockedColor = 100;
				}
				
				_thumbjumpArmed = false;
			}
		}
		
		/// <summary>
		/// Signed change in the nearest-car index at the last switch, for example +1 after moving
		/// to the next car; it picks the side the large car enters from and the angle it turns to.
		/// </summary>
		private int carChangeAmount;
		/// <summary>
		/// Sorts a touch by height: the pixel y becomes a UI y between -topBorder and +topBorder,
		/// e.g. a touch at the bottom edge gives -topBorder; below bottomBorder + 425 it drags the
		/// strip, above it turns the large car.
		/// </summary>
		public override bool handleDown(int tID, Vector3 tPosition)
		{
			bool tBaseAction = base.handleDown(tID, tPosition);
			_carDragTotal = 0;
			
			float screenRatio = tPosition.y / Screen.height;
			float dragPositionYCoordinate = (screenRatio - 0.5f) * (MGUIScreenBase.topBorder * 2);
			
			// In first-unlock mode every touch goes to the large car, since the strip is hidden.
			if (dragPositionYCoordinate < MGUIScreenBase.bottomBorder + 425 && !isFirstUnlockTutorialMode)
			{
				/* Backbar Car Selection */
				_lastDragPos = tPosition;
				_currentDragDiff = Vector3.zero;
				_carDragEngaged = true;
			} else {
				/* Large-Form Car Drag */
				_lastDragPos_Car = tPosition;
				_currentDragDiff_Car = Vector3.zero;
				_carDragEngaged_Car = true;
			}
			
			// Any touch restarts the idle time that holds back the turntable.
			_timeSinceLastTouch = 0;
			return tBaseAction;
		}
		
		float rotationPoint;
		/// <summary>
		/// Feeds move deltas to whichever drag this touch started; both velocities are smoothed by
		/// half the gap each event, so a steady 10-pixel move gives 5 then 7.5 then 8.75.
		/// </summary>
		public override bool handleMoved(Vector3 tVec, int tID, Vector3 tPosition)
		{
			base.handleMoved(tVec, tID, tPosition);
			
			if(_carDragEngaged && !isFirstUnlockTutorialMode)
			{
				_currentDragDiff = tPosition - _lastDragPos;
				_lastDragPos = tPosition;
				
				_falloffDragDiff += (_currentDragDiff - _falloffDragDiff) * 0.5f;
			}
			
			if(_carDragEngaged_Car)
			{
				_currentDragDiff_Car = tPosition - _lastDragPos_Car;
				_lastDragPos_Car = tPosition;
				
				_falloffDragDiff_Car += (_currentDragDiff_Car - _falloffDragDiff_Car) * 0.5f;

				_carDragTotal += (Mathf.Abs(_currentDragDiff_Car.x) * 5);
			}
			
			// Only the strip delta counts toward disarming a thumbnail jump.
			_thumbJumpDisengage += _currentDragDiff.magnitude;
			if(_thumbJumpDisengage > 25)
			{
				_thumbjumpArmed = false;
			}
			
			// Always false, whatever the base handler returned.
			return false;
		}
		
		/// <summary>
		/// Ends both drags and clears the tap measure; in first-unlock mode the strip drag flag is
		/// left as it is.
		/// </summary>
		public override bool handleUp(int tID, Vector3 tPosition)
		{			
            bool tBaseAction = base.handleUp(tID, tPosition);
            _carDragTotal = 0;
			
			_carDragEngaged_Car = false;
			
			if(!isFirstUnlockTutorialMode)
				_carDragEngaged = false;
			
			return tBaseAction;
		}
		
		/// <summary>
		/// Adds 10 coins and opens the full-screen ad with "reward" as input, returning to this
		/// screen afterwards.
		/// </summary>
		private void earnCoins(MGUIInteraction uii)
		{
			UI_Screen_FullScreenAd.followUpScreen = GetType();
			UI_Screen_FullScreenAd.actionAfterComplete = null;
			GE_GameSettings.addCoins(10);
			MGMenuSystem.instance.openUIScreen<UI_Screen_FullScreenAd>("reward");
		}
		
		/// <summary>
		/// Random unlock: the button call acts only on the up phase, while the null call from
		/// createScreenArrangement runs directly; nothing happens when the random pool is empty.
		/// </summary>
		private void buyRandomThing(MGUIInteraction uii)
		{
			if(_lockedCars.Count < 1)
				return;
			
            if (uii != null && uii.currentPhase != MGUIInteraction.interactionPhase.up)
                return;

			if (uii != null || uii == null) {
				if(_lockedCars.Count > 0)
				{
					// A random car from the locked pool is chosen before any payment is checked.
					string tName = MGTools.getRandomElementFromList<GE_PlayerCar>(_lockedCars, false).carDataID;
					Debug.Log("tName: " + tName);
					/* First time, unlock something nearby */
					if(MGLocalStorage.getInt("didUnlockFirstCar", 0) == 0)
					{
						if(string.IsNullOrEmpty(GE_GameSettings.overrideIntroCarUnlock))
						{
							tName = MGTools.getRandomElementFromList<GE_PlayerCar>(_introCars, false).carDataID;
						}
						else
						{
							tName = GE_GameSettings.overrideIntroCarUnlock;
						}
						Debug.Log("tName: " + tName);	
					}
					else if (GE_GameSettings.timeTilFreebie.TotalSeconds <= 0 && GE_Timer.instance.statusOk())
					{
						GE_GameSettings.claimFreebie();
						MGNotifications.ClearNotifications();
						MGNotifications.TryInitialize(GE_GameSettings.SetNotificationFreebie);
						GE_GameSettings.SetNotificationDaytona();
						
						GE_Analytics.ClaimFreeCar(GE_GameSettings.numCarsOwned);
						SetAchievementBuyCar(true);
					}
					else if(GE_GameSettings.numCoins >= GE_GameSettings.carCost)
					{
						GE_GameSettings.spendCoins(GE_GameSettings.carCost);
						_numCoins.setString(GE_GameSettings.numCoins.ToString("n0"));
						
						GE_Analytics.PurchaseCarWithCoins(GE_GameSettings.numCarsOwned);
						GE_Analytics.SpendCoins(GE_GameSettings.carCost, "Random Car");
						SetAchievementBuyCar(false);
					}
					else
					{
						Debug.LogWarning("@@@ NOT ENOUGH COINS -- notify here");
						return;
					}
					
					UnlockCar(tName);
				} 
			}
		}
		
		/// <summary>
		/// Unlocks the first thumbnail whose id matches; an id not in _cars changes nothing. It
		/// removes the large-car UI and the thumbnail's marker, then sets the rebuild flag so
		/// Update redraws the display.
		/// </summary>
		void UnlockCar(string carDataID)
		{
			foreach(GE_PlayerCar cCar in _cars)
			{
				if(cCar.carDataID != carDataID) 
					continue;
				
				if(_largeCarName != null)_largeCarName.destruct();
				if(_purchaseBtn != null) _purchaseBtn.destruct();
				if(_lockIcon != null) _lockIcon.destruct();
				if(_sponsorLogo != null) _sponsorLogo.destruct();
				if(_odometerBase != null) _odometerBase.destruct();
				if(_twitterFacebookConnectButton != null) _twitterFacebookConnectButton.destruct();
				if(cCar.uiLevelSelectIcon != null) cCar.uiLevelSelectIcon.destruct();
				
				/* So we clear all of the car display text */
				_rebuildSelectedCarDisplay = true;
				
				// During the first unlock this also hides the random button, sets the done flag,
				// makes the car the selected one and sets the auto-exit flag.
				if(MGLocalStorage.getInt("didUnlockFirstCar", 0) == 0)
				{
					if(_btnBuyRandomThing != null) _btnBuyRandomThing.gameObject.SetActive(false);
					
					/* Make sure all of the game is showing */
					MGLocalStorage.setInt("didUnlockFirstCar", 1);
					GE_GameSettings.selectedCar = cCar.carDataID;
					_autoExitOnFirstCar = true;
				}
				
				GE_GameSettings.unlockCar(carDataID);
				GE_GameSettings.numCarsOwned++;
				SetAchievementCarsOwned();
						
				_lockedCars.Remove(cCar);
				
				// Scrolls to the unlocked car and holds off snapping for one second.
				_carPositionTarget = -cCar.carUIX;
				
				_falloffDragDiff = Vector3.zero;
				_autoScrollTimer = 1f;
						
				// Starts the fanfare; Update reveals the car once fanfareTimer passes
				// _fanfareThreshold.
				cCar.fanfareActive = true;
				cCar.fanfareTimer = 0;
				
				MGSoundManager.instance.playSoundByName("carRevealAnticipation");
				break;
			}
		}
		
		/// <summary>
		/// Debug reward on release: with Shift held every loaded car is unlocked and its special id
		/// stored, otherwise the shown car is unlocked if not owned, else 20000 coins are added.
		/// </summary>
		private void handleSecretCoinBoost(MGUIInteraction uii)
		{
			if (uii.currentPhase == MGUIInteraction.interactionPhase.up) {
                if (Input.GetKey (KeyCode.RightShift) || Input.GetKey (KeyCode.LeftShift)) {
					for (int i = 0; i < GE_Assets.instance.loadedCarsList.Count; i++) {
						if (!string.IsNullOrEmpty (GE_Assets.instance.loadedCarsList [i].specialUnlockID)) {
							PlayerPrefs.SetInt (GE_Assets.instance.loadedCarsList [i].specialUnlockID, 1);
						}
						GE_GameSettings.unlockCar (GE_Assets.instance.loadedCarsList [i].carDataID);
					}
				} else if (_currentCar != null && !_currentCar.isOwned) {
					UnlockCar (_currentCar.carDataID);
				} else {
					GE_GameSettings.addCoins (20000);
				}
                // The shown car also gets 40000 distance, and closing then reopening the screen
                // rebuilds everything with the new state.
                if (_currentCar != null) {
                    GE_GameSettings.addCarDistance (_currentCar.carDataID, 40000);
                }
                closeScreen ();
                openScreen ();
			}
		}
		
		/// <summary>
		/// On release unlocks every loaded car, stores any special id, adds 100000 distance to
		/// each, then closes and reopens the screen to rebuild.
		/// </summary>
		private void handleSecretDistanceBoost(MGUIInteraction uii)
		{
			if(uii.currentPhase == MGUIInteraction.interactionPhase.up)
			{
				for(int i = 0; i < GE_Assets.instance.loadedCarsList.Count; i++)
				{
					if(!string.IsNullOrEmpty(GE_Assets.instance.loadedCarsList[i].specialUnlockID)) 
					{
						PlayerPrefs.SetInt(GE_Assets.instance.loadedCarsList[i].specialUnlockID, 1);
					}
					GE_GameSettings.unlockCar(GE_Assets.instance.loadedCarsList[i].carDataID);
					GE_GameSettings.addCarDistance(GE_Assets.instance.loadedCarsList[i].carDataID, 100000);
				}
				closeScreen();
				openScreen();
			}
		}
		
		/// <summary>
		/// Opens the social unlock screen with the selected car id as input, on release only.
		/// </summary>
		private void handleTwitterFollow(MGUIInteraction uii)
		{
			if(uii.currentPhase == MGUIInteraction.interactionPhase.up)
			{
                MGMenuSystem.instance.openUIScreen<UI_Screen_Twitter>(_selectedCarString);
			}
		}
		
		private void handleFacebookLike(MGUIInteraction uii)
		{
			if(uii.currentPhase == MGUIInteraction.interactionPhase.up)
			{
                MGMenuSystem.instance.openUIScreen<UI_Screen_FacebookUnlock>(_selectedCarString);
			}
		}
		
		/// <summary>
		/// Acts only on a release whose large-car drag total stayed under 10, and only when a car
		/// is shown with an actionable id.
		/// </summary>
		private void handleCarSelect(MGUIInteraction uii = null)
		{
			if (uii.currentPhase == MGUIInteraction.interactionPhase.up && _carDragTotal < 10)
			{
				if (_selectedCarString == string.Empty){
					return;
				}
				if (_currentCar == null) {
					return;
				}
				
				// Unowned cars with a special unlock id open the matching car's hint URL from
				// Data.Cars when it is not empty.
				if(!_currentCar.isOwned && _currentCar.specialUnlockID != string.Empty)
				{
						/* Open the hint website if available */
						string hintURL = string.Empty;
						foreach (var cCar in Data.Cars) {
								if (cCar.DataID == _currentCar.carDataID) {
									hintURL = cCar.hintURL;
									break;
								}
						}
						if (hintURL != string.Empty) {
							Application.OpenURL(hintURL);
						}
				} else if(!_currentCar.isOwned && _currentCar.isUnlockedWithTwitter) {
					handleTwitterFollow(uii);
				} else if(!_currentCar.isOwned && _currentCar.isUnlockedWithFacebook) {
					handleFacebookLike(uii);
				} else if(_currentCar.isOwned) {
					
					/* Select the car */
					GE_GameSettings.selectedCar = _selectedCarString;
					GE_GameSettings.selectedCarColor = _currentCar.selectedCarColor;
					if(GE_GameSettings.hasPlayedTutorial)
					{
						MGMenuSystem.instance.openUIScreen<UI_Screen_LevelSelect>();
					}
					else
					{
						GE_Main.instance.startLevel(Data.Tracks.tutorial);
					}
				}
			}
		    else
			{
				return;
			}
		}

		/* IAP Purchase Init */
		private void handlePurchase(MGUIInteraction uii)
		{
			if (!NetChecker.Instance.isNetVerified ()) {
				Debug.Log ("Not connect to internet");
				MGNotifications.ShowOSNativePopup(GE_CopyDeck.StartPurchaseFailTitle, 
				                                  GE_CopyDeck.StartPurchaseFailSubtitle);
				return;
			}
			
			if(_pendingPurchaseID != string.Empty || _iapInProgress) return;
			
			// Darkens the button while the purchase runs; purchaseCallback restores it.
			MGMeshUtil.setMeshColor(_purchaseBtn, Color.black * 0.5f, false, false);

			_iapInProgress = true;
			// stringVal is the car's purchase id, set on the button in buildLargeFormCar.
			_pendingPurchaseID = uii.stringVal;
			Debug.Log("handlePurchase() > _pendingPurchaseID: " + _pendingPurchaseID + " uii.stringVal: " + uii.stringVal);
			
			GE_Analytics.PurchaseBegin(_pendingPurchaseID);
			
			// The callback is subscribed before the purchase starts so no result is missed;
			// purchaseCallback unsubscribes on failure and success.
			MGIAP.TransactionComplete += purchaseCallback;
			MGIAP.purchaseItem(_pendingPurchaseID);
		}
		
		/// <summary>
		/// Coin unlock: intVal is the price and stringVal the car id, both set on the button in
		/// buildLargeFormCar; a price above the coin total does nothing.
		/// </summary>
		private void handleCoinPurchase(MGUIInteraction uii)
		{
			if(uii.intVal > GE_GameSettings.numCoins)
				return;
			
			GE_GameSettings.spendCoins(uii.intVal);
			GE_GameSettings.selectedCar = uii.stringVal;
			
			GE_GameSettings.unlockCar(uii.stringVal);

			GE_Analytics.PurchaseCarWithCoins(uii.stringVal, GE_GameSettings.numCarsOwned);
			SetAchievementCarsOwned();
			
			Debug.Log("did buy with coins: " + uii.stringVal);
			
			
			// Restores the real materials on the matching thumbnail before UnlockCar starts the
			// fanfare.
			foreach(GE_PlayerCar cPlayerCar in _cars)
			{
				if(uii.stringVal != string.Empty && cPlayerCar.carDataID == uii.stringVal) 
				{
					cPlayerCar.ResetCarMaterials();
					break;
				}
			}
			
			UnlockCar(uii.stringVal);
			
			if(_purchaseBtn != null) _purchaseBtn.gameObject.SetActive(false);
			if(_lockIcon != null) _lockIcon.gameObject.SetActive(false);
			
			if(_numCoins != null)
			{
				_numCoins.setString(GE_GameSettings.numCoins.ToString("n0"));
			}
		}
		
		/// <summary>
		/// Store result handler: failed unsubscribes and shows a popup; deferred stays subscribed
		/// and marks the approval wait; succeeded unsubscribes, records the product and unlocks
		/// each car whose purchase id matches the pending one.
		/// </summary>
		public void purchaseCallback(IAP_GENERIC_STATE inState, string productID)
		{
			Debug.Log(string.Concat("CarSelect > purchaseCallbck > inState: ", inState, " / productID: ", productID, " _pendingPurchaseID: ", _pendingPurchaseID));
			switch (inState) {
			case IAP_GENERIC_STATE.failed:
				MGIAP.TransactionComplete -= purchaseCallback;
				MGNotifications.ShowOSNativePopup(GE_CopyDeck.CompletePurchaseFailTitle, GE_CopyDeck.CompletePurchaseFailSubtitle);
				break;
			case IAP_GENERIC_STATE.deferred:
				Debug.Log("pending purchase -- handle deferred callback");
				_waitingForPurchaseApproval = true;
				break;
			case IAP_GENERIC_STATE.succeeded:
				Debug.Log("CarSelect > purchaseCallbck > succeeded > _pendingPurchaseID: " + _pendingPurchaseID);
				
				/* Unlocked this way */
				if(_waitingForPurchaseApproval)
				{
					MGNotifications.ShowOSNativePopup(GE_CopyDeck.PurchaseApprovedTitle, GE_CopyDeck.PurchaseApprovedSubtitle);
				}
				
				MGIAP.TransactionComplete -= purchaseCallback;
				
				GE_GameSettings.setItemPurchaseded(productID);
				
				_rebuildSelectedCarDisplay = true;
				
				foreach(GE_PlayerCar cPlayerCar in _cars)
				{
					if(_pendingPurchaseID != string.Empty && cPlayerCar.purchaseID == _pendingPurchaseID) 
					{
						GE_GameSettings.hasPurchasediAP(cPlayerCar.getProductID());
						GE_GameSettings.unlockCar(cPlayerCar.carDataID);
						SetAchievementCarsOwned();
						
						UnlockCar(cPlayerCar.carDataID);

						GE_Analytics.PurchaseCarWithIAP(cPlayerCar.carDataID, GE_GameSettings.numCarsOwned);
						GE_Analytics.PurchaseEnd(inState.ToString(), MGIAP.getDisplayName(productID), "Car", MGIAP.getUnformattedPrice(productID), productID);
						
						cPlayerCar.ResetCarMaterials();
					}
				}
				
				break;
			}

			// Runs for every state, deferred included, so the button is restored and a new
			// purchase can start.
			MGMeshUtil.setMeshColor(_purchaseBtn, Color.white, false, false);
			_pendingPurchaseID = string.Empty;
			_iapInProgress = false;
		}
		
		/// <summary>
		/// Builds the large display car for a thumbnail and its surrounding UI: lock or social
		/// prompt for locked cars, odometer, go button and colour swatches for owned cars, and
		/// name, price and purchase buttons.
		/// </summary>
		private void buildLargeFormCar(Transform inTransform, GE_PlayerCar thumbRef)
		{			
			_largeformCarTimer = 0;
			// Parts from the previous display are destroyed first so only one set exists.
			if(_largeCarName != null) _largeCarName.destruct();
			if(_purchaseBtn != null) _purchaseBtn.destruct();
			if(_lockIcon != null) _lockIcon.destruct();
			if(_sponsorLogo != null) _sponsorLogo.destruct();
			if(_currentCar != null) _currentCar.destruct();
			if(_odometerBase != null) _odometerBase.destruct();
			if(_twitterFacebookConnectButton != null) _twitterFacebookConnectButton.destruct();
			
			_currentCar = createObj<GE_PlayerCar>(inTransform);
			// Lifted 360 plus the car's own offset, and lowered 65 when a sponsor logo will show
			// under the name (not for social cars).
			_currentCar.y = 360f + _currentCar.carSelectYOffset;
			if (_currentCar.sponsorLogo != string.Empty && !_currentCar.isUnlockedWithTwitter && !_currentCar.isUnlockedWithFacebook) _currentCar.y -= 65;
			_currentCar.transform.rotation = Quaternion.Euler(-20, 0, 0);
			
			_fanfareMat = null;
			// Real materials only for owned cars not in fanfare; locked cars and cars awaiting
			// their reveal stay black.
			if(!thumbRef.fanfareActive && thumbRef.isOwned)
			{
				thumbRef.ResetCarMaterials();
				_currentCar.ResetCarMaterials();
			}
			else
			{
				_currentCar.SetCarMaterials(GE_Assets.instance.mat_black);
			}
			
			_currentCar.thumRef = thumbRef;
			
			_currentDisplayedName = _currentCar.carDisplayName;
			_currentCar.basePivot.transform.localRotation = Quaternion.identity;
			_currentCar.x = _carCam.x;
			_currentCar.s = 240f * _currentCar.carSelectScale;
			// An owned car starts far off to one side, chosen by the sign of carChangeAmount,
			// turned and with front wheels steered, plus a random upward offset below 2000; Update
			// drifts it back to the centre. Locked cars start in place.
			if (_currentCar.isOwned) {	
			  if (carChangeAmount > 0) {
				 _currentCar.basePivot.transform.Translate(_uiCamera.transform.right * -15100f + _uiCamera.transform.forward * 11200f + _uiCamera.transform.up * UnityEngine.Random.Range(0, 2000));
				 _currentCar.basePivot.transform.localRotation=Quaternion.Euler(new Vector3(0, -240, 0));
				 if(_currentCar.w_model_fr) _currentCar.w_model_fr.transform.Rotate(0, -35 * _currentCar.frontWheelTurnMultiplier, 0);
				 if(_currentCar.w_model_fl) _currentCar.w_model_fl.transform.Rotate(0, -35 * _currentCar.frontWheelTurnMultiplier, 0);
			  } else {
				 _currentCar.basePivot.transform.Translate(_uiCamera.transform.right * 15100f + _uiCamera.transform.forward * 11200f + _uiCamera.transform.up * UnityEngine.Random.Range(0, 2000));
				 _currentCar.basePivot.transform.localRotation=Quaternion.Euler(new Vector3(0, -120, 0));
				 if(_currentCar.w_model_fr) _currentCar.w_model_fr.transform.Rotate(0, 35 * _currentCar.frontWheelTurnMultiplier, 0);
				 if(_currentCar.w_model_fl) _currentCar.w_model_fl.transform.Rotate(0, 35 * _currentCar.frontWheelTurnMultiplier, 0);			  
			  }
			} else {
				 _currentCar.basePivot.transform.localRotation=Quaternion.Euler(new Vector3(0, -120, 0));
			}
			// Random float rate between 2 and 3 for this car's drift-in lerp.
			_driftInSpeed = UnityEngine.Random.Range(_driftInSpeed_Min, _driftInSpeed_Max);

			_currentDisplayedName = _currentCar.carDisplayName;
			
			string tFullName = _currentDisplayedName;
				
			float _extraYOffset = 0;
			// For locked cars the icon depends on the unlock route, IAP cars get none, and nothing
			// is added while the fanfare is pending.
			if(_currentCar.isOwned == false)
			{
				if(_currentCar.unlockedViaIAP)
				{

				}
				else
				{
					if(false == thumbRef.fanfareActive)
					{
						if(_currentCar.isUnlockedWithTwitter)
						{
							_lockIcon = createSprite("gLogoTwitter");
							_lockIcon.GetComponent<MeshRenderer>().material.color = UI_Screen_Twitter.twitterColor;
							
							_twitterFacebookConnectButton = createLabeledButtonSprite("Connect", "gBtnMedWhite", handleTwitterFollow);
							_twitterFacebookConnectButton.GetComponent<MeshRenderer>().material.color = UI_Screen_Twitter.twitterColor;
							_twitterFacebookConnectButton.y -= 120;
							_twitterFacebookConnectButton.label.lz = -220;
							MGTextField tLockText = createText("Follow @northwindgames on Twitter to unlock this car", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 30);
							tLockText.transform.SetParent(_twitterFacebookConnectButton.transform);
							// The explanation text sits above the connect button, offset by the
							// button's full height and half the text height plus 10.
							tLockText.y = _twitterFacebookConnectButton.y + _twitterFacebookConnectButton.h + tLockText.h2 + 10;
						} 
						else if(_currentCar.isUnlockedWithFacebook)
						{
							_lockIcon = createSprite("gLogoFB");
							_lockIcon.GetComponent<MeshRenderer>().material.color = UI_Screen_FacebookUnlock.facebookColor;
							
							_twitterFacebookConnectButton = createLabeledButtonSprite("Connect", "gBtnMedWhite", handleFacebookLike);
							_twitterFacebookConnectButton.GetComponent<MeshRenderer>().material.color = UI_Screen_FacebookUnlock.facebookColor;
							_twitterFacebookConnectButton.y -= 120;
							_twitterFacebookConnectButton.label.lz = -220;
							MGTextField tLockText = createText("Like Northwind Games on Facebook to get this car", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 30);
							tLockText.transform.SetParent(_twitterFacebookConnectButton.transform);
							tLockText.y = _twitterFacebookConnectButton.y + _twitterFacebookConnectButton.h + tLockText.h2 + 10;
						}
						else if(_currentCar.specialUnlockID == string.Empty)
						{
							_lockIcon = createSprite("gLockIconLarge");
						} else {
						
							_lockIcon = createSprite("gQuestionMark");
							// The question mark sits 30 higher than the other icons.
							_extraYOffset = 30;
						}
					}
				}
				
				// Locked cars have no odometer.
				if(_odometerBase != null) _odometerBase.destruct();
				
			} else {
			
				// Owned cars outside first-unlock mode get the odometer, showing a tenth of
				// all-time distance, e.g. 12340 shows as "1,234", plus the go button with a drop
				// shadow.
				if(!isFirstUnlockTutorialMode)
				{
					float _carDistance = GE_GameSettings.getDistanceAllTime(_currentCar.carDataID);
					
					_odometerBase = createText(string.Empty, Color.white);
					_odometerBase.name = "odometerBase";
					_odometerBase.LPZ();
					_milesInCar = createText((_carDistance * 0.1f).ToString("n0"), MGTextField.hAlign.left, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 60);
					_milesInCar.transform.SetParent(_odometerBase.transform);
					
					_distIcon = createSprite("gIconOdometer");
					_distIcon.transform.SetParent(_odometerBase.transform);
					_distIcon.lx = -_milesInCar.w2 - 10;
					_milesInCar.lx = _distIcon.lBorderRight + 10;
					
					_goButton = createButtonSprite("gBtnMedGo",handleCarSelect, string.Empty, -1, 1.1f);
					_goButton.transform.SetParent(_odometerBase.transform);
					
					MGBaseObject _btnShadow = createSprite("gBtnMedGo",Color.black * 0.5f, true, true, false);
					_btnShadow.transform.SetParent(_goButton.transform);
					_btnShadow.lx = 5;
					_btnShadow.ly = -5;
					_btnShadow.lz = 2;
					// The "Random" car hides its distance and icon.
					if(_currentCar.carDataID == "Random") { 
						_milesInCar.visible = false;
						_distIcon.visible = false;
					}
					else {
						_milesInCar.visible = true;
						_distIcon.visible = true;
					}
					// With fewer than two colours no swatches are built and the button drops to
					// -290.
					if(_currentCar.carRecolors.recolorsCount < 2)
					{
						_milesInCar.y = -170;
						_distIcon.y = _milesInCar.y;
						
						_goButton.y = -290;
					}else{
						float swatchSpacing = 115;
						
						_odometerBase.x = 200;
						_milesInCar.y = -40;
						_distIcon.y = _milesInCar.y;
						
						// While some colours are still locked a progress row is shown: lock icon,
						// next-unlock label and value, and a bar.
						if(_carDistance < (_currentCar.carRecolors.recolorsCount-1) * GE_GameSettings.distancePerCarColorUnlock)
						{
							_goButton.y = -290;
							
							// Rounds the distance up to the next multiple of 100000, scales it by
							// a tenth and clamps it to the tenth of the distance for the last
							// colour; 250000 gives ceil(250001 / 100000) = 3, so 30000.
							float tNextUnlockDist = Mathf.Clamp(Mathf.Ceil((_carDistance + 1) / 100000) * 10000, 0f, (_currentCar.carRecolors.recolorsCount-1) * (GE_GameSettings.distancePerCarColorUnlock * 0.1f));
							
							MGBaseObject tLock = createSprite("gLockIconSmall");
							tLock.transform.SetParent(_odometerBase.transform);
							tLock.s = 0.6f;
							
							tLock.lx = -_goButton.w2 + tLock.w2;
							tLock.y = -135;
							
							MGTextField _messageDistance = createText(GE_CopyDeck.NextUnlock, MGTextField.hAlign.left, MGTextField.vAlign.center, Color.gray, GE_Assets.instance.currentFont, 24);
							_messageDistance.transform.SetParent(_odometerBase.transform);
							_messageDistance.x = tLock.borderRight + 10;
							_messageDistance.y = tLock.y;
							
							_milesToNextUnlock = createText(tNextUnlockDist.ToString("n0"), MGTextField.hAlign.right, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 24);
							_milesToNextUnlock.transform.SetParent(_odometerBase.transform);
							
							_milesToNextUnlock.lx = _goButton.w2 - 2;
							_milesToNextUnlock.y = tLock.y;
							
							MGBaseObject cContainer = 
							createSprite("gColorSwatch", Color.black * 0.5f, true,true,true);
							cContainer.transform.SetParent(_odometerBase.transform);
							cContainer.sx = (_goButton.w - 10) / cContainer.baseW;
							cContainer.sy = 0.4f;
							
							cContainer.lx = 5;
							cContainer.y = _milesToNextUnlock.y - 45;
							
							_colorUnlockBar = createSprite("gColorSwatch", Color.white, true, true, true);
							_colorUnlockBar.transform.SetParent(cContainer.transform);
							_colorUnlockBar.s = 1f;
							_colorUnlockBar.ly = 0;
							
							// The bar fills by progress within the current colour step: with a
							// step of D, a distance of 2.5D fills half.
							if(_carDistance >= ((_currentCar.carRecolors.recolorsCount-1) * GE_GameSettings.distancePerCarColorUnlock))
							{
								_colorUnlockBar.sx = 1;
							}
							else
							{
								_colorUnlockBar.sx = (_carDistance % GE_GameSettings.distancePerCarColorUnlock) / GE_GameSettings.distancePerCarColorUnlock;
								
								// The bar is shifted so it grows from the container's left edge.
								_colorUnlockBar.lx = -(cContainer.w2/cContainer.sx) + _colorUnlockBar.w2;
							}
						}
						else
						{
							_goButton.y = -175;
						}
						
						MGBaseObject cColorContainer = createSprite(string.Empty, null, false, false, false);
						cColorContainer.transform.SetParent(_odometerBase.transform);
						cColorContainer.name = "swatchContainer";
						
						cColorContainer.x = -200;
						cColorContainer.y = -175;
						
						if(_carColorSwatches == null)
						{
							_carColorSwatches = new List<MGBaseObject>();
						}
						else
						{
							_carColorSwatches.Clear();
						}
						
						// At most nine swatches are laid in a 3x3 grid 115 apart: index 0 at
						// (-115, 115), 4 at (0, 0), 8 at (115, -115), using integer division for
						// the row.
						for(int i = 0; i < Mathf.Min(_currentCar.carRecolors.recolorsCount,9); i++)
						{
							// Colour i is unlocked once distance reaches i steps, so colour 0 is
							// unlocked for any non-negative distance.
							if(_carDistance >= (i * GE_GameSettings.distancePerCarColorUnlock))
							{
								// When the second reference colour has alpha, the swatch is two
								// triangles, the second flipped by a scale of -1.
								if(_currentCar.carRecolors.refColor2.a > 0)
								{
									Color tColor = _currentCar.carRecolors.GetSwatchColor1(i);
									tColor.a = 1f;
									_carColorSwatches.Add(createSprite("gColorSwatchTri", tColor, true, true, true));
									tColor = _currentCar.carRecolors.GetSwatchColor2(i);
									tColor.a = 1f;
									MGBaseObject cTri2 = createSprite("gColorSwatchTri", tColor, true, true, false);
									// Indexing by i is valid because each loop pass adds exactly
									// one swatch.
									cTri2.transform.SetParent(_carColorSwatches[i].transform);
									cTri2.LPZ();
									cTri2.lz = 1;
									cTri2.s = -1;
								} else {
									Color tColor = _currentCar.carRecolors.GetSwatchColor1(i);

									_carColorSwatches.Add(createSprite("gColorSwatch", tColor, true, true, true));
								}
								
								// Warning markers appear only on the car that is the current
								// selection, on indices above lastUnlockedColor.
								if(_currentCar.carDataID == GE_GameSettings.selectedCar)
								{
									if(i > GE_GameSettings.lastUnlockedColor)
									{
										MGBaseObject tWarning = createSprite("gWarningMarker", null, true, true, false);
										tWarning.transform.SetParent(_carColorSwatches[i].transform);
										tWarning.lx = _carColorSwatches[i].w2 - 10;
										tWarning.ly = _carColorSwatches[i].h2 - 10;
									}
								}
								
								// The swatch index travels as intVal to HandleCarRecolorSelected.
								setObjectInteraction(_carColorSwatches[i], HandleCarRecolorSelected, MGUIInteraction.interactionPhase.all, 1.25f, string.Empty, i);
								_carColorSwatches[i].transform.SetParent(cColorContainer.transform);
								_carColorSwatches[i].lx = ((i % 3) - 1) * swatchSpacing;
								_carColorSwatches[i].ly = (-(i / 3) + 1) * swatchSpacing;
							} else {
								
								_carColorSwatches.Add(createSprite("gColorSwatch", Color.black, true, true, true));
								_carColorSwatches[i].transform.SetParent(cColorContainer.transform);
								_carColorSwatches[i].lx = ((i % 3) - 1) * swatchSpacing;
								_carColorSwatches[i].ly = (-(i / 3) + 1) * swatchSpacing;
								
								MGBaseObject cLock = createSprite("gLockIconSmall", null, true, true, false);
								cLock.transform.SetParent(_carColorSwatches[i].transform);
								cLock.lx = cLock.ly = 0;
								
							}
							MGBaseObject cShadow = createSprite("gColorSwatch", Color.black * 0.25f, true, true, false);
							cShadow.transform.SetParent(_carColorSwatches[i].transform);
							cShadow.lx = 5;
							cShadow.ly = -5;
							cShadow.lz = 1;
						}
						
						_swatchSelectedTarget = createSprite("gColorTarget");
						_swatchSelectedTarget.transform.SetParent(cColorContainer.transform);
						
						_swatchSelectedTarget.ly = 0;
						// A stored colour index outside the swatch list falls back to 0 before the
						// target is placed on it.
						if(_currentCar.selectedCarColor >= _carColorSwatches.Count || _currentCar.selectedCarColor < 0)
						{
							Debug.LogWarning("Selected car colour was " + _currentCar.selectedCarColor + ", is now 0");
							_currentCar.selectedCarColor = 0;
						}
						_swatchSelectedTarget.transform.position = _carColorSwatches[_currentCar.selectedCarColor].transform.position;
						_carColorSwatches[_currentCar.selectedCarColor].s = 0.85f;
					}
				}
				else
				{
					// In first-unlock mode the go button starts hidden; Update shows it at the
					// fanfare reveal.
					_goButton = createButtonSprite("gBtnMedGo", handleCarSelect, string.Empty, -1, 1.1f);
					_goButton.y = MGUIScreenBase.bottomBorder * 0.2f;
					_goButton.visible = false;
				}
			}
			
			if(_lockIcon != null)
			{
				_lockIcon.y = 425 + _extraYOffset;
				_lockIcon.x = 0f;
				_lockIcon.s = 0.5f;
				_lockIcon.z = _uiCamera.transform.position.z + 50f;
				// The icon sits 425 up (plus any extra offset) at half scale, social logos at full
				// scale, on the carUI layer.
				_lockIcon.gameObject.layer = LayerMask.NameToLayer("carUI");
				
				if(_currentCar.isUnlockedWithTwitter)
				{
					_lockIcon.s = 1f;
				}
				else if(_currentCar.isUnlockedWithFacebook)
				{
					_lockIcon.s = 1f;
				}
				
				prepAnim(false);
			}
			
			// While the fanfare is pending the name is not built; Update builds it at the reveal.
			if(false == thumbRef.fanfareActive)
			{
				buildCarName(tFullName, _currentCar);
			}
			
			if(_purchaseBtn != null)
			{
				// The purchase button stays hidden while a deferred purchase awaits approval.
				if(_waitingForPurchaseApproval)
				{
					_purchaseBtn.gameObject.SetActive(false);
				}
				else
				{
					_purchaseBtn.gameObject.SetActive(true);
				}
			}
			
			/* Special Car, Currency Option */
			if(_currentCar != null && _largeCarName != null)
			{
				// A light burst behind the name marks any car with a paid or social unlock.
				if(_currentCar.unlockedViaIAP || _currentCar.requiredCoinsToUnlock > 0 || _currentCar.isUnlockedWithTwitter || _currentCar.isUnlockedWithFacebook)
				{
					_specialGlow = createSprite("gLightBurst");
					_specialGlow.transform.SetParent(_largeCarName.transform);
					_specialGlow.lx = 0f;
					_specialGlow.y = 50f;
					_specialGlow.z = 175;
					_specialGlow.s = 5f;
				}
				
				if(_currentCar.unlockedViaIAP && !_currentCar.isOwned)
				{
					/* For IAP Cars to buy */
					_purchaseBtn = createSprite("gPurchaseFrame");
					_purchaseBtn.transform.SetParent(_largeCarName.transform);
					_purchaseBtn.LPZ();
					_purchaseBtn.y = -260;
					
					_purchaseBtn.lz = 10;
					// The purchase id goes into the interaction so handlePurchase can read it as
					// stringVal.
					setObjectInteraction(_purchaseBtn, handlePurchase, MGUIInteraction.interactionPhase.up, 1.5f, _currentCar.purchaseID);
					
					MGTextField tPrice = createText(
						MGIAP.getLocalPrice(_currentCar.purchaseID),
						MGTextField.hAlign.center, MGTextField.vAlign.center, 
						GE_Assets.instance.color_UI_gold,
						GE_Assets.instance.englishFont, 36);
					
					tPrice.transform.SetParent(_purchaseBtn.transform);
					tPrice.LPZ();
					tPrice.y = -260;
					
					tPrice.lz += 210;
					
					/* Purchase frame is above it, so push it back some more */
					_purchaseBtn.lz = 5;
				}
				
				if(_currentCar.requiredCoinsToUnlock > 0 && !_currentCar.isOwned)
				{
					// With too few coins the frame is dimmed, the price and label turn red and the
					// interaction gets no handler.
					bool tEnoughMoney = GE_GameSettings.numCoins >= _currentCar.requiredCoinsToUnlock;
					
					_purchaseBtn = createSprite("gPurchaseFrame", tEnoughMoney ? Color.white : (Color.white * 0.25f));
					_purchaseBtn.transform.SetParent(_largeCarName.transform);
					_purchaseBtn.LPZ();
					_purchaseBtn.y = -380f;
					
					_purchaseBtn.lz = 10;
					
					if(tEnoughMoney)
					{
						setObjectInteraction(_purchaseBtn, handleCoinPurchase, MGUIInteraction.interactionPhase.up, 1.5f, _currentCar.carDataID, _currentCar.requiredCoinsToUnlock);
					}
					
					MGBaseObject goldCoin = createSprite("gCoinIcon");
					goldCoin.transform.SetParent(_purchaseBtn.transform);
					goldCoin.s = 0.5f;
					goldCoin.x = _purchaseBtn.x + goldCoin.w2;
					goldCoin.y = _purchaseBtn.y;
					
					MGTextField tPrice = createText(
						_currentCar.requiredCoinsToUnlock.ToString(),
						MGTextField.hAlign.left, MGTextField.vAlign.center, 
						tEnoughMoney ? Color.white : Color.red,
						GE_Assets.instance.englishFont, 36);
					
					tPrice.transform.SetParent(_purchaseBtn.transform);
					tPrice.LPZ();
					tPrice.transform.rotation = Quaternion.identity;
					tPrice.x = goldCoin.x + goldCoin.w2 + 10;
					tPrice.y = goldCoin.y;
					tPrice.z -= 100;
					
					MGTextField tUnlockText = createText(
						GE_CopyDeck.Unlock,
						MGTextField.hAlign.right, MGTextField.vAlign.center, 
						tEnoughMoney ? Color.white : Color.red,
						GE_Assets.instance.englishFont, 36);
					
					tUnlockText.transform.SetParent(_purchaseBtn.transform);
					tUnlockText.LPZ();
					tUnlockText.transform.rotation = Quaternion.identity;
					tUnlockText.x = goldCoin.x - goldCoin.w2 - 10;
					tUnlockText.y = goldCoin.y;
					tUnlockText.z -= 100;
					
					if(tEnoughMoney)
					{
						setObjectInteraction(_purchaseBtn, handleCoinPurchase, MGUIInteraction.interactionPhase.up, 1.5f, _currentCar.carDataID, _currentCar.requiredCoinsToUnlock);
					} else {
						
						changeTargetFadeColorOnObj(_purchaseBtn, new Color(0.35f, 0.35f, 0.35f, 0.1f));
						MGMeshUtil.setMeshColor(_purchaseBtn, new Color(0.35f, 0.35f, 0.35f, 0.1f), false, false);
						setObjectInteraction(_purchaseBtn, null, MGUIInteraction.interactionPhase.up, 1.5f, _currentCar.carDataID, _currentCar.requiredCoinsToUnlock);				
					}
				}
			}
			
			if(_currentCar != null)
			{
				// The camera is reset to a fixed height and tilt and the car moved to the carUI
				// layer.
				_carCam.y = 350;
				_carCam.transform.eulerAngles = new Vector3(10, 0, 0);
				MGTools.recursiveLayerChange(_currentCar.transform, "carUI");

				/* Drift in behaviour */
				_timeToStartDrifting = _timeWaitUntilDrift;
			}
		}
		
		/// <summary>
		/// Builds the upper-case name, scaled down to fit 1.5 times rightBorder: with rightBorder
		/// 400 a name 800 wide gets scale 0.75.
		/// </summary>
		private void buildCarName(String inName, GE_PlayerCar car = null)
		{
			string tName = inName.ToUpper();
			
			_largeCarName = createText(tName.ToUpper(), MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 60);
			_largeCarName.x = 0;
			_largeCarName.y = topBorder - 225 + 40;
			prepAnim(false);

			if(_largeCarName.w > rightBorder * 1.5f)
			{
				_largeCarName.s = (rightBorder * 1.5f) / _largeCarName.w;	
			}
			
			if(car != null ){
				if(car.sponsorLogo != string.Empty)
				{
					// The sponsor logo sits below the name and links out when the car has a
					// sponsor URL.
					_sponsorLogo = createSprite(car.sponsorLogo);
					_sponsorLogo.y = _largeCarName.y - _largeCarName.h2 - 20 - _sponsorLogo.h2;
					_sponsorLogo.x = 0;
					_sponsorLogo.z = _uiCamera.transform.position.z + 50f;
					
					if(car.sponsorURL != string.Empty)
					{
						setObjectInteraction(_sponsorLogo, handleSponsorLinkout, MGUIInteraction.interactionPhase.up, 1.25f, car.sponsorURL);
					}
				}
				
				if(!car.isOwned)
				{					
					// Locked paid cars show their translated perk text under the name when one is
					// defined.
					if (car.unlockedViaIAP || car.requiredCoinsToUnlock > 0)
					{
						if (!String.IsNullOrEmpty (Data.Cars.GetCar (car.carDataID).purchasePerkTranslateID)) {
							MGTextField tPerkText = createText((string)(DTranslation) Data.copy[Data.Cars.GetCar(car.carDataID).purchasePerkTranslateID], MGTextField.hAlign.center, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold, null, 42);
							tPerkText.transform.SetParent(_largeCarName.transform);
							tPerkText.LPZ();
							tPerkText.ly =  -922;
						}
					}
				}
				
				// Owned cars refresh the odometer with a tenth of the distance; for a locked car
				// any odometer is destroyed.
				if(_odometerBase != null && car.isOwned)
				{
					_odometerBase.gameObject.SetActive(true);
					_milesInCar.uText.text = (GE_GameSettings.getDistanceAllTime(_currentCar.carDataID) / 10).ToString("n0");
				} else if(_odometerBase != null)
				{
					_odometerBase.destruct();
				}
			}
		}
		
		/// <summary>
		/// Per-frame driver: random-car button state, free countdown, nearest-car search, fanfare,
		/// large-car drift and rotation, then base.Update, thumbnail easing and scroll physics.
		/// </summary>
		public override void Update()
		{
			if(GE_GameSettings.numCoins < GE_GameSettings.carCost)
			{
				if(_btnBuyRandomThing != null)
					_btnBuyRandomThing.setCurrentFrame(2);
			}
			
			float tNearestCarDist = float.MaxValue;
			GE_PlayerCar tNearestCar = null;
			
			TimeSpan tRemainingTime = GE_GameSettings.timeTilFreebie;
			bool isFreeCarOverride = false;
			
			// Counts down to the free car as zero-padded hours, minutes and seconds: 1 h 5 m 9 s
			// shows "01:05:09"; once it reaches zero the text reads available and
			// isFreeCarOverride is set.
			if(_freeCarTextTime != null)
			{
				if(tRemainingTime.TotalSeconds > 0)
				{
					string tTimeStringHours = tRemainingTime.Hours.ToString();
					if(tTimeStringHours.Length < 2)
						tTimeStringHours = string.Concat("0", tTimeStringHours);
					
					string tTimeStringMinutes = tRemainingTime.Minutes.ToString();
					if(tTimeStringMinutes.Length < 2)
						tTimeStringMinutes = string.Concat("0", tTimeStringMinutes);
					
					string tTimeStringSeconds = tRemainingTime.Seconds.ToString();
					if(tTimeStringSeconds.Length < 2)
						tTimeStringSeconds = string.Concat("0", tTimeStringSeconds);
					
					_freeCarTextTime.setString(tTimeStringHours + ":" + tTimeStringMinutes + ":" + tTimeStringSeconds);
				} else {
					isFreeCarOverride = true;
					_freeCarTextTime.setString(GE_CopyDeck.Available);
				}
			}
			
				// The coin icon is created once, hidden, and parented to the button.
				if(_btnBuyRandomThingCoinIcon == null && _btnBuyRandomThing != null)
				{
                    animatedUIEnabledOnNewObjects = false;
					_btnBuyRandomThingCoinIcon = createSprite("gCoinIcon");
					_btnBuyRandomThingCoinIcon.transform.parent = _btnBuyRandomThing.transform;
					_btnBuyRandomThingCoinIcon.LPZ();
					_btnBuyRandomThingCoinIcon.z = _btnBuyRandomThing.z - 50f;
					_btnBuyRandomThingCoinIcon.s = 0.45f;
					_btnBuyRandomThingCoinIcon.visible = false;
                    animatedUIEnabledOnNewObjects = true;
				}
			
				if(MGLocalStorage.getInt("didUnlockFirstCar", 0) == 1)
				{

				// When the free car is ready the button reads as a free-car label with no coin
				// icon and no random-car icon.
				if(tRemainingTime.TotalSeconds <= 0
				   && GE_Timer.instance.statusOk() && _btnBuyRandomThing != null)
				{	
					_btnBuyRandomThingCoinIcon.visible = false;
					MGMeshUtil.setMeshColor(_btnBuyRandomThing, Color.white, false, false);
					
					/* Free Car */
					_btnBuyRandomThing.label.setString(GE_CopyDeck.FreeCarExclamation);
					_btnBuyRandomThing.label.setColor(Color.black);
					_btnBuyRandomThing.label.transform.localPosition = Vector3.zero;
					_btnBuyRandomThing.label.z = _btnBuyRandomThing.z - 50f;
					_btnBuyRandomThing.label.y += 4;
					
					if(_btnBuyRandomRandomCarIcon != null)
						_btnBuyRandomRandomCarIcon.destruct();
				} else if(_btnBuyRandomThing != null) {
					
					// Otherwise it shows the car price beside a coin icon, in black when
					// affordable and red otherwise.
					_btnBuyRandomThing.label.setString(GE_GameSettings.carCost.ToString());
					if(GE_GameSettings.numCoins >= GE_GameSettings.carCost || isFreeCarOverride)
					{
						MGMeshUtil.setMeshColor(_btnBuyRandomThing, Color.white, false, false);
						_btnBuyRandomThing.label.setColor(Color.black);
					} else {
						MGMeshUtil.setMeshColor(_btnBuyRandomThing, Color.white * 0.5f, false, false);
						_btnBuyRandomThing.label.setColor(Color.red);
					}
					
					_btnBuyRandomThingCoinIcon.visible = true;
					
					// The coin icon then the label are laid out along slantForward from the button
					// centre.
					_btnBuyRandomThingCoinIcon.transform.position = _btnBuyRandomThing.transform.position + (slantForward * (_btnBuyRandomThingCoinIcon.w2 - 20));
					_btnBuyRandomThingCoinIcon.z = _btnBuyRandomThing.z - 50f;
					
					_btnBuyRandomThing.label.transform.position = _btnBuyRandomThingCoinIcon.transform.position + (slantForward * (_btnBuyRandomThingCoinIcon.w2 + ((_btnBuyRandomThing.label.w2 + 10))));
					_btnBuyRandomThing.label.z = _btnBuyRandomThing.z - 50f;
					
					// The random-car icon is created once and scaled so it is no wider than half
					// the button.
					if(_btnBuyRandomRandomCarIcon == null)
					{
                        animatedUIEnabledOnNewObjects = false;
						_btnBuyRandomRandomCarIcon = createSprite("gRandomCarIcon");
                        animatedUIEnabledOnNewObjects = true;	
						
						_btnBuyRandomRandomCarIcon.transform.parent = _btnBuyRandomThing.transform;
						if(_btnBuyRandomRandomCarIcon.w > _btnBuyRandomThing.w2)
						{
							_btnBuyRandomRandomCarIcon.s = _btnBuyRandomThing.w2 / _btnBuyRandomRandomCarIcon.w;
							if(_btnBuyRandomRandomCarIcon.s > 1)
								_btnBuyRandomRandomCarIcon.s = 1f;
						}
						
						_btnBuyRandomRandomCarIcon.transform.position = _btnBuyRandomThing.transform.position - (slantForward * (_btnBuyRandomThing.w2 - _btnBuyRandomRandomCarIcon.w2 - 30));
						_btnBuyRandomRandomCarIcon.z = _btnBuyRandomThing.z - 50f;
                        prepAnim(false);
					}
				}
			
				if(_btnBuyRandomThing != null)
				{
					// The label is rescaled every frame to 75% of the button width, never above 1,
					// using its preferred text width.
					float tNewScale = (_btnBuyRandomThing.w / _btnBuyRandomThing.label.uText.preferredWidth) * 0.75f;
					if(tNewScale > 1) tNewScale = 1f;
					_btnBuyRandomThing.label.s = tNewScale;
				}
				
				// The button wobbles while the player can afford a car or the free car is ready.
				if(GE_GameSettings.numCoins >= GE_GameSettings.carCost || isFreeCarOverride)
				{
					AnimateFreeCarButton();
				}
			}
			
			// Free-car texts are hidden whenever the random button is missing or hidden, in
			// first-unlock mode, with an empty pool or a bad timer status.
			if(!GE_Timer.instance.statusOk() || _lockedCars.Count == 0 || isFirstUnlockTutorialMode || 
				_btnBuyRandomThing == null || (_btnBuyRandomThing != null && !_btnBuyRandomThing.gameObject.activeSelf))
			{
				if(_freeCarTextTitle != null)
					_freeCarTextTitle.gameObject.SetActive(false);
				
				if(_freeCarTextTime != null)
					_freeCarTextTime.gameObject.SetActive(false);
			} else if(_btnBuyRandomThing != null && _btnBuyRandomThing.gameObject.activeSelf) {
				
				if(_freeCarTextTitle != null && !_freeCarTextTitle.gameObject.activeSelf)
					_freeCarTextTitle.gameObject.SetActive(true);
				
				if(_freeCarTextTime != null && !_freeCarTextTime.gameObject.activeSelf)
					_freeCarTextTime.gameObject.SetActive(true);
			}
			
			/* Handle Cycling */
			
			prepAnim(false);
			
			// The nearest thumbnail is the one whose x is closest to 0.
			int tNearestID = lastCarIndex;
			
			for(int i = 0; i < _cars.Count; i++)
			{
				if(Mathf.Abs(_cars[i].x) < tNearestCarDist)
				{
					tNearestCarDist = Mathf.Abs(_cars[i].x);
					tNearestCar = _cars[i];
					tNearestID = i;
				}
			}
			// On a change of nearest car the signed step is kept and the large-car UI is removed
			// so a new one can be built.
			if (tNearestID != lastCarIndex) 
			{
				carChangeAmount = tNearestID - lastCarIndex;
				lastCarIndex = tNearestID;
				
				_largeformCarTimer = 0;
				if(_largeCarName != null) _largeCarName.destruct();
				if(_purchaseBtn != null) _purchaseBtn.destruct();
				if(_lockIcon != null) _lockIcon.destruct();
				if(_sponsorLogo != null) _sponsorLogo.destruct();
				if(_odometerBase != null) _odometerBase.destruct();
				if(_twitterFacebookConnectButton != null) _twitterFacebookConnectButton.destruct();
				
			}
		    // Target angle for the drift-in: -120 after moving to a higher index, else -240, the
		    // other side from the starting angle used in buildLargeFormCar.
		    if (carChangeAmount >0 )
		    {
				rotationPoint = -120f;
		    }
		    else
		    {
				rotationPoint = -240f;
		    }
			
			
			// The flare shrinks 10% per frame and is removed below 0.05; from 100 that takes about
			// 73 frames.
			if(_fanfareFlare != null)
			{
				_fanfareFlare.s *= 0.9f;
				
				if(_fanfareFlare.s < 0.05f)
				{
					_fanfareFlare.destruct();
				}
			}
			
			if(_currentCar != null)
			{
				// The fanfare timer runs while the flag is set or the timer has started; past the
				// threshold the reveal happens once, then glow and sheen update every frame with
				// clamped values.
				if(_currentCar.fanfareActive || _currentCar.fanfareTimer > 0)
				{
					_currentCar.fanfareTimer += MGTime.deltaTime;
					if(_currentCar.fanfareTimer > _fanfareThreshold)
					{
						if(!_currentCar.didEmitFanfareBlast)
						{
							buildCarName(_currentCar.carDisplayName, _currentCar);
							MGSoundManager.instance.stopSoundByName("carRevealAnticipation");
							MGSoundManager.instance.playSoundByName("carUnlockFanfare", 1f);
							
							if(_fanfareFlare != null)
							{
								_fanfareFlare.destruct();
							}
							
							_fanfareFlare = createObj(GE_Assets.instance.fanfareFlare);
							_fanfareFlare.LPZ();
							_fanfareFlare.y = 260;
							_fanfareFlare.z = _bg.z - 5f;
							_fanfareFlare.transform.Rotate(new Vector3(90, 0, 0));
							_fanfareFlare.s = 100;
							
							_fanfareFlare.gameObject.layer = LayerMask.NameToLayer("MGUI");
							_currentCar.didEmitFanfareBlast = true;
							
							if(isFirstUnlockTutorialMode)
							{
								_goButton.visible = true;
							}
							
						}
						
						// At 0.375 s past the threshold the glow is 0.5, so _Glow is 12.5; the
						// sheen runs from 0.6 s to 1.1 s past it, moving _SheenZ from 2000 to 750
						// and _Sheenwhite from 0.33 to 0.
						float tGlowVal = 1 - Mathf.Clamp((_currentCar.fanfareTimer - _fanfareThreshold) / _fanfareGlowDuration, 0, 1);
						float tSheenVal = Mathf.Clamp((_currentCar.fanfareTimer - _fanfareThreshold - _fanfareGlowDuration * 0.8f) / _fanfareSheenDuration, 0, 1);
						
						// The material copy is made once per reveal and put on both the large car
						// and its thumbnail with the selected colour applied.
						if(_fanfareMat == null)
						{
							_currentCar.PopulateCarMaterials();
							_fanfareMat = new Material(_currentCar.GetCarBodyMaterial());
							_currentCar.SetCarMaterials(_fanfareMat);
							_currentCar.thumRef.SetCarMaterials(_fanfareMat);
							
							_currentCar.carRecolors.SetPropertiesToMaterial(_currentCar.selectedCarColor, _fanfareMat);
						}
						
						_fanfareMat.shader = GE_Assets.instance.fanfareShader;
				
						_fanfareMat.SetFloat("_Glow", tGlowVal * 25);
						_fanfareMat.SetFloat("_SheenZ", 2000 - 1250 * tSheenVal);
						_fanfareMat.SetFloat("_Sheenwhite", 0.33f * (1f - tSheenVal));
						
						// Flags are cleared after the reveal; the timer staying above 0 keeps the
						// effect updating.
						_currentCar.fanfareActive = false;
						_currentCar.thumRef.fanfareActive = false;
					}
				}
			}
			
			if(_currentCar == null)
			{
				_currentDisplayedName = string.Empty;
			}
				
			float tDriftDistance = 0.0f;
			
			if(tNearestCar != null)
			{
				if(tNearestCar.isOwned || tNearestCar.alwaysUnlocked)
				{
					// With no stored selection, dragging right over an owned or always-unlocked
					// car makes it the selection.
					if(_currentDragDiff.x > 0.01f && GE_GameSettings.selectedCar == string.Empty)
					{
						GE_GameSettings.selectedCar = tNearestCar.carDataID;
					}
				}
				
				// The selected id only updates when the strip is not being dragged.
				if(!_carDragEngaged)
				{
					_selectedCarString = tNearestCar.isOwned || tNearestCar.alwaysUnlocked || tNearestCar.specialUnlockID != string.Empty
						|| tNearestCar.isUnlockedWithTwitter || tNearestCar.isUnlockedWithFacebook ? tNearestCar.carDataID : string.Empty;
				}
				
				// Snapping adds a push toward centring the nearest car, then pulls momentum toward
				// it: with the car at x = 40 and full strength, -4 is added and the velocity moves
				// 25% toward -4.
				if(!_carDragEngaged && _autoScrollTimer < 0f)
				{
					float tTargDiff = -tNearestCar.x;
					_falloffDragDiff += new Vector3(tTargDiff * 0.1f * _correctionVel, 0f, 0f);
					_falloffDragDiff += (new Vector3(tTargDiff * 0.1f, 0f, 0f) - _falloffDragDiff) * 0.25f * _correctionVel;
				}
				
				// The nearest car's turntable speed rises by 0.025 a frame while every car's
				// decays by 10% below, settling near 0.225 degrees per frame.
				tNearestCar.turnTableSpeed += 0.025f;
				if(tNearestCar.turnTableSpeed > 1) tNearestCar.turnTableSpeed = 1;
				
				_largeformCarTimer += MGTime.deltaTime;

				// The large car is destroyed when the nearest name differs and the strip is moving
				// under 50 pixels a frame, or when a rebuild is asked for; the new one is built
				// only after half a second.
				if(
				  ((tNearestCar.carDisplayName != _currentDisplayedName) && (Mathf.Abs(_currentDragDiff.x) < 50f)) || _rebuildSelectedCarDisplay)
				{
					if(_currentCar != null) _currentCar.destruct();
					if(_largeformCarTimer > 0.5f)
					{
						buildLargeFormCar(tNearestCar.transform, tNearestCar);
						_rebuildSelectedCarDisplay = false; /* So we can reload the description in case we switch languages */
					}
				}
				else if(_currentCar != null)
				{
					// The drift-in starts after the wait: the pivot lerps to the centre, rotating
					// toward rotationPoint while still 0.02 to 10 away, and an owned car turns on
					// its own once idle past three seconds.
					tDriftDistance = Vector3.Distance(_currentCar.basePivot.transform.localPosition, Vector3.zero);
					
					if(_timeToStartDrifting <= 0)
					{
						_currentCar.basePivot.transform.localPosition = 
						Vector3.Lerp(_currentCar.basePivot.transform.localPosition, Vector3.zero, _driftInSpeed * MGTime.deltaTime);
						
						if(tDriftDistance > 0.02f && tDriftDistance < 10f)
						{
							_currentCar.basePivot.transform.localRotation =
							
							Quaternion.Lerp(_currentCar.basePivot.transform.localRotation, Quaternion.Euler(0, rotationPoint, 0), _driftInSpeed * 1.65f * MGTime.deltaTime);
						}
						else if(_timeSinceLastTouch > _timeWaitUntilTurntableStarts && _currentCar.isOwned)
						{
							_currentCar.basePivot.transform.Rotate(new Vector3(0, tNearestCar.turnTableSpeed, 0));
						}
					}
					
					_timeToStartDrifting -= MGTime.deltaTime;
				}
			}
			
			/* Let the display car turn */
			if(_currentCar != null && _currentCar.isOwned && tDriftDistance <= 0.02f)
			{
				_currentCar.basePivot.transform.Rotate(new Vector3(0, Mathf.Clamp(-_currentDragDiff_Car.x * 0.15f, -20f, 20f), 0));
			}
			
			base.Update();
			
			/* Update car positions */
			foreach(GE_PlayerCar cPlayerCar in _cars)
			{
				// Thumbnails ease toward scale 35, pull their pivot a third of the way home and
				// turn back toward their rest angle each frame.
				cPlayerCar.s += (35 - cPlayerCar.s) * MGTime.delta25;
				
				cPlayerCar.basePivot.transform.localPosition += new Vector3(0,0,0) - cPlayerCar.basePivot.transform.localPosition * 0.33f;
				
				cPlayerCar.turnTableSpeed *= 0.9f;
				
				Quaternion tResetRot = cPlayerCar.basePivot.transform.rotation;
				cPlayerCar.basePivot.transform.rotation = Quaternion.RotateTowards(tResetRot, Quaternion.Euler(new Vector3(10, 225, 10)), Quaternion.Angle(tResetRot, Quaternion.Euler(new Vector3(0,225,0))) * 0.1f);
			}
			
			_autoScrollTimer -= MGTime.deltaTime;
			
			// Dragging moves the strip by the raw delta and zeroes the snap strength; after
			// release it ramps by 0.02 a frame, reaching full after 50 frames, and momentum takes
			// over.
			if(_carDragEngaged)
			{
				_correctionVel = 0;
				_carPositionTarget += _currentDragDiff.x;
				_carPositionCurrent += _currentDragDiff.x;
			} else {
				_correctionVel += 0.02f;
				if(_correctionVel > 1) _correctionVel = 1;
				
				_carPositionTarget += _falloffDragDiff.x;
				_carPositionCurrent += _falloffDragDiff.x;
			}
			_currentDragDiff_Car *= 0.9f;
			_currentDragDiff *= 0.95f;
			
			// Target and current offsets are clamped to [-_carStackMax - 25, 25]; with three cars
			// that is [-375, 25], and hitting an edge halves the drag delta.
			if(_carPositionTarget < -_carStackMax - 25)
			{
				_carPositionTarget = -_carStackMax - 25;
				_currentDragDiff.x *= 0.5f;
			}
			
			if(_carPositionTarget > 25)
			{
				_carPositionTarget = 25;
				_currentDragDiff.x *= 0.5f;
			}
			
			if(_carPositionCurrent < -_carStackMax - 25)
			{
				_carPositionCurrent = -_carStackMax - 25;
			}
			
			if(_carPositionCurrent > 25)
			{
				_carPositionCurrent = 25;
			}
			
			// The shown offset eases 25% a frame toward the target.
			_carPositionCurrent += (_carPositionTarget - _carPositionCurrent) * 0.25f;
			_carScrollInner.transform.localPosition = new Vector3(_carPositionCurrent, 0, 0);
			
			_falloffDragDiff *= 0.98f;
			
			/* If we used up our current car, hide the buy random button */
			if(_lockedCars.Count > 0 && !_autoExitOnFirstCar)
			{
				if(_btnBuyRandomThing != null)
					_btnBuyRandomThing.gameObject.SetActive(true);
			}
			else
			{
				if(_btnBuyRandomThing != null)
					_btnBuyRandomThing.gameObject.SetActive(false);
			}
			_timeSinceLastTouch += MGTime.deltaTime;
		}
		
		/// <summary>
		/// Sets the free or bought car achievement, then re-checks the owned-count ones.
		/// </summary>
		private void SetAchievementBuyCar(Boolean freeCar)
		{
			if (freeCar) {
				MGGameServices.SetAchievement(Data.achievement.car_free, true);
			} else {
				MGGameServices.SetAchievement(Data.achievement.car_new, true);
			}
			SetAchievementCarsOwned();
		}
		
		/// <summary>
		/// Owned-count achievements at 10 and 30 cars.
		/// </summary>
		private void SetAchievementCarsOwned()
		{
			if (GE_GameSettings.numCarsOwned >= 10) {
				MGGameServices.SetAchievement(Data.achievement.car_10, true);
			}
			if (GE_GameSettings.numCarsOwned >= 30) {
				MGGameServices.SetAchievement(Data.achievement.car_30, true);
			}
		}
		
		/// <summary>
		/// Waits 1.75 seconds after opening before asking for a rating.
		/// </summary>
		private IEnumerator DisplayRateMeDialog()
		{
			yield return new WaitForSeconds(1.75f);
			
			MGNotifications.TryRateMe();	
			
			yield return null;
		}
		
		/// <summary>
		/// True exactly when createScreenArrangement took the first-unlock branch, which returns
		/// before _numCoins is made.
		/// </summary>
		public bool isFirstUnlockTutorialMode 
		{
			get { return _numCoins == null; }
		}
		
		/// <summary>
		/// Applies the tapped swatch colour to the large car and its thumbnail, moves the target
		/// marker, restores the old swatch scale, and hides a child named gWarningMarker on the new
		/// swatch if one exists.
		/// </summary>
		private void HandleCarRecolorSelected(MGUIInteraction mguii)
		{
			_carColorSwatches[_currentCar.selectedCarColor].s = 1f;
			_currentCar.SetCarColor(mguii.intVal, false);
			if (null != _currentCar.thumRef) {
				_currentCar.thumRef.SetCarColor (mguii.intVal, false);
			}
			
			if(_swatchSelectedTarget != null)
			{
				_swatchSelectedTarget.transform.position = _carColorSwatches[_currentCar.selectedCarColor].transform.position;
				_carColorSwatches[_currentCar.selectedCarColor].s = 0.85f;
			}
			
			Transform tWarning = _carColorSwatches[_currentCar.selectedCarColor].transform.FindChild("gWarningMarker");
			
			if(tWarning != null)
			{
				tWarning.gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// Rocks the button by sin(phase) degrees and adds cos(phase) to its x each frame; the
		/// phase advances about 3.125 radians a second, about one cycle every two seconds.
		/// </summary>
		private void AnimateFreeCarButton()
		{
			if(_btnBuyRandomThing != null)
			{
			Vector3 cPosition = _btnBuyRandomThing.transform.localPosition;
			Vector3 cAngles = _btnBuyRandomThing.transform.localEulerAngles;
	
			cAngles.z = Mathf.Sin(_freeCarAnimationRate) * 1f;
			_btnBuyRandomThing.transform.localEulerAngles = cAngles;
			_btnBuyRandomThing.transform.localPosition = cPosition + (new Vector3(Mathf.Cos(_freeCarAnimationRate) * 1f, 0, 0));
			_freeCarAnimationRate += 3.1249998f * Time.deltaTime;
			}
		}
}
