/*
 * Builds and runs the level select screen: a 3D preview of the chosen car with its own camera, an
 * optional countdown to a free car, and a vertically scrolling, masked stack of track banners.
 * createScreenArrangement rebuilds everything, calling createTrackBanner once per listed track,
 * which adds lock text, timed-bonus info or record and leaderboard fields to each banner.
 * Leaderboard fields start empty and are stored by leaderboard key, so DisplayScores can fill them
 * when the loaded event fires between openScreen and closeScreen. Update drives the countdowns,
 * the scroll physics fed by the touch handlers, and a close-and-reopen rebuild whenever
 * isDaytonaAvailable changes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_Screen_LevelSelect : UI_Screen_Thumbdrift_Base {
	MGBaseObject _selectedTrack;
	Transform scrollContainer;

    /// <summary>
    /// Camera that renders the preview car; it is aimed and moved in two passes in
    /// createScreenArrangement.
    /// </summary>
    MGBaseObject _carCam;
    /// <summary>
    /// Both countdown fields are created only when locked cars exist and the timer status is ok;
    /// Update relies on _timeDisplay being null otherwise.
    /// </summary>
    MGTextField _newCarDisplay;
    MGTextField _timeDisplay;

	/// <summary>
	/// Banners keyed by track id; Add throws on a repeated id, and the count sets the scroll range.
	/// </summary>
	private Dictionary<string, MGBaseObject> _levelButtons = new Dictionary<string, MGBaseObject>();
	/// <summary>
	/// Objects destructed at the start of the next rebuild.
	/// </summary>
	private List<MGBaseObject> _subButtonsCurrent = new List<MGBaseObject>();

	//Bottom info
	private float _bannerYStack;

	//Leaderboard info
	private Dictionary<string, MGTextField> _allTimeBestTitle = new Dictionary<string, MGTextField>();
	/// <summary>
	/// Leaderboard text fields keyed by leaderboard type string. A rebuild overwrites each entry,
	/// so DisplayScores always writes into the newest fields, and tracks sharing a leaderboard keep
	/// only the last banner's fields.
	/// </summary>
	private Dictionary<string, MGTextField> _allTimeBest = new Dictionary<string, MGTextField>();
	private Dictionary<string, MGTextField> _allTimeBestName = new Dictionary<string, MGTextField>();

	private Dictionary<string, MGTextField> _dailyBestTitle = new Dictionary<string, MGTextField>();
	private Dictionary<string, MGTextField> _dailyBest = new Dictionary<string, MGTextField>();
	private Dictionary<string, MGTextField> _dailyBestName = new Dictionary<string, MGTextField>();

	//Scroll info
	private float _scrollAmount;
	/// <summary>
	/// Scroll range for _scrollAmount, which becomes the scroll container's local y; Update clamps
	/// to it every frame.
	/// </summary>
	private float _maxScrollAmount;
	private float _minScrollAmount;
	/// <summary>
	/// Release momentum: eased toward each drag delta while dragging, added to the scroll each
	/// frame and decayed by 0.98 per frame.
	/// </summary>
	private float _scrollFalloff;
	/// <summary>
	/// Maps each original shared material to one masked copy; it survives rebuilds so each material
	/// is copied only once.
	/// </summary>
	private Dictionary<Material, Material> maskMaterials;

	private bool _scrollEngaged;
	private Vector3 _lastDragPos;
	private Vector3 _currentDragDiff;
	/// <summary>
	/// Weighted vertical travel since the last press; tap handlers ignore releases once it passes
	/// 10.
	/// </summary>
	private float _dragTotal;

	/// <summary>
	/// Static, so it outlives this screen instance; set when a level is started.
	/// </summary>
	public static DataTypes.Tracks lastLevelPlayed;

	MGTextField _daytonaTimeLabel;
	/// <summary>
	/// Availability seen last; CheckDaytonaUnlock compares against it to detect a change.
	/// </summary>
	bool _lastDaytonaUnlockState;

	/// <summary>
	/// Records the current availability so the first Update does not see a change and rebuild at
	/// once.
	/// </summary>
	public override void init() {
		base.init();

		//Init Daytona unlock state
		_lastDaytonaUnlockState = GE_GameSettings.isDaytonaAvailable;
	}

	/// <summary>
	/// Rebuilds the whole screen; nothing is built when CheckIsLevelUnlocked returns true.
	/// </summary>
	protected override void createScreenArrangement() {
		if(GE_GameSettings.CheckIsLevelUnlocked()) {
			return;
		}
		base.createScreenArrangement();

		// Destructs the record and trophy objects left from the previous build before new ones are
		// made.
		foreach(MGBaseObject item in _subButtonsCurrent) {
			if(item != null) {
				item.destruct();
			}
		}

		//Car
		Transform carPrefab = null;
		// Falls back to the car stored under "firstCar" when the selected car is missing; if that
		// also fails the car selector opens instead.
		if(GE_Assets.instance.loadedCars.ContainsKey(GE_GameSettings.selectedCar)) {
			carPrefab = GE_Assets.instance.loadedCars[GE_GameSettings.selectedCar].transform;
		}
		else {
			Debug.LogError("### selected car does not exist > GE_GameSettings.selectedCar: " + GE_GameSettings.selectedCar);
			if(GE_Assets.instance.loadedCars.ContainsKey(MGLocalStorage.getString("firstCar", string.Empty))) {
				carPrefab = GE_Assets.instance.loadedCars[MGLocalStorage.getString("firstCar", string.Empty)].transform;
			}
		}

		if(carPrefab == null) {
			Debug.LogError("### selected car could not be found, returning to car selector");
			MGMenuSystem.instance.openUIScreen<UI_Screen_LoadingCarSelect>();
			return;
		}

		GE_PlayerCar car = createObj<GE_PlayerCar>(carPrefab);
		MGTools.recursiveLayerChange(car.transform, "carUI");
		GE_InvisCollider invisCol = car.gameObject.GetComponent<GE_InvisCollider>();
		Destroy(invisCol); //remove it from car, in case the assets have it

		car.isInUI = true;
		// Position and scale use per-car offsets, so each model is framed by its own tuning
		// values.
		car.x = leftBorder + 120 + car.uiNameShiftInLS * 0.25f;
		car.y = topBorder - 230 + car.carSelectYOffset / 4.4f;
		car.z = -210;
		car.s = 47f * car.carSelectScale;
		car.ry = 2.3f;
		car.rx = 0.01f;

		car.basePivot.transform.localPosition = Vector3.zero;

		// This car is turned half a turn more than the others.
		if(car.carDataID == (string)Data.Cars.WongMobile) {
			car.ry += Mathf.PI;
		}

		float carCamZ = -1130f;
		// Landscape screens pull the camera closer by height over width, e.g. 1920 by 1080 gives
		// -1130 times 0.5625, about -636.
		if(Screen.width > Screen.height) {
			//This is just being used to counteract the default forcing of horizontal orientation, carCam is forcing a vertically skewed view.
			float factor = ((float)Screen.height) / ((float)Screen.width);
			carCamZ *= factor;
		}

		_carCam = createObj(GE_Assets.instance.carCam);	
		_carCam.z = carCamZ;
		_carCam.y = topBorder - 100f;
		// This first aim, at the car, only frames where the name text is placed; the camera is
		// re-aimed at the origin below.
		_carCam.transform.LookAt(car.transform);
		Camera cam = _carCam.gameObject.GetComponent<Camera>();
		cam.fieldOfView = 60f;

		// The play icon is given zero colour alpha and zero max alpha, so it acts as a hidden
		// touch target over the car that opens the car selector.
		MGBaseObject btnPlayIconObj = createSprite("gBtnPlayIcon");
		btnPlayIconObj.s = 900/1000f;
		btnPlayIconObj.x = car.x;
		btnPlayIconObj.y = car.y;
		btnPlayIconObj.z -= 125;

		MGMeshUtil.setMeshColor(btnPlayIconObj, new Color(1,0,0,0));
		changeMaxAlphaOnObj(btnPlayIconObj, 0);
		setObjectInteraction(btnPlayIconObj, handleCarPress, MGUIInteraction.interactionPhase.all, 1.4f);

		MGTextField nameObj = createText(car.carDisplayName, MGTextField.hAlign.left, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold, GE_Assets.instance.englishFont, 42);
		nameObj.transform.position = car.transform.position + slantForward * (220 + car.uiNameShiftInLS);	//Indicate direction for shear
	
		//Refix the carCam's Y position, because of the rotation.
		_carCam.y -= 50f;

		//Now that we rotate the car cam down, we reposition it to get framing correct.
		_carCam.transform.LookAt(Vector3.zero);
		_carCam.x -= 135f;
		_carCam.y += 60f;

        Vector3 carScreenPos = cam.WorldToScreenPoint(car.transform.position);

		// This is how far the car sits left of screen x 100, capped at 100. For example, carScreenPos.x 40
		// gives clamp(-60) and a shift of 60, while any x at or above 100 gives 0.
		float shiftOutwards = Mathf.Abs(Mathf.Clamp(carScreenPos.x - 100f, -100f, 0f));

        car.transform.position += slantForward * shiftOutwards;

		if(GE_Assets.instance.getNumNormalLockedCars() > 0 && GE_Timer.instance.statusOk()) {
	        _newCarDisplay = createText(GE_CopyDeck.FreeCar, MGTextField.hAlign.center, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold, GE_Assets.instance.currentFont, 24);
	        _newCarDisplay.transform.rotation = Quaternion.identity;
	        // The time field sits 16 units in from the right border and the free-car label sits to
	        // its left with a 5 unit gap, both 16 units below the top border.
	        _newCarDisplay.y = topBorder - _newCarDisplay.h2 - 16;

	        _timeDisplay = createText(GE_CopyDeck.Available, MGTextField.hAlign.center, MGTextField.vAlign.center, null, GE_Assets.instance.currentFont, 24);
	        _timeDisplay.transform.rotation = Quaternion.identity;
			_timeDisplay.y = _newCarDisplay.y;
			_timeDisplay.x = rightBorder - _timeDisplay.w2 - 16;
			_newCarDisplay.x = _timeDisplay.x - _timeDisplay.w2 - _newCarDisplay.w2 - 5;
		}

		_subButtonsCurrent.Clear();
		_levelButtons.Clear();

        _subButtonsCurrent.Clear();

		createBackBtn(false);

		// Running y for the next banner; each banner moves it down by its height less 2, so
		// neighbours overlap slightly.
		_bannerYStack = topBorder - 490;

		scrollContainer = createObj("Scroller").transform;
		scrollContainer.localPosition = Vector3.zero;

		// A large rotated sprite drawn with the mask material sets the window that the masked
		// shader clips scroll content to.
		MGBaseObject mask = createSprite("gGKBanner");
		mask.s = 10;
		mask.lx = 0;
		mask.ly = _bannerYStack + mask.h2 + mask.baseH * 0.5f + 40;	//Basically cheating it. No framing elements.
		mask.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 10f);
		mask.GetComponent<Renderer>().sharedMaterial = GE_Assets.instance.mat_mask;

		// Only tracks with showInLevelSelect get banners; the track with id "daytona" takes the
		// bonus path.
		for(int i = 0; i < Data.Tracks.Length; i++) {
			if(Data.Tracks[i].showInLevelSelect) {
				createTrackBanner(Data.Tracks[i], i, Data.Tracks[i].id == "daytona");
			}
		}

		// Needs a banner with id "gymkhana", or the lookup throws. Range is banner count plus 2
		// banner heights minus screen height, e.g. 6 banners 200 high on a 1000 high screen gives
		// 8 times 200 minus 1000 = 600.
		_maxScrollAmount = (_levelButtons.Count + 2.0f) * _levelButtons["gymkhana"].h - height;
		_minScrollAmount = 70f;
		_scrollAmount = 70f;
		scrollContainer.transform.localPosition = new Vector3(0,_scrollAmount,0);


		//We need to mask common materials, to conform with superimposed scroll window.
		if(maskMaterials == null) {
			maskMaterials = new Dictionary<Material, Material>();
		}

		//Replace mesh materials
		foreach(MeshRenderer mr in scrollContainer.GetComponentsInChildren<MeshRenderer>(true)) {
			Material original = mr.sharedMaterial;
			if(!maskMaterials.ContainsKey(original)) {
				maskMaterials.Add(original, mr.material);
				maskMaterials[original].shader = GE_Assets.instance.maskedUiShader;
			}
			mr.sharedMaterial = maskMaterials[original];
		}

		//Replace text materials
		foreach(MGTextField tf in scrollContainer.GetComponentsInChildren<MGTextField>(true)) {
			tf.uMaterial = GE_Assets.instance.mat_maskText;
		}
	}

	/// <summary>
	/// Adds one banner to the scroller at the current stack y and sets it up as playable, bonus or
	/// locked.
	/// </summary>
	void createTrackBanner(DataTypes.Tracks track, int trackNum, bool isBonus = false) {
		float bannerScaleY = 0.85f;
		// The last argument is 1 for the first five banners and 0 after.
		MGBaseObject bannerObj = addHorizontalSlamItem(track.bannerName, new Vector3(0,_bannerYStack - 36, 0), -1 , (_levelButtons.Count < 5) ? 1 : 0 );
		bannerObj.transform.parent = scrollContainer;
		// Stretches the banner to 1.5 times the screen width.
		bannerObj.sx = rightBorder*2 / bannerObj.w * 1.5f;
		bannerObj.sy = bannerScaleY;

		MGTextField levelTitle = createText(Data.copy[track.levelNameCopy].copy, MGTextField.hAlign.left, MGTextField.vAlign.center, Color.white, null, 0, rightBorder*2);
		float levelTitleHeight = levelTitle.h * 2.5f;
		levelTitle.uText.alignment = TextAnchor.UpperLeft;
		levelTitle.transform.SetParent(bannerObj.transform);
		levelTitle.lx = leftBorder * 0.95f / bannerObj.sx + 10;
		levelTitle.ly = 46;
		levelTitle.lz = -250;
		containTextInFrame(levelTitle, rightBorder*1.35f, levelTitleHeight);

		//Counteract squish
		levelTitle.sy /= bannerObj.sy / bannerObj.sx;

		//Shadow it
		UnityEngine.UI.Shadow levelTitleShadow = levelTitle.gameObject.AddComponent<UnityEngine.UI.Shadow>();
		levelTitleShadow.effectColor = new Color(0,0,0,0.5f);
		levelTitleShadow.effectDistance = new Vector2(2.5f, -4.0f);

		Debug.Log("baseID: " + track.id + " distRequired: " + track.unlockDistance + " GE_GameSettings.totalDistanceAdjusted: " + GE_GameSettings.totalDistanceAdjusted);
		// A track is open when it needs no distance, the adjusted total distance reaches its
		// requirement, or its "specialUnlock_" flag is 1.
		if(track.unlockDistance == 0 || GE_GameSettings.totalDistanceAdjusted >= track.unlockDistance || MGLocalStorage.getInt("specialUnlock_" + track.id) == 1) {
			if(!isBonus) {
				addLevelInfo(bannerObj, track, levelTitle);
				setObjectInteraction(bannerObj, handleLevelStart, MGUIInteraction.interactionPhase.all, 1.0f, string.Empty, trackNum);
			}
			else {
				// The bonus banner is dimmed and left without a press handler while not available,
				// but still gets its time info.
				if(!GE_GameSettings.isDaytonaAvailable) {
					bannerObj.GetComponent<Renderer>().material.SetFloat("_Overexpose", -0.75f);
					removeFromOverexposureList(bannerObj);
				}
				else {
					setObjectInteraction(bannerObj, handleLevelStart, MGUIInteraction.interactionPhase.all, 1.0f, string.Empty, trackNum);
				}
				addDaytonaLevelInfo(bannerObj, track, _bannerYStack, levelTitle);
			}
		}
		else {
			createDistanceRequiredLockText(bannerObj.transform, _bannerYStack, levelTitle, track.unlockDistance);

			// Locked banners are darkened through the shader's _Overexpose value and taken out of
			// the overexposure list, and get no press handler.
			bannerObj.GetComponent<Renderer>().material.SetFloat("_Overexpose", -0.75f);
			removeFromOverexposureList(bannerObj);
		}

		_bannerYStack -= (bannerObj.h - 2);

		//Track info for scrolling
		_levelButtons.Add(track.id, bannerObj);
		if(lastLevelPlayed == track) {
			_scrollAmount = (_levelButtons.Count - 2) * bannerObj.h;
		}
	}

	/// <summary>
	/// Adds a lock icon, a label and "current / required" distance to a locked banner, laid left to
	/// right along slantForward.
	/// </summary>
	void createDistanceRequiredLockText(Transform trackBanner, float yStack, MGTextField levelTitle, int dist) {
		MGBaseObject lockIcon = createSprite("gLockIcon");
		lockIcon.transform.SetParent(trackBanner);
		lockIcon.s = 0.33f;
		lockIcon.y = yStack - 50;
		lockIcon.lx = levelTitle.lx;

		MGTextField distText = createText(GE_CopyDeck.DistanceRequired, MGTextField.hAlign.left, MGTextField.vAlign.center, new Color(0.6f, 0.6f, 0.6f, 0.6f), null, 24);
		distText.uText.alignment = TextAnchor.UpperLeft;
		distText.y = yStack - 50;
		distText.transform.position = lockIcon.transform.position + slantForward * (lockIcon.w + 10);

		// The required distance is formatted with group separators, e.g. 25000 shows as 25,000 in
		// an English culture.
		MGTextField distValText = createText(GE_GameSettings.totalDistanceDisplay + " / " + dist.ToString("n0"), MGTextField.hAlign.left, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold, GE_Assets.instance.englishFont, 24);
		distValText.uText.alignment = TextAnchor.UpperLeft;
		distValText.y = yStack - 50;
		distValText.transform.position = distText.transform.position + slantForward * (distText.w + 15);
		// Both texts are placed in world space before being parented, so setting y and position
		// first fixes where they end up.
		distValText.transform.SetParent(trackBanner);
		distText.transform.SetParent(trackBanner);

	}

	/// <summary>
	/// Subscribes DisplayScores to the leaderboard loaded event and asks for a refresh only if the
	/// last one was over 60 seconds ago; any exception from the refresh is logged and swallowed.
	/// </summary>
	public override void openScreen() {
		base.openScreen();

		// A stored flag of 1 unlocks the car with id "Stallion" each time the screen opens.
		if(MGLocalStorage.getInt("twitterSafeGuard", 0) == 1) {
			GE_GameSettings.unlockCar("Stallion");
		}

		MGGameServices.OnLeaderboardsLoaded += new MGGameServices.LeaderboardsLoaded(DisplayScores);
		try {
			if(MGGameServices.TimeSinceLeaderboardRefresh > 60f) {
				MGGameServices.RefreshAllLeaderboards();
			}
			else {
				Debug.Log("Leaderboards Refreshed in last 60 seconds, so cancelling refresh.");
			}
		}
		catch(System.Exception ex) {
			Debug.Log(ex.Message);
		}
	}

	public override void closeScreen() {
		base.closeScreen();

		// Removing a new delegate works because delegates compare equal by target and method.
		MGGameServices.OnLeaderboardsLoaded -= new MGGameServices.LeaderboardsLoaded(DisplayScores);
	}

	protected override void handleBack(MGUIInteraction uii) {
			MGMenuSystem.instance.openUIScreen<UI_Screen_MainMenu>();
	}

	/// <summary>
	/// Opens the car selector on release, unless the touch has been dragged.
	/// </summary>
	void handleCarPress(MGUIInteraction uii) {
		if(uii.currentPhase == MGUIInteraction.interactionPhase.up) {
			if(_dragTotal > 10) {
				return;
			}
			MGMenuSystem.instance.openUIScreen<UI_Screen_LoadingCarSelect>();
		}
	}

	/// <summary>
	/// Adds a trophy icon and the stored distance record under the title; when game services are
	/// ready it also adds six empty leaderboard fields for DisplayScores to fill.
	/// </summary>
	void addLevelInfo(MGBaseObject parentObj, DataTypes.Tracks track, MGBaseObject pinObj) {
		Color copyTextColor = Color.white;
		var trophyIcon = createSprite("gIconTrophy");
		trophyIcon.transform.SetParent(parentObj.transform);
		trophyIcon.s = 0.3f;
		trophyIcon.lx = pinObj.lx + trophyIcon.w2;
		trophyIcon.ly = pinObj.ly - pinObj.h2 - 60;
		trophyIcon.z -= 10;
		// Tracked so the next rebuild destructs them.
		_subButtonsCurrent.Add(trophyIcon);

		// The stored record is divided by 10 and rounded, e.g. 12346 becomes 1235.
		float recordDist = Mathf.Round((float)GE_GameSettings.getDistanceRecord(track)/10);
        MGTextField recordText = createText("" + recordDist.ToString("n0"), MGTextField.hAlign.left, MGTextField.vAlign.center, copyTextColor, GE_Assets.instance.englishFont, 58);
		recordText.transform.SetParent(parentObj.transform);
		recordText.uText.alignment = TextAnchor.UpperLeft;
		recordText.lx = pinObj.lx + 80;
		recordText.ly = pinObj.ly - pinObj.h2 - recordText.h2 - 15;
		recordText.lz -= 60;
		UnityEngine.UI.Shadow shadow = recordText.gameObject.AddComponent<UnityEngine.UI.Shadow>();
		shadow.effectColor = new Color(0,0,0,0.5f);
		shadow.effectDistance = new Vector2(2.5f, -4.0f);
		_subButtonsCurrent.Add(recordText);

		// Daily fields sit at local x around 20 and all-time fields at around 300, each as title,
		// score and name rows.
		if(MGGameServices.isReady) {
			//Daily best
			MGTextField dailyTitleText = createText(string.Empty, MGTextField.hAlign.left, MGTextField.vAlign.center, copyTextColor, null, 34);
			dailyTitleText.transform.SetParent(parentObj.transform);
			dailyTitleText.uText.alignment = TextAnchor.UpperLeft;
			dailyTitleText.lx = 20;
			dailyTitleText.ly = 51;
			dailyTitleText.lz = -63;
			containTextInFrame(dailyTitleText, rightBorder*0.42f, dailyTitleText.h);
			shadow = dailyTitleText.gameObject.AddComponent<UnityEngine.UI.Shadow>();
			shadow.effectColor = new Color(0,0,0,0.5f);
			shadow.effectDistance = new Vector2(2.5f, -4.0f);

			MGTextField dailyScoreText = createText(string.Empty, MGTextField.hAlign.left, MGTextField.vAlign.center, copyTextColor, GE_Assets.instance.englishFont, 36);
			dailyScoreText.transform.SetParent(parentObj.transform);
			dailyScoreText.uText.alignment = TextAnchor.UpperLeft;
			dailyScoreText.lx = 20;
			dailyScoreText.ly = -14;
			dailyScoreText.lz = -63;
			shadow = dailyScoreText.gameObject.AddComponent<UnityEngine.UI.Shadow>();
			shadow.effectColor = new Color(0,0,0,0.5f);
			shadow.effectDistance = new Vector2(2.5f, -4.0f);

			MGTextField dailyNameText = createText(string.Empty, MGTextField.hAlign.left, MGTextField.vAlign.center, copyTextColor, GE_Assets.instance.englishFont, 24);
			dailyNameText.transform.SetParent(parentObj.transform);
			dailyNameText.uText.alignment = TextAnchor.UpperLeft;
			dailyNameText.lx = 10;
			dailyNameText.ly = -82;
			dailyNameText.lz = -63;
			shadow = dailyNameText.gameObject.AddComponent<UnityEngine.UI.Shadow>();
			shadow.effectColor = new Color(0,0,0,0.5f);
			shadow.effectDistance = new Vector2(2.5f, -4.0f);

			//All time best
			MGTextField allTimeTitleText = createText(string.Empty, MGTextField.hAlign.left, MGTextField.vAlign.center, copyTextColor, null, 34);
			allTimeTitleText.transform.SetParent(parentObj.transform);
			allTimeTitleText.uText.alignment = TextAnchor.UpperLeft;
			allTimeTitleText.lx = 300;
			allTimeTitleText.ly = 51;	
			allTimeTitleText.lz = -63;
			containTextInFrame(allTimeTitleText, rightBorder*0.63f, allTimeTitleText.h);
			shadow = allTimeTitleText.gameObject.AddComponent<UnityEngine.UI.Shadow>();
			shadow.effectColor = new Color(0,0,0,0.5f);
			shadow.effectDistance = new Vector2(2.5f, -4.0f);

			MGTextField allTimeScoreText = createText(string.Empty, MGTextField.hAlign.left, MGTextField.vAlign.center, copyTextColor, GE_Assets.instance.englishFont, 36);
			allTimeScoreText.transform.SetParent(parentObj.transform);
			allTimeScoreText.uText.alignment = TextAnchor.UpperLeft;
			allTimeScoreText.lx = 300;
			allTimeScoreText.ly = -14;
			allTimeScoreText.lz = -63;
			shadow = allTimeScoreText.gameObject.AddComponent<UnityEngine.UI.Shadow>();
			shadow.effectColor = new Color(0,0,0,0.5f);
			shadow.effectDistance = new Vector2(2.5f, -4.0f);

			MGTextField allTimeNameText = createText(string.Empty, MGTextField.hAlign.left, MGTextField.vAlign.center, copyTextColor, GE_Assets.instance.englishFont, 24);
			allTimeNameText.transform.SetParent(parentObj.transform);
			allTimeNameText.uText.alignment = TextAnchor.UpperLeft;
			allTimeNameText.lx = 290;
			allTimeNameText.ly = -82;
			allTimeNameText.lz = -63;
			shadow = allTimeNameText.gameObject.AddComponent<UnityEngine.UI.Shadow>();
			shadow.effectColor = new Color(0,0,0,0.5f);
			shadow.effectDistance = new Vector2(2.5f, -4.0f);

			// All six fields are registered under this track's leaderboard type, replacing fields
			// from any earlier build.
			var leaderboardType = Data.leaderboard[track.leaderboardID];
			RepopulateTextEntry(_allTimeBestTitle, leaderboardType, allTimeTitleText);
			RepopulateTextEntry(_allTimeBest, leaderboardType, allTimeScoreText);
			RepopulateTextEntry(_allTimeBestName, leaderboardType, allTimeNameText);
			RepopulateTextEntry(_dailyBestTitle, leaderboardType, dailyTitleText);
			RepopulateTextEntry(_dailyBest, leaderboardType, dailyScoreText);
			RepopulateTextEntry(_dailyBestName, leaderboardType, dailyNameText);
		}
	}

	/// <summary>
	/// While the bonus track is available it shows the time remaining; otherwise a lock icon and
	/// the time until unlock. Both store the value field in _daytonaTimeLabel, which Update
	/// refreshes each frame.
	/// </summary>
	void addDaytonaLevelInfo(MGBaseObject banner, DataTypes.Tracks track, float yStack, MGTextField levelTitle) {
		if(GE_GameSettings.isDaytonaAvailable) {
			MGTextField timeText = createText(Data.copy.daytona_TimeRemaining, MGTextField.hAlign.left, MGTextField.vAlign.center, new Color(0.6f, 0.6f, 0.6f, 0.6f), null, 24);
			timeText.transform.SetParent(banner.transform);
			timeText.uText.alignment = TextAnchor.UpperLeft;
			timeText.y = yStack - 50;
			timeText.lx = levelTitle.lx;

			_daytonaTimeLabel = createText(GE_GameSettings.daytonaTimeRemainingFormatted, MGTextField.hAlign.left, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold, GE_Assets.instance.englishFont, 24);
			_daytonaTimeLabel.uText.alignment = TextAnchor.UpperLeft;
			_daytonaTimeLabel.y = timeText.y;
			_daytonaTimeLabel.transform.position = timeText.transform.position + slantForward * (timeText.w + 10);
			_daytonaTimeLabel.transform.SetParent(banner.transform);
		}
		else {
			MGBaseObject lockIcon = createSprite("gLockIcon");
			lockIcon.transform.SetParent(banner.transform);
			lockIcon.s = 0.33f;
			lockIcon.y = yStack - 50;
			lockIcon.lx = levelTitle.lx;

			MGTextField timeText = createText(Data.copy.daytona_TimeToUnlock, MGTextField.hAlign.left, MGTextField.vAlign.center, new Color(0.6f, 0.6f, 0.6f, 0.6f), null, 24);
			timeText.uText.alignment = TextAnchor.UpperLeft;
			timeText.y = lockIcon.y;
			timeText.transform.position = lockIcon.transform.position + slantForward * (lockIcon.w + 10);

			_daytonaTimeLabel = createText(GE_GameSettings.daytonaTimeToUnlockFormatted, MGTextField.hAlign.left, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold, GE_Assets.instance.englishFont, 24);
			_daytonaTimeLabel.uText.alignment = TextAnchor.UpperLeft;
			_daytonaTimeLabel.y = lockIcon.y;
			_daytonaTimeLabel.transform.position = timeText.transform.position + slantForward * (timeText.w + 15);
			_daytonaTimeLabel.transform.SetParent(banner.transform);
			timeText.transform.SetParent(banner.transform);
		}
	}

	/// <summary>
	/// Picks the string that matches the label built by addDaytonaLevelInfo, so the wording follows
	/// the current state.
	/// </summary>
	string GetDaytonaTime() {
		return GE_GameSettings.isDaytonaAvailable ? GE_GameSettings.daytonaTimeRemainingFormatted : GE_GameSettings.daytonaTimeToUnlockFormatted;
	}

	/// <summary>
	/// Adds or replaces the field for this leaderboard key in the given dictionary.
	/// </summary>
	void RepopulateTextEntry(Dictionary<string, MGTextField> dictEntry, DataTypes.Leaderboard levelType, MGTextField textField) {
		if(!dictEntry.ContainsKey(levelType.ToString())) {
			dictEntry.Add(levelType.ToString(), textField);
		}
		else {
			dictEntry[levelType.ToString()] = textField;
		}
	}

	/// <summary>
	/// Adds 10000 distance, sets the stored unlock time to now, plus 3 minutes if the bonus is
	/// already available, then rebuilds the screen.
	/// </summary>
	void handleSecretUnlock(MGUIInteraction uii) {
		if(uii.currentPhase == MGUIInteraction.interactionPhase.up) {
			if(_dragTotal > 10) {
				return;
			}
			GE_GameSettings.addToTotalDistance(10000);
			
			System.DateTime tDailyBonusUnlockTime = UnbiasedTime.Instance.Now();
			if(GE_GameSettings.isDaytonaAvailable) {
				tDailyBonusUnlockTime = tDailyBonusUnlockTime.AddMinutes(3);
			}
			MGLocalStorage.setString("daytonaUnlockTime", tDailyBonusUnlockTime.ToString());
			closeScreen();
			openScreen();
		}
	}

	/// <summary>
	/// The interaction's intVal is the track's index in Data.Tracks. On release, unless dragged, it
	/// sets the pending level and opens the loading screen.
	/// </summary>
	void handleLevelStart(MGUIInteraction uii) {
		if(uii.currentPhase == MGUIInteraction.interactionPhase.up) {
			if(_dragTotal > 10) {
				return;
			}

			// Index 1 only starts while isDaytonaAvailable is true; then it resets the replay
			// count and the unlock time first, otherwise the press is ignored.
			if(uii.intVal == 1) {
				if(GE_GameSettings.isDaytonaAvailable) {
					MGLocalStorage.setInt("daytonaReplays", 0);
					GE_GameSettings.UpdateDaytonaUnlockTime(false);
				}
				else {
					return;
				}
			}

			GE_Main.instance.pendingLevel = Data.Tracks[uii.intVal];
			MGLocalStorage.setString("randomCarLoaded", string.Empty);
			lastLevelPlayed = GE_Main.instance.pendingLevel;
			MGMenuSystem.instance.openUIScreen<UI_Screen_LevelLoad>();
		}
	}

	public override void Update() {
		
		base.Update();

		// Key T starts the tutorial track and D the daytona track directly.
		if(Input.GetKeyDown(KeyCode.T)) {
			GE_Main.instance.startLevel(Data.Tracks.tutorial);
		}

		if(Input.GetKeyDown(KeyCode.D)) {
			GE_Main.instance.startLevel(Data.Tracks.daytona);
		}

		// Shows the countdown to the free car as hh:mm:ss, each part padded to two digits, e.g. 1h
		// 5m 9s gives 01:05:09. TimeSpan.Hours drops whole days, so 25 hours shows 01.
		if(_timeDisplay != null) {
			System.TimeSpan timeTilFreebie = GE_GameSettings.timeTilFreebie;
			if(timeTilFreebie.TotalSeconds > 0) {
				string hrs = timeTilFreebie.Hours.ToString();
				if(hrs.Length < 2) {
					hrs = "0" + hrs;
				}

				string mins = timeTilFreebie.Minutes.ToString();
				if(mins.Length < 2) {
					mins = "0" + mins;
				}

				string secs = timeTilFreebie.Seconds.ToString();
				if(secs.Length < 2) {
					secs = "0" + secs;
				}

				_timeDisplay.setString(hrs + ":" + mins + ":" + secs);
			}
			else {
				_timeDisplay.setString(GE_CopyDeck.Available);
			}
		}

		if(_daytonaTimeLabel != null) {
			_daytonaTimeLabel.setString(GetDaytonaTime());
		}

		// Runs every frame; a change in availability closes and reopens the screen, which rebuilds
		// every banner.
		CheckDaytonaUnlock();

		// While dragging the scroll follows the drag delta; after release it coasts on
		// _scrollFalloff.
		if(_scrollEngaged) {
			_scrollAmount += _currentDragDiff.y;
		}
		else {
			_scrollAmount += _scrollFalloff;
		}

		// Each frame the drag delta decays by 0.95 and momentum by 0.98, so coasting slows to a
		// stop.
		_currentDragDiff *= 0.95f;

		if(_scrollAmount < _minScrollAmount) { 
			_scrollAmount = _minScrollAmount;
		}
		if(_scrollAmount > _maxScrollAmount) {
			_scrollAmount = _maxScrollAmount;
		}

		scrollContainer.transform.localPosition = new Vector3(0,_scrollAmount,0);

		_scrollFalloff *= 0.98f;
	}

	/// <summary>
	/// Starts a drag on any press, resetting travel, last position and delta so taps are measured
	/// from here.
	/// </summary>
	public override bool handleDown(int tID, Vector3 tPosition) {
		
		bool didHandle = base.handleDown(tID, tPosition);
		
		float y = tPosition.y / Screen.height;
		float gameY = (y-0.5f) * (topBorder*2.0f);

		_scrollEngaged = true;

		_dragTotal = 0;
		_lastDragPos = tPosition;
		_currentDragDiff = Vector3.zero;

		return didHandle;
	}

	public override bool handleMoved(Vector3 tVec, int tID, Vector3 tPosition) {
		
		base.handleMoved(tVec, tID, tPosition);

		if(_scrollEngaged) {
			// Delta is in screen pixels, so the scroll moves one unit per pixel dragged.
			_currentDragDiff = tPosition - _lastDragPos;
			_lastDragPos = tPosition;

			// Momentum moves halfway toward the latest delta, e.g. from 0 with deltas of 20 it
			// goes 10 then 15.
			_scrollFalloff += (_currentDragDiff.y - _scrollFalloff) * 0.5f;

			// Vertical travel is weighted by 5, so a release is ignored as a tap after more than 2
			// pixels of total movement.
			_dragTotal += Mathf.Abs(_currentDragDiff.y) * 5;
		}

		return false;
	}


	/// <summary>
	/// Ends the drag; Update then keeps scrolling on the remaining momentum.
	/// </summary>
	public override bool handleUp(int tID, Vector3 tPosition) {
		_scrollEngaged = false;
		return base.handleUp(tID, tPosition);
	}

	/// <summary>
	/// For each leaderboard with registered fields, fills the name, score and title only while the
	/// shown name is still empty. Once a name is shown it stays until the next rebuild; an empty
	/// new name clears score and title.
	/// </summary>
	public void DisplayScores() {

		foreach(DataTypes.Leaderboard levelType in Data.leaderboard) {
			// The none entry has no board and is skipped.
			if(levelType == Data.leaderboard.none) {continue;}
			var leaderboardKey = levelType.ToString();

			if(_allTimeBest.ContainsKey(leaderboardKey)) {
				string currentAllTimeName = _allTimeBestName[leaderboardKey].uText.text;
				string newAllTimeName = MGGameServices.GetAllTimeBestPlayer((string)levelType);
				Debug.Log("BEST: _" + newAllTimeName + "_");

				if(currentAllTimeName != newAllTimeName && currentAllTimeName == string.Empty)
				{

					_allTimeBestName[leaderboardKey].uText.text = newAllTimeName;
					Debug.Log(newAllTimeName);
					if(_allTimeBestName[leaderboardKey].uText.text != string.Empty) {
						_allTimeBest[leaderboardKey].uText.text = string.Empty + MGGameServices.GetAllTimeBest((string)levelType).ToString("n0");
						if(_allTimeBestTitle[leaderboardKey].uText.text != GE_CopyDeck.AllTime) {

						}
						_allTimeBestTitle[leaderboardKey].uText.text = GE_CopyDeck.AllTime;
					}
					else {
						_allTimeBest[leaderboardKey].uText.text = string.Empty;
						_allTimeBestTitle[leaderboardKey].uText.text = string.Empty;
					}
				}
			}

			if(_dailyBest.ContainsKey(leaderboardKey)) {
				string currentDailyName = _dailyBestName[leaderboardKey].uText.text;
				// Double quotes in daily names are replaced with spaces before comparing and
				// showing.
				string newDailyName = string.Empty + MGGameServices.GetDailyBestPlayer((string)levelType).Replace('"', ' ');
				Debug.Log("BEST: _" + newDailyName + "_");
				if(currentDailyName != newDailyName && currentDailyName == string.Empty)
				{

					_dailyBestName[leaderboardKey].uText.text = string.Empty + MGGameServices.GetDailyBestPlayer((string)levelType).Replace('"', ' ');
					if(_dailyBestName[leaderboardKey].uText.text != string.Empty) {
						_dailyBest[leaderboardKey].uText.text = string.Empty + MGGameServices.GetDailyBest((string)levelType).ToString("n0");
						if(_dailyBestTitle[leaderboardKey].uText.text != GE_CopyDeck.Today) {

						}
						_dailyBestTitle[leaderboardKey].uText.text = GE_CopyDeck.Today;
					}
					else {
						_dailyBest[leaderboardKey].uText.text = string.Empty;
						_dailyBestTitle[leaderboardKey].uText.text = string.Empty;
					}
				}
			}
		}
	}

	/// <summary>
	/// Compares availability with the last seen value; on a change it stores the new value before
	/// rebuilding, so the rebuild runs once per change.
	/// </summary>
	void CheckDaytonaUnlock() {
		bool currentUnlockState = GE_GameSettings.isDaytonaAvailable;
		if(_lastDaytonaUnlockState != currentUnlockState) {

			_lastDaytonaUnlockState = currentUnlockState;
			closeScreen();
			openScreen();
		}
	}
}
