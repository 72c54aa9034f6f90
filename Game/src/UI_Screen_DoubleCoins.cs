/*
 * Shows the coins won in a race, counting race and mission coins together, with a swaying button
 * that offers to double them by watching a rewarded ad. The button, or a release not captured by
 * the base and above 40% of screen height, goes through handleDouble: it sets the multiplier to 2,
 * switches the engine off, resets the ad counters and opens the ad screen. Back, or a release
 * lower down, goes through handleSkip: it raises the counters and opens game over. Update advances
 * _spawnTimer, which gates both kinds of release and reveals the tap prompt.
 * createScreenArrangement has to run before Update, because Update uses the button and prompt
 * built there.
 */
using UnityEngine;
using System;

public class UI_Screen_DoubleCoins : UI_Screen_Thumbdrift_Base {
	/// <summary>
	/// Seconds since the arrangement was built; reset there and advanced in Update.
	/// </summary>
	private float _spawnTimer = 0f;
	private MGButton _btnDoubleCoins;
	private MGBaseObject _tapToContinue;

	private float _animationRate;
	/// <summary>
	/// Horizontal sway offset applied on the last frame; starting at 0 means the first frame moves
	/// the button by the full cosine value.
	/// </summary>
	private float _doublerOffset;
	/// <summary>
	/// Both release delays derive from this value, so changing it moves the skip delay and the 0.7x
	/// double delay together.
	/// </summary>
	private float _timeWaitBeforeSkip = 0.5f;
	public override void init(){
		base.init();
		validInScreenNavTrail = false;
		_triggerMenuMusic = false;
		_handleBackButton = true;

	}

