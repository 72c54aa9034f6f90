/*
 * Builds its text fields and the skip button once in createScreenArrangement and refreshes them
 * every frame in Update from GE_GameEngine and GE_GameSettings. setText calls setString only when
 * the text has changed, so per-frame refreshes do not rebuild unchanged fields. Notices and the
 * combo count are shown by setting a timer that Update counts down before hiding them. The current
 * mission's attempt counter is raised once per screen build, and together with the coin balance it
 * decides when the skip button appears.
 */
using UnityEngine;

// The in-race HUD: distance, best, coins and combo, the current mission with its skip button,
// the training texts, and the notices the engine and the mission system raise. GE_GameEngine
// builds the pause overlay (pauseGraphic, btnHome) and the focus-restore countdown on it.
public class UI_Screen_Gameplay : UI_Screen_Thumbdrift_Base
{
	/// <summary>
	/// Set in init, so it points at the most recently initialised instance.
	/// </summary>
	public static UI_Screen_Gameplay instance = null;

	/// <summary>
	/// Set to null on each build; this class does not keep a previous pause overlay.
	/// </summary>
	[HideInInspector]public MGButton btnHome;
	[HideInInspector]public MGButton pauseGraphic;
	[HideInInspector]public MGTextField restoreFocusCountInTimer;

	// The skip button is offered on the start line once a mission has been tried this many times.
	private const int SKIP_AFTER_ATTEMPTS = 3;
	/// <summary>
	/// Seconds, as Update subtracts MGTime.deltaTime from the timer.
	/// </summary>
	private const float NOTICE_DURATION = 2.5f;

	private MGTextField _distanceLabel;
	private MGTextField _distanceText;
	private MGTextField _bestText;
	private MGBaseObject _coinIcon;
	private MGTextField _coinsText;
	private MGTextField _comboText;
	private MGTextField _titleText;
	private MGTextField _missionText;
	private MGTextField _rewardText;
	private MGButton _btnSkipMission;
	private MGTextField _countText;
	private MGTextField _hintText;
	private MGTextField _noticeText;
	private MGTextField _noticeSubText;

	/// <summary>
	/// Counts down to hiding the notice; it stops while the training is won, so that notice stays.
	/// </summary>
	private float _noticeTimer;
	/// <summary>
	/// The combo text is visible while this is above 0.
	/// </summary>
	private float _comboShowTimer;
	private bool _tutorialWon;
	/// <summary>
	/// Makes updateMission count one attempt per screen build; reset after a skip so the new
	/// mission counts this run too.
	/// </summary>
	private bool _attemptCounted;

	public MGButton backBtn
	{
		get { return _backBtn; }
	}

	public override void init()
	{
		base.init();

		instance = this;

		validInScreenNavTrail = false;
		triggerSoundOnOpen = false;
		_triggerMenuMusic = false;
		_handleBackButton = true;
	}

	protected override void createScreenArrangement()
	{
		// No background: the race shows through.
		_useBG = false;

		base.createScreenArrangement();

		resetAnimationData();

		btnHome = null;
		pauseGraphic = null;
		restoreFocusCountInTimer = null;

		// A rebuilt screen starts with no notice, no combo and no attempt counted yet.
		_noticeTimer = 0;
		_comboShowTimer = 0;
		_tutorialWon = false;
		_attemptCounted = false;

		createBackBtn();

		Font numberFont = GE_Assets.instance.englishFont;
		Color gold = GE_Assets.instance.color_UI_gold;

		// Top fields are placed downward from topBorder and right-aligned ones inward from
		// rightBorder.
		_distanceLabel = createText(GE_CopyDeck.Distance, MGTextField.hAlign.center, MGTextField.vAlign.center, gold, null, 28);
		_distanceLabel.y = topBorder - 60;

		_distanceText = createText("0", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, numberFont, 96);
		_distanceText.y = topBorder - 130;

		_bestText = createText(" ", MGTextField.hAlign.right, MGTextField.vAlign.center, Color.white, null, 28);
		_bestText.x = rightBorder - 40;
		_bestText.y = topBorder - 60;

		_coinIcon = createSprite("gCoinIcon");
		_coinIcon.s = 0.5f;
		_coinIcon.x = rightBorder - 60;
		_coinIcon.y = topBorder - 125;

		_coinsText = createText("0", MGTextField.hAlign.right, MGTextField.vAlign.center, Color.white, numberFont, 48);
		_coinsText.x = rightBorder - 100;
		_coinsText.y = topBorder - 125;

		_comboText = createText(" ", MGTextField.hAlign.right, MGTextField.vAlign.center, gold, numberFont, 40);
		_comboText.x = rightBorder - 40;
		_comboText.y = topBorder - 185;

		_titleText = createText(" ", MGTextField.hAlign.center, MGTextField.vAlign.center, gold, null, 40);
		_titleText.y = topBorder - 230;

		_missionText = createText(" ", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, null, 30, rightBorder * 1.6f);
		_missionText.y = topBorder - 290;

		_rewardText = createText(" ", MGTextField.hAlign.center, MGTextField.vAlign.center, gold, null, 26);
		_rewardText.y = topBorder - 345;

		_btnSkipMission = createLabeledButtonSprite(GE_CopyDeck.SkipMission, "gBtnMedWhite", handleSkipMission);
		_btnSkipMission.y = topBorder - 430;
		// Black label, as the button sprite is white.
		_btnSkipMission.label.setColor(Color.black);

		_countText = createText(" ", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, numberFont, 120);
		_countText.y = 260;

		_hintText = createText(" ", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, null, 44, rightBorder * 1.6f);
		_hintText.y = bottomBorder + 320;

		_noticeText = createText(" ", MGTextField.hAlign.center, MGTextField.vAlign.center, gold, null, 72, rightBorder * 1.8f);
		_noticeText.y = 100;

		_noticeSubText = createText(" ", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, null, 44, rightBorder * 1.8f);
		_noticeSubText.y = 10;

		// Only distance, best and coins start visible; Update shows the rest when they apply.
		hideAll(_comboText, _titleText, _missionText, _rewardText, _countText, _hintText, _noticeText, _noticeSubText);
		_btnSkipMission.visible = false;
	}

