/*
 * Builds the results screen shown after a run. On creation it adds the run's coins to the saved
 * settings, logs coin analytics, and lays out the distance, record, coin total and the replay,
 * share, customize, home and leaderboard buttons along a slanted axis. Update then counts the
 * earned coins into the displayed total one at a time, while the record badge and the customize
 * notifier animate from one shared phase value. Button handlers close the game and open other
 * screens, restart the run, or start an in-app purchase whose result arrives through
 * purchaseCallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Screen_Gameover: UI_Screen_Thumbdrift_Base
{
	/// <summary>
	/// Coin total shown on screen. It starts at the balance before this run's coins and is raised
	/// by one per animation tick in Update.
	/// </summary>
	private int _numCoinsPre;
	/// <summary>
	/// Coins still waiting to be counted into _numCoinsPre. Update lowers it to zero, and then
	/// hides the "+N" badge.
	/// </summary>
	private int _numCoinsEarned;
	/// <summary>
	/// Time since the screen was built. Counting only starts once this passes 2.1 seconds.
	/// </summary>
	private float _coinAnimationTimer;
	/// <summary>
	/// Time since the last coin tick. A coin moves each time this passes 0.15 seconds.
	/// </summary>
	private float _coinAnimationSubTimer;
	private MGTextField _coinsTotal;
	private MGTextField _coinsAdditional;
	private MGBaseObject _coinsAdditionalBase;
	
	/// <summary>
	/// Set while a purchase is pending, so a second tap on the remove-ads button is ignored until
	/// purchaseCallback clears it.
	/// </summary>
	private bool _iapInProgress = false;
	private bool _waitingForPurchaseApproval = false;
	
	MGBaseObject _recordBase;
	
	/// <summary>
	/// Phase in radians shared by AnimateJiggly and AnimateBubble. When both run in one frame, both
	/// advance it, so each animation runs faster.
	/// </summary>
	private float _animationRate = 0;
	/// <summary>
	/// Horizontal offset applied by AnimateJiggly on the previous frame. The next frame subtracts
	/// it, so the badge sways around its base position instead of drifting.
	/// </summary>
	private float _jigglyOffset;
	
	private MGButton _removeAdsBtn;
	
	public MGBaseObject _customizeNotifier;
	
	public override void init()
	{
		base.init();
		validInScreenNavTrail = false;
		_triggerMenuMusic = false;
	}

	protected override void createScreenArrangement()
	{
		// The flag is cleared before the base arrangement is built, which suggests the base class
		// reads it while building.
		_useBG = false;
	
		base.createScreenArrangement();
		
		resetAnimationData();
		
		_coinAnimationTimer = 0;
		_coinAnimationSubTimer = 0;
		_jigglyOffset = 0;
		
		if(GE_GameEngine.instance != null)
		{
			GE_GameEngine.instance.gameObject.SetActive(true);
		}
		
		// Fixed tracks push the replay button 70 units higher than other levels. Both stat rows
		// hang off startY.
		float startY = (GE_GameEngine.instance.currentLevel.fixedTrack == false) ? bottomBorder + 330 : bottomBorder + 400;
		float statsY = (GE_GameEngine.instance.currentLevel.fixedTrack == false) ? startY + 480 : startY + 480;

		int moneyToAdd = 0;
		
		if(GE_GameEngine.instance.getNumCoinsCollected() > 0) {
			GE_Analytics.AcquireCoins(GE_GameEngine.instance.getNumCoinsCollected(), "from track");
		}

		if(GE_GameEngine.instance.getNumCoinsFromMission() > 0) {
			GE_Analytics.AcquireCoins(GE_GameEngine.instance.getNumCoinsFromMission(), "from mission");
		}
			
		//add coins
		if(GE_GameEngine.instance != null)
		{
			// The run's coins are multiplied before banking. For example, 30 coins with a
			// multiplier of 2 banks 60.
			moneyToAdd += (GE_GameEngine.instance.getNumCoinsTotal() * GE_GameEngine.instance.coinMultiplier);

			if (GE_GameEngine.instance.coinMultiplier > 1 && GE_GameEngine.instance.getNumCoinsTotal() > 0)
			{
				// The analytics event records only the unmultiplied count, as the extra coins from
				// the multiplier.
				GE_Analytics.AcquireCoins(GE_GameEngine.instance.getNumCoinsTotal(), "premium-auto-double");
			}
		}

		// The value is read and then cleared, so a "didShare" marker can award the share bonus on
		// one results screen only.
		string customInput = readCustomInputVal();
		
		setCustomInputVal(string.Empty);

		// Coins are banked and the engine's counter is zeroed before anything is drawn, so the
		// stored balance already includes this run.
		GE_GameSettings.addCoins(moneyToAdd);

		GE_GameEngine.instance.resetCoinsToZero();
		
		// coinsPreAddition is read before it is overwritten at the end of this block. It serves as
		// the starting figure for the count-up animation.
		_numCoinsPre = GE_GameSettings.coinsPreAddition;
		_numCoinsEarned = moneyToAdd;
		
		if(customInput == "didShare" && GE_GameSettings.eligibleForShareCoins == true)
		{			
			// The share bonus is added only to the animated amount here. redeemCoinsForSharing
			// handles the settings side.
			_numCoinsEarned += 100;
			GE_GameSettings.redeemCoinsForSharing();
		}		
		
		// The baseline is reset to the current balance after both additions, so the next results
		// screen counts up from here.
		GE_GameSettings.coinsPreAddition = GE_GameSettings.numCoins;

		// Distance is shown in units of ten, rounded. For example, a distance of 12345 shows as
		// 1,235, with the separator set by the current culture.
		MGTextField textCurDistText = createText(Mathf.Round((GE_GameEngine.instance.getPlayerDist()/10)).ToString("n0"), MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 300);
		textCurDistText.y = topBorder * 0.15f + statsY + 50;
		textCurDistText.s = 1;
		
		string recordDistString = Mathf.Round(GE_GameSettings.getDistanceRecord(GE_Main.instance.currentLevel)/10f).ToString("n0");
		MGTextField textDistRecordDistText = createText(recordDistString, MGTextField.hAlign.left, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 74);
		textDistRecordDistText.x = rightBorder * 0.2f + 12;
		
		// Adding slantForward.y times x keeps the record row on the slanted line through the big
		// distance number.
		textDistRecordDistText.y = textCurDistText.y - (textCurDistText.h / 2) - 5 + slantForward.y * textDistRecordDistText.x;
		
		MGBaseObject trophyIcon = createSprite("gIconTrophy");
		trophyIcon.s = 0.4f;
		trophyIcon.transform.parent = textDistRecordDistText.transform;
		trophyIcon.lx = -trophyIcon.w2 - 15;
		trophyIcon.ly = 0;
		
		
		// The record text shifts right by half the trophy's width, which makes room for the trophy
		// hung to its left.
		textDistRecordDistText.x += trophyIcon.w2;
		
		// Fixed tracks hide the distance rows and show the coin total larger, centred in their
		// place.
		_coinsTotal = createText(_numCoinsPre.ToString("n0"), MGTextField.hAlign.left, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, (GE_GameEngine.instance.currentLevel.fixedTrack == false) ? 74 : 164);
		
		if(GE_GameEngine.instance.currentLevel.fixedTrack == false)
		{
			_coinsTotal.x = leftBorder * 0.35f + 12;
			_coinsTotal.y = textCurDistText.y - (textCurDistText.h / 2) - 15 + slantForward.y * _coinsTotal.x;
		}
		else
		{
			_coinsTotal.x = -(_coinsTotal.w / 2);
			_coinsTotal.y = topBorder * 0.15f + statsY - 120;
		
			textCurDistText.visible = false;
			textDistRecordDistText.visible = false;
			
			trophyIcon.visible = false;
		}
		
		MGBaseObject coinIcon = createSprite("gCoinIcon");
		coinIcon.s = (GE_GameEngine.instance.currentLevel.fixedTrack == false) ? 0.5f : 0.7f;
		coinIcon.transform.parent = _coinsTotal.transform;
		coinIcon.lx = -coinIcon.w2 - 15;
		// The coin icon sits left of the total, nudged down by 8 percent of its height.
		coinIcon.ly = -coinIcon.h * 0.08f;

		/////////////
		//REPLAY//
		/////////////

		MGBaseObject playBase = addHorizontalSlamItem("gBtnplayBase", new Vector3(0, startY, 0), -1);
		playBase.sy = 0.6f;
		playBase.sx *= 3;
		playBase.rz = MathLib.degreesToRadians(10);

		setObjectInteraction(playBase, handleReplay);
		
		MGBaseObject rePlay = createSprite("gRespawnIcon");
		rePlay.s = 0.5f;
		
		rePlay.y = startY + 17.5f;
		
		rePlay.z -= 25;
		
		// The replay counter is bumped by handleReplay on fixed tracks. At zero, the watch-video
		// hint is shown. Above zero, the replay button is hidden and the counter is reset, so
		// fixed tracks offer replay on alternate results screens.
		int tryAgainCount = MGLocalStorage.getInt("daytonaReplays", 0);
		if (GE_GameEngine.instance.currentLevel.fixedTrack && tryAgainCount == 0)
		{
			MGTextField textWatchVideoTryAgain = createText((DTranslation)Data.copy.daytona_WatchVideoTryAgain, MGTextField.hAlign.right, MGTextField.vAlign.center, Color.black, null, 50, rightBorder * 0.75f);
			textWatchVideoTryAgain.lx = -135;
			textWatchVideoTryAgain.y = startY - 2;
			textWatchVideoTryAgain.lz = -5;
		}
		
		if (GE_GameEngine.instance.currentLevel.fixedTrack && tryAgainCount > 0)
		{
			playBase.visible = false;
			rePlay.visible = false;
			MGLocalStorage.setInt("daytonaReplays", 0);
		}

		/////////////
		//BLACK BG//
		/////////////
		
		MGBaseObject blackBG = addHorizontalSlamItem("g256Square", new Vector3(0, -20 + statsY, 25));
		MGMeshUtil.setMeshColor(blackBG, new Color(0,0,0,0.5f));
		// The 256-unit square sprite is scaled to twice the screen width. For example, a
		// rightBorder of 512 gives sx 8, which is 2048 units wide.
		blackBG.sx =  rightBorder * 2 / 256 * 2;
		blackBG.sy = (GE_GameEngine.instance.currentLevel.fixedTrack == false) ? 3.75f : 2.7f;
		
		// The panel is re-slammed to sit just above the replay base, overlapping it by 5 units,
		// with no delay.
		changeSlamPosition(blackBG, new Vector3(0, startY + playBase.h2 + blackBG.h2 - 5, 25));
		changeSlamDelay(blackBG, 0);
		
		float btnScale = 1;
		
		// Phones get 75 percent size buttons. Tablets keep full size.
		if(MGDeviceData.isTablet == false) btnScale = 0.75f;
		
		MGButton shareVidBtn = createButtonSprite("gIconReplaykit", handleShareVid,string.Empty,-1,1.25f);
		shareVidBtn.s = btnScale;
				
		// The share-video button is placed relative to the coin total row. Fixed tracks raise it
		// by 80 units.
		shareVidBtn.y =  _coinsTotal.y - _coinsTotal.h - statsY - 50;
		
		if(GE_GameEngine.instance.currentLevel.fixedTrack == true)
		{
			shareVidBtn.y += 80;
		}
		
		
		string shareSpriteName = "gIconGameOverShare_android";
		
		MGButton shareBtn = createButtonSprite(shareSpriteName, handleShare,string.Empty,-1,1.25f);	
		shareBtn.s = 0.0001f;
		// The share button sits half a screen width forward along the slant from the share-video
		// button.
		shareBtn.transform.position = shareVidBtn.transform.position + slantForward * (rightBorder/2);
		
		if(GE_GameSettings.eligibleForShareCoins == true)
		{
			// The share reward label and coin icon are parented to the share button, so they
			// follow its position and scale.
			MGTextField shareCopyText = createText(GE_CopyDeck.Share + " +", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, null,24);
			shareCopyText.transform.SetParent(shareBtn.transform);
			shareCopyText.transform.position = (shareBtn.transform.position + slantForward * (shareBtn.w2 + shareCopyText.w2 + 10)) + new Vector3(0, 40, 0);
			
			MGTextField shareRewardText = createText("100", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 56);
			shareRewardText.transform.SetParent(shareBtn.transform);
			shareRewardText.transform.position = ((shareBtn.transform.position + (slantForward * (shareBtn.w2 + shareRewardText.w2 + 30))) + new Vector3(0, -shareCopyText.h2 - shareRewardText.h2 + 60 ,0));
			
			// The label is fitted to twice the width of the "100" text, keeping its own height.
			ScaleTextFitObject(shareCopyText, shareRewardText.w*2, shareCopyText.h);
			
			MGBaseObject coinIconThingy = createSprite("gCoinIcon");
			coinIconThingy.transform.SetParent(shareBtn.transform);
			coinIconThingy.s = 0.25f;
			coinIconThingy.transform.position = shareRewardText.transform.position - slantForward * (shareRewardText.w2 + coinIconThingy.w2 + 5) + new Vector3(10, 0, 0);
		}
		
		MGButton customizeBtn = createButtonSprite("gIconCustomizeGameover", handleCustomise,string.Empty,-1,1.25f);		
		customizeBtn.s = btnScale;		
		customizeBtn.transform.position = shareVidBtn.transform.position + slantForward * ((rightBorder/2) * -1);
		// When no replay is being recorded, the share-video button is hidden. The customize and
		// share buttons each move 30 percent of the screen width toward the centre to close the
		// gap.
		if(MGReplaySystem.IsRecording() == false)
		{
			shareVidBtn.visible = false;
			customizeBtn.transform.position += slantForward * rightBorder * 0.3f;
			shareBtn.transform.position -= slantForward * rightBorder * 0.3f;
		}

		if(GE_Assets.instance.getNumLockedCarsFromSheet() > 0)
		{		
			// The notifier shows once the coins pay for carCost.
			if(GE_GameSettings.numCoins >= GE_GameSettings.carCost || (GE_GameSettings.freebieAvailable == true && GE_Timer.instance.statusOk() == true))
			{
				_customizeNotifier = createSprite("gWarningMarker");
				_customizeNotifier.s = 0.75f; 
				_customizeNotifier.x = customizeBtn.x + customizeBtn.w2 * 0.6f;
				_customizeNotifier.y = customizeBtn.y + customizeBtn.h2 * 0.6f;
			}
			else
			{
				Debug.Log("2No new car available: "+GE_GameSettings.numCoins+"/"+GE_GameSettings.carCost + " coins, Freebie? " + GE_GameSettings.freebieAvailable + " : Timer? "+ GE_Timer.instance.statusOk());
			}
		}
		else
		{
			Debug.Log("1No new car available: "+GE_GameSettings.numCoins+"/"+GE_GameSettings.carCost + " coins, Freebie? " + GE_GameSettings.freebieAvailable + " : Timer? "+ GE_Timer.instance.statusOk());
		}
		
		_recordBase = createSprite("gBtnMedWhite", GE_Assets.instance.color_UI_gold);
		_recordBase.s = 0.77f;
		_recordBase.x = 0;
		
		MGTextField textRecordText = createText(GE_CopyDeck.NewRecord.ToUpper(),
												MGTextField.hAlign.center,
												MGTextField.vAlign.center,
												Color.black, null,
												64, _recordBase.w);

		// The text box is limited to 85 percent of the badge, and overflow is truncated, so long
		// translations stay inside the gold badge.
		textRecordText.GetComponent<RectTransform>().sizeDelta = new Vector2(_recordBase.w * 0.85f, _recordBase.h * 0.85f);
		textRecordText.uText.verticalOverflow = VerticalWrapMode.Truncate;
		textRecordText.uText.resizeTextMinSize = 12;
		
		textRecordText.x = 0;
		
		textRecordText.y = (textCurDistText.y + (textCurDistText.h/2)) + (textRecordText.h/2) - 60;
		_recordBase.y = textRecordText.y;
		
		textRecordText.z -= 50;
		
		textRecordText.transform.parent = _recordBase.transform;
		textRecordText.lrz = 0;

		// The record badge is shown only on free tracks, and only when this run's distance equals
		// the stored record, meaning the run set or tied it.
		if(GE_GameEngine.instance.currentLevel.fixedTrack == true || GE_GameEngine.instance.getPlayerDist() != GE_GameSettings.getDistanceRecord(GE_GameEngine.instance.level))
		{
			_recordBase.visible = false;
		}
		
		/////////////
		//HOME//
		/////////////
		
		MGButton homeBtn = createButtonSprite("gIconGameOverHome", handleHome,string.Empty,-1,1.25f);
		homeBtn.s = btnScale;
		
		homeBtn.y = bottomBorder + homeBtn.h2 + 40;
		homeBtn.x = leftBorder + homeBtn.w2 + 50;
		
		/////////////
		//LEADERBOARD
		/////////////	

		MGButton leaderboardBtn = null;

		if(MGGameServices.isReady)
		{
			leaderboardBtn = createButtonSprite("gIconGameOverLeaderboard", handleLeaderboard,string.Empty,-1,1.25f);
			leaderboardBtn.s = btnScale;	
		
			leaderboardBtn.y = bottomBorder + leaderboardBtn.h2 + 40;
			// The x position is inset by half the button's height, not its width.
			leaderboardBtn.x = rightBorder - leaderboardBtn.h2 - 50;
		}
		
		if(_numCoinsEarned > 0)
		{
			_coinsAdditionalBase = createSprite("gSliderHandle");
			_coinsAdditionalBase.s = 0.6f;
			
			// The badge is kept unrotated while the text is fitted. It is tilted afterwards by
			// 0.19198622 radians, which is 11 degrees.
			_coinsAdditionalBase.rz = 0;
			_coinsAdditionalBase.z = _coinsTotal.z - 10;
			
			_coinsAdditionalBase.x = _coinsTotal.x + _coinsTotal.w + 50;
			_coinsAdditionalBase.y = (GE_GameEngine.instance.currentLevel.fixedTrack == false) ? 10 : _coinsTotal.y + 62;
			
			_coinsAdditionalBase.z -= 25;
			
			_coinsAdditional = createText("+" + _numCoinsEarned.ToString("n0"), MGTextField.hAlign.center, MGTextField.vAlign.center, Color.black, GE_Assets.instance.englishFont, 46);
			_coinsAdditional.x = _coinsAdditionalBase.x;
			_coinsAdditional.y = _coinsAdditionalBase.y + 10;
			_coinsAdditional.rz = 0;
			
			// The text is placed 100 units nearer than its base on z, so it draws in front once
			// parented.
			_coinsAdditional.z = _coinsAdditionalBase.z - 100;
			
			_coinsAdditional.transform.SetParent(_coinsAdditionalBase.transform);
			
			ScaleTextFitObject(_coinsAdditional, _coinsAdditionalBase, 0.7f, 0.6f);
			_coinsAdditionalBase.rz = 0.19198622f;
		}
	}

	public override void openScreen()
	{	
		base.openScreen();		
		
		if(_customizeNotifier != null && _customizeNotifier.visible == true)
		{		
			StartCoroutine(PlayBeepBeepSound());
		}		

		Debug.Log("Check autoswitch dialog: "+GE_GameEngine.instance.qualitySwitched+" , "+GE_GameSettings.runsSinceAutoSwitch+" , "+GE_GameSettings.hasManuallySetPerformance);
		// The dialog fires when quality was switched automatically and either more than 5 runs
		// have passed or the counter is -1. For example, with the counter at 6 it shows, the
		// counter is reset to 0, and the increment below leaves it at 1.
		if (GE_GameEngine.instance.qualitySwitched == true && (GE_GameSettings.runsSinceAutoSwitch > 5 || GE_GameSettings.runsSinceAutoSwitch == -1))
		{
			if (GE_GameSettings.hasManuallySetPerformance == false)
			{	
				Action onFinished = GoToSettings;		
				
				MGNotifications.ShowOSNativeDialog(
					(DTranslation)Data.copy.quality_AutoSwitchTitle,
					(DTranslation)Data.copy.quality_AutoSwitchCallToAction,
					(DTranslation)Data.copy.quality_GoToSettings,
					(DTranslation)Data.copy.quality_Decline,
					onFinished);	
				GE_GameSettings.runsSinceAutoSwitch = 0;			
			}
		}

		// The counter is incremented on every results screen, whether or not the dialog was shown.
		GE_GameSettings.runsSinceAutoSwitch++;
		_handleBackButton = true;
	}

	public void GoToSettings() 
	{
		GE_Main.instance.closeGame(true, true);

		MGMenuSystem.instance.openUIScreen<UI_Screen_Settings>(string.Empty);
	}
	/// <summary>
	/// The handler acts only on the release phase. On fixed tracks it bumps the stored replay
	/// counter that createScreenArrangement reads to hide the button next time.
	/// </summary>
	void handleReplay(MGUIInteraction uii)
	{
		if(uii.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			if(GE_GameEngine.instance.currentLevel.fixedTrack == true)
			{
				int tryAgainCount = MGLocalStorage.getInt("daytonaReplays", 0);
				
				tryAgainCount ++;
			
				MGLocalStorage.setInt("daytonaReplays", tryAgainCount);
			}
			
			GE_GameEngine.instance.restart();
		}
	}
	
	/// <summary>
	/// Tapping dims the button and subscribes purchaseCallback before starting the purchase, so the
	/// callback is in place when the store reports back.
	/// </summary>
	void handleRemoveAds(MGUIInteraction uii)
	{
		if ( _iapInProgress == true )
		{
			return;
		}
		
		MGMeshUtil.setMeshColor(_removeAdsBtn, new Color(1, 1, 1, 0.5f));		
		_iapInProgress = true;
		MGIAP.TransactionComplete += purchaseCallback;
		MGIAP.purchaseItem("gopremium");
		GE_Analytics.PurchaseBegin("gopremium");
	}
	
    /// <summary>
    /// Failed and succeeded results unsubscribe the callback. Deferred stays subscribed so a later
    /// approval arrives here. Every state then restores the button's opacity and clears the
    /// in-progress flag.
    /// </summary>
    public void purchaseCallback( IAP_GENERIC_STATE inState, string productID )
    {
    	switch( inState )
    	{
			case IAP_GENERIC_STATE.failed:
				MGIAP.TransactionComplete -= purchaseCallback;
				break;
			case IAP_GENERIC_STATE.deferred:
				Debug.Log( "pending purchase -- handle deferred callback" );
				_waitingForPurchaseApproval = true;
				//the listener stays open because it gets called again if the payment gets approved
				break;
			case IAP_GENERIC_STATE.succeeded:
				if(_waitingForPurchaseApproval == true){
					MGNotifications.ShowOSNativePopup("Purchase was approved", "Content ready to use.");
				}
				
				MGIAP.TransactionComplete -= purchaseCallback;
				
				GE_GameSettings.setItemPurchaseded(productID);
				
				if(_removeAdsBtn != null){
					_removeAdsBtn.destruct();
				}
				break;
		}

		// Analytics get an end event only for this product, tagged with the state name, display
		// name and unformatted price.
		if(productID == "gopremium") GE_Analytics.PurchaseEnd(inState.ToString(), MGIAP.getDisplayName("gopremium"), "Premium", MGIAP.getUnformattedPrice("gopremium"), "gopremium");
		
		MGMeshUtil.setMeshColor(_removeAdsBtn, new Color(1, 1, 1, 1));
		_iapInProgress = false;
    }
	
	void handleHome(MGUIInteraction uii)
	{
		// The arguments passed here differ from those in GoToSettings.
		GE_Main.instance.closeGame(false, true);
		
		MGMenuSystem.instance.openUIScreen<UI_Screen_MainMenu>(string.Empty);
	}
	
	void handleShare(MGUIInteraction uii)
	{		
	
		MGMenuSystem.instance.openUIScreen<UI_Screen_Replay>(string.Empty);		
	}
	
	void handleLeaderboard(MGUIInteraction uii)
	{
		MGGameServices.ShowLeaderboard(GE_GameEngine.instance.currentLevel.leaderboardID.ToString());
	}
	
	void handleCustomise(MGUIInteraction uii)
	{
		GE_Main.instance.closeGame(false, true);
		
		// Car select is told to return to level select instead of this screen.
		UI_Screen_CarSelect.setBackClass<UI_Screen_LevelSelect>();
		
		MGMenuSystem.instance.openUIScreen<UI_Screen_LoadingCarSelect>(string.Empty);
	}
	
	void handleShareVid(MGUIInteraction uii)
	{
		MGReplaySystem.StopRecording();
	}
	
	/// <summary>
	/// Update relies on createScreenArrangement having created _recordBase. The coin badge exists
	/// only when coins were earned.
	/// </summary>
	public override void Update()
	{
		base.Update();
		
		if(_recordBase.visible == true)
		{
			AnimateJiggly(_recordBase.transform);
		}
		
		if(_customizeNotifier != null && _customizeNotifier.visible == true)
		{
			AnimateBubble(_customizeNotifier.transform);
		}
		
		if(_coinsAdditional != null)
		{
			if(_numCoinsEarned > 0)
			{
				_coinAnimationTimer += MGTime.deltaTime;
			
				// For example, 20 earned coins finish about 2.1 + 20 × 0.15 = 5.1 seconds after
				// creation, with a coin sound per tick.
				if(_coinAnimationTimer > 2.1f)
				{	
					_coinAnimationSubTimer += MGTime.deltaTime;
			
					if(_coinAnimationSubTimer > 0.15f)
					{
						_coinAnimationSubTimer = 0;
						_numCoinsEarned = _numCoinsEarned - 1; 
						_numCoinsPre = _numCoinsPre + 1;
					
						MGSoundManager.instance.playSoundByName("coinCollect", 1, 1);				
					
						_coinsTotal.setString(_numCoinsPre.ToString("n0"));
						_coinsAdditional.setString("+" + _numCoinsEarned.ToString("n0"));
						
						// The text is refitted on each tick because the number of digits can
						// shrink.
						ScaleTextFitObject(_coinsAdditional, _coinsAdditionalBase, 0.7f, 0.6f);
					}
				}
			}
			else
			{
				// When the count reaches zero, the base is deactivated together with its parented
				// "+N" text.
				_coinsAdditionalBase.gameObject.SetActive(false);
			}
		}
	}
	
	protected override void handleBack(MGUIInteraction uii = null)
	{
		// Back runs the base handling and then acts exactly like the home button.
		base.handleBack(uii);
		
		handleHome(uii);
	}
	
	private void AnimateJiggly(Transform t)
	{
		Vector3 localPosition = t.localPosition;

		Vector3 localEulerAngles = t.localEulerAngles;
		// The rotation swings between 9 and 11 degrees around a 10 degree tilt.
		localEulerAngles.z = 10f + Mathf.Sin(this._animationRate) * 1f;
		t.localEulerAngles = localEulerAngles;

		float offset = Mathf.Cos(this._animationRate) * 1f;
		// Only the change in the cosine is added each frame, so the badge moves within ±1 unit of
		// where it started.
		t.localPosition = localPosition + new Vector3(offset - _jigglyOffset, 0f, 0f);
		_jigglyOffset = offset;
		
		this._animationRate += 5.625f /* 9f * 0.625f */* MGTime.deltaTime;
	}
	
	private void AnimateBubble(Transform t)
	{
		Vector3 localEulerAngles = t.localEulerAngles;
		Vector3 localScale = t.localScale;
		
		// The wobble applies only while the scale from the previous frame is above its 0.75 rest
		// size. At rest the rotation snaps back to zero.
		if(localScale.x > 0.75f)
		{
			localEulerAngles.z = Mathf.Sin(this._animationRate * 4) * 10;
			t.localEulerAngles = localEulerAngles;
		}
		else
		{
			localEulerAngles.z = 0;
			t.localEulerAngles = localEulerAngles;
		}
		
		float scaleNext = Mathf.Sin(this._animationRate);
		
		// Scale follows the positive half of the sine, from 0.75 to 1.35, and rests at 0.75 while
		// the sine is negative. For example, a sine of 0.5 gives 1.05.
		localScale.x = 0.75f + Mathf.Clamp01(scaleNext) * 0.6f;
		localScale.y = 0.75f + Mathf.Clamp01(scaleNext) * 0.6f;
		
		t.localScale = localScale;
		
		this._animationRate += 3.7499997f * MGTime.deltaTime;
	}

	/// <summary>
	/// Two short horn sounds 0.15 seconds apart, starting 1.15 seconds after the screen opens.
	/// openScreen starts this only when the customize notifier is visible.
	/// </summary>
	IEnumerator PlayBeepBeepSound()
	{
		yield return new WaitForSeconds(1.15f);
		MGSoundManager.instance.playSoundByName("hornMini", 1f, 1f);
		yield return new WaitForSeconds(0.15f);
		MGSoundManager.instance.playSoundByName("hornMini", 1f, 1f);
		yield return null;
	}
}