	protected override void createScreenArrangement(){
		// Reset on every arrangement so a screen shown again restarts its delays and sway from
		// zero.
		_spawnTimer = 0f;
		_doublerOffset = 0;
		resetAnimationData();
		// The engine is switched back on because handleDouble switches it off, and the coin counts
		// are read from it.
		if (GE_GameEngine.instance != null){
			GE_GameEngine.instance.gameObject.SetActive (true);
		}

		
        //Black bg
        MGBaseObject bgRect = addHorizontalSlamItem("g256Square", new Vector3(0, (topBorder / 2) + 200, 25));
		MGMeshUtil.setMeshColor(bgRect, new Color(0, 0,0,0.5f));
        // Scales the 256-wide square to twice the screen width; with rightBorder 540 that is
        // 540*2/256*2 = 8.4375.
        bgRect.sx = rightBorder * 2 / 256 * 2;
		bgRect.sy = 3;


		// Without an engine both counts stay 0, so the screen shows 0 coins.
		int playerCollectedCoins = 0;
		int missionCoins = 0;
		if (GE_GameEngine.instance != null){
			playerCollectedCoins += GE_GameEngine.instance.getNumCoinsCollected();
			missionCoins += GE_GameEngine.instance.getNumCoinsFromMission();
		}

		MGTextField rewardField = createText(GE_CopyDeck.Collected.ToUpper(), MGTextField.hAlign.center, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold, null, 48);
		rewardField.y = topBorder - rewardField.h - 55;

        MGBaseObject coin = createSprite("gCoinIcon");

		// "n0" adds group separators and no decimals, for example 12345 becomes "12,345" in an
		// English culture.
		MGTextField numText = createText((playerCollectedCoins+missionCoins).ToString("n0"), MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 164);
		numText.x = slantForward.x * (coin.w2 + 6);
		numText.y = rewardField.y - rewardField.h2 - numText.h2 - slantForward.y * (coin.h2 + 6)+35;

		coin.s = .7f;
		// Puts the coin before the number along the slant, half the number's width plus half the
		// coin's width plus 15 units away.
		coin.transform.position = numText.transform.position - slantForward * (numText.w2 + (coin.w2 + 15));

		//Toggle
		MGBaseObject descBand = createSprite("gToggleBtn_f0002");
		descBand.sx = rightBorder*2.05f / descBand.w + 2;
		descBand.rz = MathLib.degreesToRadians(7);
		descBand.sy *= 2;
		descBand.x += descBand.w2*0.1f;
		descBand.ly = 163;

		MGTextField descField = createText(GE_CopyDeck.DoubleCoinsSubline, MGTextField.hAlign.right, MGTextField.vAlign.center, Color.white, null, 50, rightBorder * .9f);
		descField.ly = coin.ly - coin.h2 - descField.h2 - 255;
		descField.lx = -135;
		descField.ly = 187;

		descField.lz -=5;

		ScaleTextFitObject(descField, descBand,.24f,.56f);

		// Tapping this button runs handleDouble directly, without the release timing checks in
		// handleUp.
		_btnDoubleCoins = createButtonSprite("gBtnMiniBlack", handleDouble, string.Empty, -1, 2.25f);
		_btnDoubleCoins.x = 60;
		_btnDoubleCoins.ly = 291;
		_btnDoubleCoins.lz = -60;
		_btnDoubleCoins.s = 1.67f;

		MGBaseObject glow = createSprite("gPurchaseBtn");
		// The glow, play icon, multiplier text and coins are parented to the button so they sway
		// with it; their local values are set after parenting.
		glow.transform.SetParent(_btnDoubleCoins.transform);
		glow.lx = 50;
		glow.ly = -6;
		glow.lz = 5;
		glow.s = 1.14f;

		MGBaseObject play = createSprite("gBtnPlayIcon");
		play.transform.SetParent(_btnDoubleCoins.transform);
		play.lx = 120;
		play.ly = 8;
		play.lz = -37;
		play.s = .187f;

		MGTextField mulTextS = createText("X", MGTextField.hAlign.center, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold, GE_Assets.instance.englishFont, 58, rightBorder * 1.25f);
		mulTextS.transform.position = _btnDoubleCoins.transform.position + slantForward * mulTextS.w2;

		mulTextS.transform.SetParent(_btnDoubleCoins.transform);
		mulTextS.lx = -2.3f;
		mulTextS.ly = -.7f;
		mulTextS.lz = -45;

		mulTextS.s = .8f;
		mulTextS.GetComponent<RectTransform>().anchoredPosition = new Vector2(-2.3f, -.7f);


		mulTextS.GetComponent<RectTransform>().sizeDelta = new Vector2(34 * 1, 75 / 2 * 1.5f * 2.66f);

		MGTextField mulText = createText("2", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 100, rightBorder * 1.25f);
		mulText.transform.position = mulTextS.transform.position + slantForward * (mulText.w2 + mulTextS.w2);
		mulText.transform.SetParent(_btnDoubleCoins.transform);
		mulText.lx = 28;
		mulText.ly = 90;
		mulText.lz = 0;
		mulText.s = .8f;
		mulText.GetComponent<RectTransform>().anchoredPosition = new Vector2(38, 11);

		mulText.GetComponent<RectTransform>().sizeDelta = new Vector2(76 * .68f, 125 / 1 * 1.5f);

		MGBaseObject coinL = createSprite("gCoinIcon");
		coinL.s = .65f;

		coinL.transform.position = _btnDoubleCoins.transform.position - slantForward * ((_btnDoubleCoins.w2 - coinL.w2) - 35) + new Vector3(0, -5f, 0);
		coinL.z -= 50;
		coinL.transform.SetParent(_btnDoubleCoins.transform);

		coinL.lx = -54;
		coinL.ly = -5;
		coinL.lz = -50;

		coinL.s = .4f;

		MGBaseObject coinsmall = createSprite("gCoinIcon");
		coinsmall.s = .65f;
		coinsmall.x = coinL.x-10;
		coinsmall.y = coinL.y+10;

		coinsmall.transform.SetParent(_btnDoubleCoins.transform);

		coinsmall.lx = -36.8f;
		coinsmall.ly= -9.4f;
		coinsmall.lz = -21;

		coinsmall.s = .4f;

		// Stays hidden until Update has counted past the skip delay.
		_tapToContinue = createSprite("gTapToContinue");
		_tapToContinue.y = bottomBorder + _tapToContinue.h2 + 50;
		_tapToContinue.visible = false;
	}
	/// <summary>
	/// Closes the current game before moving on, as the achievements and customise handlers also
	/// do.
	/// </summary>
	private void handleHome(MGUIInteraction uii){
		GE_Main.instance.closeGame (false, true);
		MGMenuSystem.instance.openUIScreen<UI_Screen_MainMenu>();
	}
	private void handleShare(MGUIInteraction uii){
		
	}
	/// <summary>
	/// The multiplier is set before the ad; the ad screen puts it back to 1 if no reward arrives.
	/// </summary>
	private void handleDouble(MGUIInteraction uii){
		if (GE_GameEngine.instance != null) {
			GE_GameEngine.instance.coinMultiplier = 2;
			GE_GameEngine.instance.gameObject.SetActive (false);
		}

		// Reports the race total, or 0 without an engine, together with the wallet and the number
		// of cars owned.
		GE_Analytics.DoubleCoins(GE_GameEngine.instance != null ? GE_GameEngine.instance.getNumCoinsTotal() : 0, GE_GameSettings.numCoins, GE_GameSettings.numCarsOwned);
		// Watching the ad resets the time since the last ad, the count of races without an ad and
		// the runs since the last doubling offer.
		GE_Main.instance.timeSinceLastAd = 0;

		GE_GameSettings.currentNumAdlessRaces = 0;
		GE_GameSettings.runsBetweenDoubleCoinOffer = 0;
        GE_GameSettings.bonusAdFreeBuffer = 1;
		// Cleared so the ad screen falls through to followUpScreen or game over instead of an
		// older action.
		UI_Screen_FullScreenAd.actionAfterComplete = null;

		// "reward" is passed to the ad screen as its input value.
		MGMenuSystem.instance.openUIScreen<UI_Screen_FullScreenAd>("reward");
	}
    private void handleAchievements(MGUIInteraction uii){
		GE_Main.instance.closeGame (false, true);
        MGMenuSystem.instance.openUIScreen<UI_Screen_GameSocial>();
    }
	private void handleCustomise(MGUIInteraction uii){
		GE_Main.instance.closeGame (false, true);
		MGMenuSystem.instance.openUIScreen<UI_Screen_LoadingCarSelect>();
	}
	private void handleEveryplay(MGUIInteraction uii){
		
	}
	/// <summary>
	/// Back counts as a skip, with the same counters and analytics.
	/// </summary>
	protected override void handleBack (MGUIInteraction uii = null){
		// The base handles back first, then the same path as a skip runs.
		base.handleBack (uii);
		handleSkip();
	}