	// The back button and the device back key pause; on the pause overlay they resume.
	protected override void handleBack(MGUIInteraction uii = null)
	{
		if (GE_GameEngine.instance != null)
		{
			GE_GameEngine.instance.pauseGame(uii);
		}
	}

	// A run that does not begin with the intro drive (training, restart) waits for a first touch
	// where the engine steers from.
	public override bool handleDown(int tID, Vector3 tPosition)
	{
		bool handled = base.handleDown(tID, tPosition);

		// Only touch IDs of 0 or lower with a y below 60% of Screen.height count: on a
		// 1080-pixel-high screen, below 648.
		if (GE_GameEngine.instance != null && !GE_GameEngine.instance.firstTouch && tID <= 0 && tPosition.y < Screen.height * 0.6f)
		{
			GE_GameEngine.instance.skipFirstTouch();
		}

		return handled;
	}

	private void handleSkipMission(MGUIInteraction uii)
	{
		GE_MissionItem mission = GE_GameSettings.getCurrentMission();

		// No mission or one already passed: nothing is charged.
		if (mission == null || mission.passed)
		{
			return;
		}

		int cost = GE_GameSettings.missionSkipCost;

		// Checked again here so coins are never spent without enough.
		if (GE_GameSettings.numCoins < cost)
		{
			return;
		}

		// Coins are taken before the mission changes.
		GE_GameSettings.spendCoins(cost);
		GE_GameSettings.skipMission();

		// The new mission counts its first attempt on this run.
		_attemptCounted = false;
	}

	public void showMissionPassed(GE_MissionItem mission)
	{
		showNotice(GE_CopyDeck.Mission + " " + mission.missionNum + " " + GE_CopyDeck.Complete, GE_CopyDeck.Reward + " +" + mission.getReward());
	}

	public void showDistanceBonus(int distance, int coins)
	{
		// The distance goes through divideDistanceValue and is printed with the current culture's
		// group separators.
		showNotice(GE_GameSettings.divideDistanceValue(distance).ToString("n0") + " " + GE_CopyDeck.DistanceBonus, "+" + coins);
	}

	public void showCoinCombo(int combo)
	{
		if (!isOpen || _comboText == null)
		{
			return;
		}

		// Every new combo resets the timer, so the text stays up 0.25 s after the latest one.
		setText(_comboText, "x" + combo, true);
		_comboShowTimer = 0.25f;
	}

	// Called every frame once the training is beaten; the notice then stays until the engine
	// closes the game.
	public void tutorialWon()
	{
		// Repeated calls return here, so the notice is set only once.
		if (_tutorialWon)
		{
			return;
		}

		showNotice(GE_CopyDeck.TrainingComplete, GE_CopyDeck.Success);
		_tutorialWon = true;
	}

	private void showNotice(string text, string subText)
	{
		// Notices raised while the screen is closed or not yet built are dropped.
		if (!isOpen || _noticeText == null)
		{
			return;
		}

		setText(_noticeText, text, true);
		setText(_noticeSubText, subText, true);
		// A new notice replaces the current one and gets the full 2.5 s.
		_noticeTimer = NOTICE_DURATION;
	}

	public override void Update()
	{
		base.Update();

		GE_GameEngine engine = GE_GameEngine.instance;

		// _distanceText is null until createScreenArrangement has run.
		if (!isOpen || engine == null || _distanceText == null)
		{
			return;
		}

		bool tutorial = engine.isTutorial;
		bool started = engine.firstTouch;
		int dist = engine.getDisplayPlayerDist();

		setText(_distanceText, dist.ToString("n0"), true);

		if (engine.level != null)
		{
			// The shown best is the larger of the stored record and this run, so with a record of
			// 1200 and 1350 driven it reads 1350; it is hidden in training.
			int best = Mathf.Max(GE_GameSettings.getDistanceRecordAdjusted(engine.level), dist);
			setText(_bestText, GE_CopyDeck.Best + " " + best.ToString("n0"), !tutorial);
		}

		setText(_coinsText, engine.getNumCoinsCollected().ToString("n0"), true);

		_comboShowTimer -= MGTime.deltaTime;
		_comboText.visible = _comboShowTimer > 0;

		if (tutorial)
		{
			// In training the title shows until it is won; otherwise InsaneMode shows only on
			// fixed-track levels.
			setText(_titleText, GE_CopyDeck.TrainingStage, !_tutorialWon);
		}
		else
		{
			setText(_titleText, GE_CopyDeck.InsaneMode, engine.currentLevel != null && engine.currentLevel.fixedTrack);
		}

		updateMission(engine, started);

		// Start prompt before the first touch, then the training hint and its on-track countdown.
		if (!started)
		{
			setText(_hintText, tutorial ? GE_CopyDeck.DragOrSwipe : GE_CopyDeck.Practice, true);
			setText(_countText, " ", false);
		}
		else if (tutorial && !_tutorialWon)
		{
			setText(_hintText, GE_CopyDeck.TutorialHint, true);
			// Clamped so it never shows below 0, and only while the car is on the track.
			setText(_countText, Mathf.Max(0, engine.tutorialSecondsRemaining).ToString(), engine.isOnTrack);
		}
		else
		{
			setText(_hintText, " ", false);
			setText(_countText, " ", false);
		}

		// While the training is won the timer is not decremented, so its notice never hides here.
		if (_noticeTimer > 0 && !_tutorialWon)
		{
			_noticeTimer -= MGTime.deltaTime;

			if (_noticeTimer <= 0)
			{
				hideAll(_noticeText, _noticeSubText);
			}
		}
	}

	private void updateMission(GE_GameEngine engine, bool started)
	{
		GE_MissionItem mission = GE_GameSettings.getCurrentMission();
		// Any of these failing hides the mission texts and the skip button.
		bool show = engine.currentLevel != null && engine.doMissions && GE_GameSettings.missionAvailable && mission != null;

		if (!show)
		{
			hideAll(_missionText, _rewardText);
			_btnSkipMission.visible = false;
			return;
		}

		// Counts the attempt once per build instead of once per frame.
		if (!_attemptCounted)
		{
			_attemptCounted = true;
			GE_GameSettings.currentMissionAttempts++;
		}

		string line = mission.passed ? GE_CopyDeck.Complete : mission.getDescription();
		setText(_missionText, GE_CopyDeck.Mission + " " + mission.missionNum + ": " + line, true);
		setText(_rewardText, GE_CopyDeck.Reward + " " + mission.getReward(), !mission.passed);

		int cost = GE_GameSettings.missionSkipCost;
		// Shown only on the start line before the first touch: on the run whose build counts the
		// third attempt, with enough coins, the button appears.
		bool canSkip = !started && !mission.passed
			&& GE_GameSettings.currentMissionAttempts >= SKIP_AFTER_ATTEMPTS
			&& GE_GameSettings.numCoins >= cost;

		_btnSkipMission.visible = canSkip;

		if (canSkip)
		{
			setText(_btnSkipMission.label, GE_CopyDeck.SkipMission + " " + cost, true);
		}
	}

	private void setText(MGTextField field, string text, bool show)
	{
		field.visible = show;

		// Unchanged text skips setString, so nothing is re-measured every frame; a hidden field
		// keeps its old text.
		if (show && field.uText.text != text)
		{
			field.setString(text);
		}
	}

	private void hideAll(params MGTextField[] fields)
	{
		// Only visibility changes; the text is kept for the next setText.
		foreach (MGTextField field in fields)
		{
			field.visible = false;
		}
	}
}