	private void handleSkip(){
      GE_Analytics.SkipCoinDoubler(GE_GameEngine.instance != null ? GE_GameEngine.instance.getNumCoinsTotal() : 0, GE_GameSettings.numCoins, GE_GameSettings.numCarsOwned);
		// Skipping raises both counters; doubling resets them to 0.
		GE_GameSettings.runsBetweenDoubleCoinOffer++;

        GE_GameSettings.currentNumAdlessRaces++;

        MGMenuSystem.instance.openUIScreen<UI_Screen_Gameover>();
	}
	/// <summary>
	/// A release above the lower 40% of the screen doubles once 0.35 s have passed; anywhere else
	/// it skips after 0.5 s. Always reports nothing captured.
	/// </summary>
	public override bool handleUp(int tID, Vector3 tPosition){
		// The base may capture the release first, for example on the button; only a release it
		// does not capture is tested below.
		bool interactionFound = base.handleUp(tID, tPosition);
		if (!interactionFound) {
			if (tPosition.y > Screen.height*.4f && _spawnTimer>_timeWaitBeforeSkip*.7f) {
				handleDouble(null);
			}else if (_spawnTimer>_timeWaitBeforeSkip) {
				handleSkip();
			}
		} 

        return false;
	}
    public override void Update(){
        base.Update();

		// The sway runs every frame, whatever the timer says.
		AnimateDoubler();

		_spawnTimer += MGTime.deltaTime;

		// The tap prompt appears at the same 0.5 s after which a skip is accepted.
		if (!_tapToContinue.visible && _spawnTimer > _timeWaitBeforeSkip){
			_tapToContinue.visible = true;
		}
	}
	private void AnimateDoubler(){
		// Only the change of the offset since the last frame is added, so the button sways 1 unit.
		Vector3 originalDoublerLocalPos = _btnDoubleCoins.transform.localPosition;
		Vector3 originalDoublerLocalRot = _btnDoubleCoins.transform.localEulerAngles;

		// Rotation is set outright rather than added, and localEulerAngles is in degrees, so the
		// tilt stays between -1 and 1 degree.
		originalDoublerLocalRot.z = Mathf.Sin(_animationRate)*1;
		_btnDoubleCoins.transform.localEulerAngles = originalDoublerLocalRot;


		float offset = Mathf.Cos(_animationRate)*1;
		_btnDoubleCoins.transform.localPosition = originalDoublerLocalPos + new Vector3(offset - _doublerOffset, 0, 0);
		_doublerOffset = offset;
		// 3.125 rad/s, about one sway every 2 s.
		_animationRate += 6.25f/2*Time.deltaTime;
	}
}
