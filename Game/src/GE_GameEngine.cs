/*
 * Runs one race session. init picks and builds the player car, the smoke pool and the starting
 * camera, and setLevel loads the track. setIntroMode or setAsRespawn then prepares the run. Each
 * Update reads touch and keyboard steering, moves the car, drives one of several camera modes, and
 * keeps a rolling buffer of frame snapshots and smoke states that setReplayPoint replays after a
 * crash. Coins, distance and drift time feed missions, achievements and the game-over, ad and
 * restart flow. Much of this is shared through fields: _firstTouch gates the timers and motion,
 * _currentMode moves from intro to gameplay once the car passes z 45, and a null _playerCar
 * switches the camera to easing toward the crash point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/////////////////////////////////////////////////////////////////

public class GE_GameEngine : MGCoreSystem
{
	// instance var
	private static GE_GameEngine _instance = null;
	
	/// <summary>
	/// Main chase camera. SetQualitySettings removes the "skybox" layer from its culling mask so
	/// the skybox is drawn only by skyboxCamera.
	/// </summary>
	public Camera gameCamera;
	/// <summary>
	/// Draws the skybox layer. Update copies gameCamera's field of view onto it every frame so the
	/// two views line up.
	/// </summary>
	public Camera skyboxCamera;
	
	/// <summary>
	/// Current track subsystem. setLevel replaces it and destruct tears it down.
	/// </summary>
	private GE_BaseGameLevel _currentGameLevel;
	/// <summary>
	/// intro lasts until the car passes z 45. paused means Time.timeScale is 0. replay is set by
	/// setReplayPoint.
	/// </summary>
	public ENGINE_MODE _currentMode;
	
	/// <summary>
	/// Keyboard steering amount. It changes by 0.1 per held arrow frame, is added three times over
	/// to _inputTurn, and decays by 0.9 each frame.
	/// </summary>
	private float _keySteer;
	
	private bool _firstRaceOnTrack;
	
	//
	
	public static float speed_begin;
	public static float grip_begin; //remember to include base grip in this calculation
	public static float slowdown_begin;
	
	/// <summary>
	/// The _begin and _end values are blended in Update by the speed boost. The boost may be below
	/// 0, so the result can fall past the _begin value.
	/// </summary>
	public static float speed_end;
	public static float grip_end;
	public static float slowdown_end;
	
	
	///
	
	private float _replayTime;
	//
	private List<FrameSnapshot> _frameSnapshots = new List<FrameSnapshot>();
	//
	private bool _replayMode;
	
	/// <summary>
	/// Eases toward its target on each setReplayPoint call. A value of 1 orbits the replay camera a
	/// full 360 degrees around the car.
	/// </summary>
	public float replayOrbitAdjust;
	public float replayOrbitAdjustTarget;
	
	/// <summary>
	/// Raises the replay camera by ten times this value and lowers its look point by 1.5 times it.
	/// </summary>
	public float replayCamHeightAdjust;
	public float replayCamHeightAdjustTarget;
	
	/// <summary>
	/// Narrows the replay field of view by 35 degrees per unit, starting from 80.
	/// </summary>
	public float replayCamZoomAdjust;
	
	/// <summary>
	/// Pivot placed at the car. The replay camera is briefly parented to it so that rotating the
	/// pivot orbits the camera.
	/// </summary>
	private GameObject _replayCameraOrbitParent;
	
	/// <summary>
	/// Shake size. It decays by 0.925 each frame and also sets how fast _camShakeSin advances, so a
	/// shake slows as it fades.
	/// </summary>
	private float _camShakeAmp;
	private float _camShakeSin;
	
	/// <summary>
	/// Vertical rumble. The amplitude decays by 0.7 per frame and is zeroed below 0.05, while the
	/// phase advances by _camShakeVerticalFreq each frame.
	/// </summary>
	private float _camShakeVerticalAmp;
	private float _camShakeVerticalSin;
	private float _camShakeVerticalFreq;
	
	
	
	/// <summary>
	/// Reset to -1 at the end of every Update.
	/// </summary>
	private int _activeTouchID;
	private float _tIDMagComp;
	
	
	/// <summary>
	/// Screen height divided by width, set by calculateFOVAndFollowDist. It widens the field of
	/// view on tall screens.
	/// </summary>
	private float _camFOVMOdifier;
	
	/// <summary>
	/// Dot product of the camera's forward vector with world +z. It is 1 when the camera looks
	/// straight down the +z axis.
	/// </summary>
	public float forwardCamDP;
	
	public DataTypes.Tracks level;
	
	int _frameID;
	
	/// <summary>
	/// Yaw of the camera's offset from the car, in radians on the XZ plane.
	/// </summary>
	float camRadianCurrent;
	
	/// <summary>
	/// Car position from the previous updateCamera call. The frame's movement is multiplied by 6
	/// into _camTargetDiff.
	/// </summary>
	private Vector3 _camTargetLast;
	private Vector3 _camTargetDiff;
	private Vector3 _camTargetDiffSmooth;
	
	/// <summary>
	/// Holds crash debris. It is destroyed on entering replay and rebuilt on respawn.
	/// </summary>
	[HideInInspector]public GameObject mechanicalGibs;
	
	/// <summary>
	/// The live car. While it is null, Update eases the camera toward _crashPosition, and activeCar
	/// falls back to _replayCar.
	/// </summary>
	private GE_PlayerCar _playerCar;

    private GE_PlayerCar _replayCar;

    /// <summary>
    /// True while the primary touch is steering. Releasing it lets _inputTurn decay toward 0.
    /// </summary>
    public bool touchEngaged;
	/// <summary>
	/// Steering value, clamped to ±3.4 each frame. Its sign and size set the car's yaw rate.
	/// </summary>
	private float _inputTurn;
	/// <summary>
	/// Slow-following copy of _inputTurn. Its size adds grip through latentGripBoost.
	/// </summary>
	private float _inputTurnLatent;
	
	
	/// <summary>
	/// _steerPointAnchor is the x where the steering touch began and _steerPointCurrent is where it
	/// is now. Their difference is the steering input.
	/// </summary>
	private float _steerPointAnchor;
	private float _steerPointCurrent;
	
	
	///
	
	private float _distanceReached;
	/// <summary>
	/// Distance already paid out as bonus coins, kept in steps of 5000.
	/// </summary>
	private float _distanceBonusMod;
	
	[HideInInspector]public string currentCarName;
	public string currentCarLogo;
	
	///

	
	// ** engine stuff
	
	Vector3 _camLoc;
	
	private float _easedSpeed; //does speed up and accelerate after crash
	
	/// <summary>
	/// Multiplies the touch steering direction. init sets it to -1 when the "invertSteer" setting
	/// is below 1.
	/// </summary>
	public float axisFlip;
	
	
	/// <summary>
	/// Zeroed on each updateCamera call before it is added to the camera position and look point.
	/// </summary>
	Vector3 _camSideVec;
	float _camSide;
	
	/// <summary>
	/// Seconds spent turning with a drift ratio over 0.1. It resets in setLevel.
	/// </summary>
	private float _timeSpentDrifting = 0f;
	
	/// <summary>
	/// The three coin sources are kept apart and added together only by getNumCoinsTotal.
	/// </summary>
	private int _numCoinsCollected;
	private int _numCoinsFromMission;
	private int _numCoinsFromDrift;
	/// <summary>
	/// Reset to 1 in init and on respawn.
	/// </summary>
	public int coinMultiplier;
	
	/// <summary>
	/// Coins picked up in a chain. The chain ends once _comboTimer, set to 1.05 by each coin, runs
	/// below 0.
	/// </summary>
	private int _coinCombo;
	private float _comboTimer;
	
	/// <summary>
	/// Gates the race timers, the speed model, camera rumble and the music backup. Until it is set,
	/// drift is forced to 0.
	/// </summary>
	private bool _firstTouch;
	
	/// <summary>
	/// Delay before tutorial phase 0 can advance. incrementTutorial sets it to 3.5 and Update
	/// counts it down.
	/// </summary>
	public float tutorialSuccessTimer;
	public int tutorialPhase;
	 
	/// <summary>
	/// Set by a downward raycast on the "road" layer. Track pieces that skip the check count as on
	/// track.
	/// </summary>
	public bool isOnTrack;
	private float _onTrackTimer;
	
	/// <summary>
	/// Seconds of unbroken on-track driving that tutorial phase 0 needs.
	/// </summary>
	private float _tutorial_onTrackTimeMax;
	
	private float _tutorialEndTimer;
	
	/// <summary>
	/// Steering smoothing. The turn moves (1 - inputEase) of the way to its target each frame, so
	/// 0.5 closes half the gap.
	/// </summary>
	public float inputEase;
	
	///
	
	float _camTilt;
	/// <summary>
	/// Camera roll in degrees. It follows the side offset and gets kicks from strong shakes.
	/// </summary>
	float _easedTilt;
	float _camRumbleSin;
	
	///
	
	private Vector3 _lastCameraPos;
	
	/// <summary>
	/// Camera drift after a crash. It decays by 0.95 each frame while the car is gone.
	/// </summary>
	private Vector3 _camEaseOutVec;
	
	/// <summary>
	/// Where the car was when it died. The crash camera looks 1.2 units above it.
	/// </summary>
	private Vector3 _crashPosition;
	
	private bool _carIsDead;
	
	/// <summary>
	/// Set once the game-over flow has run, so Update does not run it twice.
	/// </summary>
	private bool _setGameoverUI;
	
	/// <summary>
	/// Seconds since death plus a per-session head start. Game over follows at 3 seconds, or at 5
	/// when the ragdoll is followed.
	/// </summary>
	private float _deadTimer;
	
	///
	private MGObjectPool _smokePool;
	
	
	//
	
	private float _generalGameTimer;
	/// <summary>
	/// Reset on respawn. It drives the speed ramp through timeTilMaxSpeed.
	/// </summary>
	private float _raceTimer;
	
	// ** key elements that control camera behviour
	// the distance from the car.
	private float _cameraHeightAdjustTarget;
	//this is the current camera height
	private float _cameraHeightAdjustCurrent;
	//track mod
	private float _cameraHeightTrackModTarget;
	//this is the current distance track mod
	private float _cameraHeightTrackModCurrent;
	
	
	/// <summary>
	/// Rear-distance and field-of-view offsets from the nearest track piece, eased twice the same
	/// way as the height offset.
	/// </summary>
	private float _cameraRearTrackModTarget;
	//this is the current distance track mod
	private float _cameraRearTrackModCurrent;
	
	private float _cameraFOVTrackModTarget;
	//this is the current fov track mod
	private float _cameraFOVTrackModCurrent;
	
	///
	
	private bool _conformCarToCameraRotation;
	
	/// <summary>
	/// Kept for the closest track piece. It is not read anywhere in this class.
	/// </summary>
	GE_TrackPiece _lastTrackPiece;
	
	//
	
	private List<GE_SkidLine> _inheritedSkids = new List<GE_SkidLine>();
	
	/// <summary>
	/// _frameID at the crash. setReplayPoint counts snapshot frames back from it.
	/// </summary>
	private int _crashFrameID;
	
	/// <summary>
	/// Forward speed per scaled frame, worked out in Update.
	/// </summary>
	private float _carSpeed;
	
	/// <summary>
	/// Base chase-camera height. The intro camera can only raise it, and gameplay eases it toward
	/// gameplayCameraHeight.
	/// </summary>
	private float _baseCamHeight;
	
	/// <summary>
	/// Runs from 0 to 1 as the camera blends from the intro shot to the chase camera. It is squared
	/// before use.
	/// </summary>
	private float _transitionSwapoverP;
	
	private AudioSource _engineAudio;
	
	/// <summary>
	/// Set by setAsRespawn. One second after the first touch it plays the music once.
	/// </summary>
	private bool _musicRestartBackupTrigger;
	
	private float _musicRestartTimer;
	
	/// <summary>
	/// When either this or altRagdollCamFocus is set and followRagdollOnDeath is true, LateUpdate
	/// drives the camera and updateCamera does nothing.
	/// </summary>
	public GE_Ragdoll ragdoll;
	
	public Transform altRagdollCamFocus;
	
	/// <summary>
	/// Turns on the ragdoll camera. It also stops Update from easing the timescale and from running
	/// the normal camera.
	/// </summary>
	public bool followRagdollOnDeath;
	
	/// <summary>
	/// Range from which SetRagdollCamFOV picks currentRagdollCamFOV.
	/// </summary>
	public float minRagdollCamFOV;
	public float maxRagdollCamFOV;
	public float currentRagdollCamFOV;
	
	/// <summary>
	/// Ends the ragdoll slow motion early.
	/// </summary>
	public bool interruptRagdollCam;
	
	[SerializeField]
	private float ragdollLookDamping;
	
	/// <summary>
	/// Limits the automatic quality drop to once between calls to setFirstTouch.
	/// </summary>
	public bool qualitySwitched;
	
	/// <summary>
	/// The ragdoll start time is stamped in unscaled seconds on the first UpdateRagdollCamera call.
	/// </summary>
	private bool ragdollTimerStarted;
	private float ragdollStartTime;
	
	/// <summary>
	/// With this set, the ragdoll camera slows time toward 0.2 for ragdollSlowDownTime unscaled
	/// seconds.
	/// </summary>
	public bool isSlowmoRagdoll;
	
	private float ragdollSlowDownTime;
	
	/// <summary>
	/// Target base camera height during gameplay. ResetCameraToDefaultHeight sets it to 6.
	/// </summary>
	public float gameplayCameraHeight;
	
	//

	public override void init()
	{
		
		// The base setup runs first so createObj and createObjectPool below can be used.
		base.init();
		
		_instance = this;
		
		coinMultiplier = 1;

		
		// The camera mode is read straight into the field, bypassing the setter so nothing is
		// written back.
		_cameraMode = MGLocalStorage.getInt("cameraMode",0);
		
		mechanicalGibs = new GameObject("mechanicalGibs");
		mechanicalGibs.transform.parent = transform;

		_replayCameraOrbitParent = new GameObject("replayCamOrbit");
		_replayCameraOrbitParent.transform.parent = transform;
		
		_generalGameTimer = 0;
		
		_raceTimer = 0;
		
		inputEase = 0.5f;
		
		tutorialPhase = 0;
		
		//
		
		Transform carToBuild = null;

		// Random selection reuses a stored random car that is still loaded so restarts keep the
		// same car. Otherwise it picks an owned car other than "Random", loads it and stores it.
		// If loading fails, it picks from already loaded owned cars.
		if (GE_GameSettings.selectedCar == "Random")
		{
			// Stored by an earlier random pick. It is reused only if that car is still in
			// loadedCars.
			string currentRandomCar = MGLocalStorage.getString("randomCarLoaded", string.Empty);

			if (!string.IsNullOrEmpty(currentRandomCar) && GE_Assets.instance.loadedCars.ContainsKey(currentRandomCar))
			{
				Debug.Log("[GE_GameEngine] Already have a loaded car: " + currentRandomCar + " | ContainsKey: " + GE_Assets.instance.loadedCars.ContainsKey(currentRandomCar));
				carToBuild = GE_Assets.instance.loadedCars[currentRandomCar].transform;
			}
			else
			{
				List<string> ownCars = new List<string>();
				for (int i = 0; i < Data.Cars.Length; i++)
				{
					if (GE_GameSettings.isCarOwned(Data.Cars[i]) && Data.Cars[i] != "Random")
					{
						ownCars.Add(Data.Cars[i]);
					}
				}

				// selectedCar is still "Random" here, so the fallback filter below keeps every
				// loaded owned car.
				string newRandomCar = MGTools.getRandomElementFromList(ownCars, false);
				GE_Assets.instance.LoadCars(false, new List<string>() { newRandomCar });
				if (GE_Assets.instance.loadedCars.ContainsKey(newRandomCar))
				{
					GE_GameSettings.selectedCar = newRandomCar;
					carToBuild = GE_Assets.instance.loadedCars[newRandomCar].transform;
					MGLocalStorage.setString("randomCarLoaded", newRandomCar);
				}
				else
				{
					List<GE_PlayerCar> newOwnCars = new List<GE_PlayerCar>();
					foreach (KeyValuePair<string, GE_PlayerCar> entry in GE_Assets.instance.loadedCars)
					{
						if (entry.Value.isOwned && entry.Value.carDataID != GE_GameSettings.selectedCar)
						{
							newOwnCars.Add(entry.Value);
						}
					}

					carToBuild = MGTools.getRandomElementFromList<GE_PlayerCar>(newOwnCars, false).transform;
				}
			}
		}
		else if (GE_Assets.instance.loadedCars.ContainsKey(GE_GameSettings.selectedCar))
		{
			carToBuild = GE_Assets.instance.loadedCars[GE_GameSettings.selectedCar].transform;
		}
		else
		{
			Debug.LogError("### selected car does not exist > GE_GameSettings.selectedCar: " + GE_GameSettings.selectedCar);
			if (GE_Assets.instance.loadedCars.ContainsKey(MGLocalStorage.getString("firstCar", string.Empty)))
			{
				carToBuild = GE_Assets.instance.loadedCars[MGLocalStorage.getString("firstCar", string.Empty)].transform;
			}
		}

		// If no car was found, the session closes and the rest of init is skipped, including the
		// smoke pool and camera setup.
		if (carToBuild == null)
		{
			Debug.LogError("### selected car could not be found, returning to car selector");
			GE_Main.instance.closeGame(true, true);
			return;
		}

		_playerCar = createObj<GE_PlayerCar>(carToBuild);
		
		// The default car scale. The easter-egg flags below override it.
		_playerCar.s = 1.25f;
		
		// The engine sound is created only when sound volume is above 0. Update then fades it by
		// 0.01 per frame once gameplay starts.
		if (MGSoundManager.instance._audioSoundVolume > 0)
		{
			MGBaseObject engineAudioSource = createObj(GE_Assets.instance.engineSound);
			engineAudioSource.transform.parent = _playerCar.transform;
            
            _engineAudio = engineAudioSource.GetComponent<AudioSource>();
		}

		BoxCollider carCollider  = _playerCar.gameObject.GetComponentInChildren<BoxCollider>();

		if (carCollider != null)
		{
			// The collider grows by 1.33 on every axis, then x grows by another 1.25, so x ends up
			// 1.6625 times its original size. It is also moved 0.5 back along world z.
			carCollider.size *= 1.33f;
			carCollider.size = new Vector3(carCollider.size.x * 1.25f, carCollider.size.y, carCollider.size.z);
			carCollider.gameObject.transform.position = new Vector3(carCollider.gameObject.transform.position.x, carCollider.gameObject.transform.position.y, carCollider.gameObject.transform.position.z - 0.5f);
		}

		if (GE_Main.instance.easterEgg_tinyCars)
		{
			_playerCar.s = 0.1f;
		}

		if (GE_Main.instance.easterEgg_massiveCars)
		{
			_playerCar.s = 2.5f;
		}
		
		
		_playerCar.transform.position = new Vector3(0,0.05f,0);
		//

		_camTargetDiffSmooth = Vector3.zero;
		_camTargetDiff = Vector3.zero;

		currentCarName = _playerCar.carDisplayName;
		currentCarLogo = _playerCar.sponsorLogo;
		
		
		// Yaw from the car toward a point 50 units behind it, so the first camera sits directly
		// behind the car.
		camRadianCurrent = MathLib.getXZVec3DiffRadians(_playerCar.transform.position, _playerCar.transform.position -_playerCar.transform.forward * 50);
		
		_camEaseOutVec = Vector3.zero;
		
		// Camera offset 10 units back along that yaw and 5.9 units up.
		Vector3 tVec = MathLib.radiansToXZVector3(camRadianCurrent, 10) + new Vector3(0,5.9f,0);
		
		_camLoc = _playerCar.transform.position + tVec + _camSideVec;
		
		gameCamera.transform.position = _camLoc;
		
		_camSideVec = Vector3.zero;
		
		gameCamera.transform.LookAt(_playerCar.transform.position + new Vector3(0,1.6f,0));
		
		// The field of view scales with _camFOVMOdifier, which calculateFOVAndFollowDist sets.
		gameCamera.fieldOfView = 88 * _camFOVMOdifier;

		//
		
		_camTargetLast = _playerCar.transform.position;

		// A stored value below 1 inverts steering. The default of 1 leaves axisFlip as it was.
		if (MGLocalStorage.getInt("invertSteer", 1) < 1)
		{
			axisFlip = -1;
		}
		
		_numCoinsCollected = 0;


		// SMOKE
		_smokePool = createObjectPool("smokePool");
		// Pool size is the snapshot count plus 20. Each particle is drawn at random from the car's
		// custom smoke, or from the shared drift smoke when the car has none.
		for (int s = 0; s < _snapshotCount + 20; s++)
		{
			List<Transform> smokeList;

			if (_playerCar != null && _playerCar.customSmoke.Count > 0)
			{
				smokeList = _playerCar.customSmoke;
			}
			else
			{
				smokeList = GE_Assets.instance.driftSmoke;
			}

			GE_TrackSmokeParticle smoke = createObj<GE_TrackSmokeParticle>(MGTools.getRandomElementFromList(smokeList, false));
			_smokePool.addObjectToPool(smoke);
		}
		
		// Lets the pool record a state per frame, which setReplayPoint restores during replay.
		_smokePool.enableSnapshots(_snapshotCount);
	}
	
	public override void destruct()
	{
		// activeCar is the player car, or the replay car when there is none, so a playing screech
		// stops either way.
		if (activeCar != null)
		{
			activeCar.StopScreech();
		}
		
		if (_currentGameLevel != null)
		{
			_currentGameLevel.destruct();
		}
		
		base.destruct();
	}
	
	public static GE_GameEngine instance
    {
        get { return _instance; }
    }

	public ENGINE_MODE engineMode
	{
		get { return _currentMode; }
	}
	
	public GE_BaseGameLevel currentLevel
	{
		get {return _currentGameLevel;}
	}

	/// <summary>
	/// Starts the 3-2-1 countdown in Update. The index of -1 makes sure the first digit is drawn.
	/// </summary>
	public void setFocusLossRestore()
	{
		_restoringFromLostFocus = true;
		_restoreFocusTimer = 0;
		_displayedRestoreIndex = -1;
	}
	
	public bool isPaused
	{
		get {return _currentMode == ENGINE_MODE.paused;}
	}

	public void ExitToMenu(MGUIInteraction uii = null)
	{
        GE_Main.instance.closeGame(true, true);
        // Records the whole session's seconds, not just the current race.
        GE_Analytics.QuitLevel(GE_Main.instance.currentLevel.ToString(), instance.totalLevelSeconds);
    }
	
	/// <summary>
	/// Toggles pause. The pause graphic it creates calls this method again when tapped, which
	/// resumes. Nothing happens outside gameplay and pause, or when the gameplay screen has no back
	/// button.
	/// </summary>
	public void pauseGame(MGUIInteraction uii = null)
	{
		if (_currentMode == ENGINE_MODE.gameplay)
		{
			if (UI_Screen_Gameplay.instance.backBtn == null)
			{
				return;
			}
			
			// Time.timeScale 0 freezes scaled time, and Update skips steering and movement while
			// paused.
			Time.timeScale = 0;
			_currentMode = ENGINE_MODE.paused;
			
			if (UI_Screen_Gameplay.instance.pauseGraphic != null)
			{
				UI_Screen_Gameplay.instance.pauseGraphic.destruct();
			}
			
			if (UI_Screen_Gameplay.instance.btnHome != null)
			{
				UI_Screen_Gameplay.instance.btnHome.destruct();
			}
			
			UI_Screen_Gameplay.instance.pauseGraphic = UI_Screen_Gameplay.instance.createButtonSprite("gPauseGraphic", pauseGame);

			UI_Screen_Gameplay.instance.btnHome = UI_Screen_Gameplay.instance.createButtonSprite("gIconGameOverHome", ExitToMenu);
			UI_Screen_Gameplay.instance.btnHome.s = 0.75f;

            // The home button takes the back button's place, moved 20 right and 20 down, and the
            // back button is hidden until resume.
            UI_Screen_Gameplay.instance.btnHome.transform.position = UI_Screen_Gameplay.instance.backBtn.transform.position;
			UI_Screen_Gameplay.instance.btnHome.x += 20;
			UI_Screen_Gameplay.instance.btnHome.y -= 20;

			UI_Screen_Gameplay.instance.backBtn.visible = false;
			
			return;
		}
		
		if (_currentMode == ENGINE_MODE.paused)
		{
			Time.timeScale = 1;
			_currentMode = ENGINE_MODE.gameplay;
			
			//
			
			if (UI_Screen_Gameplay.instance.pauseGraphic != null)
			{
				UI_Screen_Gameplay.instance.pauseGraphic.destruct();
			}
			
			if (UI_Screen_Gameplay.instance.btnHome != null)
			{
				UI_Screen_Gameplay.instance.btnHome.destruct();
			}
			
			UI_Screen_Gameplay.instance.backBtn.visible = true;
			
			return;
		}
	}
	
	public void setIntroMode()
	{
		// Keeps missions off for this first run. setAsRespawn clears it.
		_firstRaceOnTrack = true;
		
		MGSoundManager.instance.stopMusic();
		
		_currentMode = ENGINE_MODE.intro;
		
		// Starts the car further back when the player has been doing badly. With a bad-run counter
		// of 2 and a step of 0.1 the factor is 0.8, giving z of -200. A negative counter is capped
		// at the full -250.
		_playerCar.transform.position = new Vector3(0f, 0.5f, -250 * Mathf.Clamp(1 - GE_GameSettings.badRunCounter * GE_GameSettings.badRunSpeedStep, GE_GameSettings.badRunMinSpeedPercent, 1));
		
		// Starts the camera low. updateCameraIntro raises it as the car approaches.
		_baseCamHeight = 0.5f;
		
		_transitionSwapoverP = 0;

        setFirstTouch();
    }
	

	public float carSpeed
	{
		get {return _carSpeed;}
	}
	
	/// <summary>
	/// Angle in degrees between the camera's rotation and a look down world +z.
	/// </summary>
	public float sunAngle
	{
		get {return Quaternion.Angle(gameCamera.transform.rotation, Quaternion.LookRotation(new Vector3(0,0,1)));}
	}

	private int _cameraMode;
	public int cameraMode
	{
		get{return _cameraMode;}
		// The setter also saves the mode, so it persists between sessions.
		set
		{
			_cameraMode = value;
			MGLocalStorage.setInt("cameraMode", value);
		}
	}

	public bool isTutorial
	{
		get
		{
			return (_currentGameLevel != null && _currentGameLevel.GetType() == typeof(GE_Tutorial));
		}
	}

	public bool carAlive
	{
		get
		{
			return (_playerCar != null);
		}
	}

	/// <summary>
	/// Missions are checked only off the tutorial, after the first run on a track, and on tracks
	/// that are not fixed.
	/// </summary>
	public bool doMissions
	{
		get
		{
			if (isTutorial)
			{
				return false;
			}

			if (_firstRaceOnTrack)
			{
				return false;
			}
			
			if (currentLevel.fixedTrack)
			{
				return false;
			}
			
			return true;
		}
	}
	
	public override void destructObjects()
	{
		if (_smokePool != null)
		{
			_smokePool.clearPool();
		}
		
		base.destructObjects();
	}
	
	
	int _snapshotCount;

	public bool firstTouch {
		get {
			return _firstTouch;
		}
	}
	

	/// <summary>
	/// Null entries are skipped. The kept skids are parented here and replayed by setReplayPoint.
	/// </summary>
	public void giveSkids(List<GE_SkidLine> inSkids)
	{
		foreach (GE_SkidLine skid in inSkids)
		{
			if (skid != null)
			{
				skid.transform.parent = transform;
				_inheritedSkids.Add(skid);
			}
		}
	}
	
	/// <summary>
	/// Marks the crash frame. Snapshots are mapped back to frame ids from this value.
	/// </summary>
	public void resetReplayParams()
	{
		_crashFrameID = _frameID;
	}
	
	#region webDemo
	
	public void doWebDemo()
	{
		
		_currentGameLevel = addSubSystem<GE_Gymkhana>();
		
		_currentGameLevel.demoInit();
		
		gameCamera.GetComponent<AudioListener>().enabled = true;
		
	}
	#endregion

	public void swapCar(string carDataID)
	{
		Debug.Log("swap car > carDataID: " + carDataID);
		
		// The old car is destroyed before the lookup. An unknown id falls back to
		// GE_Assets.instance.defaultCar.
		_playerCar.destruct();

		GE_GameSettings.selectedCar = carDataID;

		Transform newCar = null;

		if (GE_Assets.instance.loadedCars.ContainsKey(GE_GameSettings.selectedCar))
		{
			newCar = GE_Assets.instance.loadedCars[GE_GameSettings.selectedCar].transform;
		}

		if (!newCar)
		{
			newCar = GE_Assets.instance.defaultCar;
		}

		_playerCar = createObj<GE_PlayerCar>(newCar);
	}
	
	public void setLevel(DataTypes.Tracks inLevel)
	{
		// The field-of-view modifier is computed before the level loads, so cameras built by the
		// level see the current screen ratio.
		calculateFOVAndFollowDist();

		level = inLevel;

        _timeSpentDrifting = 0;
        GE_Analytics.LevelStart(level.id);
		//construct level

		if (_currentGameLevel != null)
		{
			// Removes any previous level so only one track subsystem exists.
			removeSubSystem(_currentGameLevel);
		}

		// The prefab is loaded from Resources under "Tracks/". It is parented, initialised and
		// then initLevel is called, in that order.
		_currentGameLevel = GameObject.Instantiate(Resources.Load<GE_BaseGameLevel>("Tracks/" + inLevel.prefabName));
		_currentGameLevel.setParentSystem(this);
		_currentGameLevel.init();
		_currentGameLevel.transform.parent = transform;
		_currentGameLevel.initLevel();
		_currentGameLevel.leaderboardID = inLevel.leaderboardID;
	}
	
	public void SetQualitySettings()
	{
		// Both branches set the far clip plane from the level by tier, hide the skybox layer from
		// the game camera, and switch on skyboxCamera.
		if (GE_GameSettings.performanceLevel == GE_GameSettings.PERFORMANCE_MED || GE_GameSettings.performanceLevel == GE_GameSettings.PERFORMANCE_LOW)
		{
			if (GE_GameSettings.performanceLevel == GE_GameSettings.PERFORMANCE_LOW)
			{
				gameCamera.farClipPlane = currentLevel.farClipPlaneLow;
			}
			else
			{
				gameCamera.farClipPlane = currentLevel.farClipPlaneMed;
			}
			
			gameCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("skybox"));
			
			
			skyboxCamera.gameObject.SetActive(true);

			// The background colour is taken from the "_FogColor" of the first child's material
			// under _bigGround, when present, so the clear colour matches the fog.
			if (currentLevel._bigGround != null && currentLevel._bigGround.transform.childCount > 0 && currentLevel._bigGround.transform.GetChild(0).GetComponent<MeshRenderer>() != null)
			{
				gameCamera.backgroundColor = currentLevel._bigGround.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial.GetColor("_FogColor");
				skyboxCamera.backgroundColor = gameCamera.backgroundColor;
			}
		}
		else
		{
			gameCamera.farClipPlane = currentLevel.farClipPlaneHigh;

			gameCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("skybox"));

			skyboxCamera.gameObject.SetActive(true);

			if (currentLevel._bigGround != null && currentLevel._bigGround.transform.childCount > 0 && currentLevel._bigGround.transform.GetChild(0).GetComponent<MeshRenderer>() != null)
			{
				gameCamera.backgroundColor = currentLevel._bigGround.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial.GetColor("_FogColor");
				skyboxCamera.backgroundColor = gameCamera.backgroundColor;
			}
		}
	}
	
	public void playMusic()
	{
		// The music track is chosen only when music is on. resumeMusic runs either way.
		if (MGLocalStorage.getInt("musicOn", 1) > 0)
		{
			MGSoundManager.instance.ChangeMusicVolume(1);
			MGSoundManager.instance.setMusic(_currentGameLevel.musicID, true);
		}
		
		MGSoundManager.instance.resumeMusic();
	}
	
	public int frameID
	{
		get {return _frameID;}
	}

	public float inputTurn
	{
		get {return _inputTurn;}
	}
	
	public void addDistanceReached(float amount)
	{
		_distanceReached += amount;
	}
	
	public float comboTimer
	{
		get {return _comboTimer;}
	}
	
	/// <summary>
	/// A doubler counts two coins but still adds just one to the combo. Each coin restarts the 1.05
	/// second combo window.
	/// </summary>
	public void collectCoin(bool doubler = false)
	{
		_numCoinsCollected++;
		
		if (doubler)
		{
			_numCoinsCollected++;
		}
		
		MGSoundManager.instance.playSoundByName("coinCollect",1,1);
		
		_coinCombo ++;
		
		_comboTimer = 1.05f;
		
		// Fires only as the combo passes exactly 20.
		if (_coinCombo == 20)
		{
			MGGameServices.SetAchievement(Data.achievement.multi_20, true);
		}

		if (doMissions)
		{
			GE_GameSettings.checkMissionParams_coinCombo(_coinCombo);
			GE_GameSettings.checkMissionParams_coinCollected(_numCoinsCollected);
		}
	}
	
	public int totalLevelSeconds
	{
		get {return (int) _generalGameTimer;}
	}

	public int currentRaceSeconds 
	{
		get {return (int) _raceTimer;}

	}
	
	public void addMissionCoins(int inVal)
	{
		_numCoinsFromMission += inVal;
	}
	
	public float getPlayerDist()
	{
		return Mathf.Round(_distanceReached);
	}

	public int getDisplayPlayerDist()
	{
		// Display distance is a tenth of the raw value, rounded. A raw 1234 shows as 123.
		return (int) Mathf.Round(_distanceReached / 10);
	}
	
	public int getNumCoinsCollected()
	{
		return _numCoinsCollected;
	}
	
	public int getNumCoinsFromMission()
	{
		return _numCoinsFromMission;
	}
	
	public int getNumCoinsFromDrift()
	{
		return _numCoinsFromDrift;
	}
	
	public int getNumCoinsTotal()
	{
		return _numCoinsCollected + _numCoinsFromMission + _numCoinsFromDrift;
	}
	
	public void resetCoinsToZero()
	{
		_numCoinsCollected = 0;
		_numCoinsFromMission = 0;
		_numCoinsFromDrift = 0;
	}
	
	public GE_TrackSmokeParticle getSmokeParticle()
	{
		return _smokePool.getAvailableObject<GE_TrackSmokeParticle>();
	}

	public void calculateFOVAndFollowDist()
	{
		
		// A portrait 1080x1920 screen gives about 1.78, and landscape gives about 0.56.
		float ratio = ((float)Screen.height / (float)Screen.width);
		
		_camFOVMOdifier = ratio;

	}
	
	/// <summary>
	/// Casts from the screen point against the "groundPlane" layer only, up to 10000 units. On a
	/// miss, wc is Vector3.zero and the result is false.
	/// </summary>
	public bool getGroundCoordinateFromScreenInput(Vector3 inInput, out Vector3 wc)
	{

		Ray ray = gameCamera.ScreenPointToRay(inInput);
		RaycastHit hit;

		int targetingCast = (1 << LayerMask.NameToLayer("groundPlane"));

		if (Physics.Raycast(ray, out hit,10000,targetingCast))
		{
			wc = hit.point;
			return true;	
		}
		
		wc = Vector3.zero;
		
		return false;
	}
	
	/// <summary>
	/// Saves the run's distance, totals, a death count, end-of-run achievements, per-car distance
	/// and the leaderboard score. It flags a cloud save first.
	/// </summary>
	public void setDistanceRecord(int inDist, bool forceOverride = false)
	{
		GE_Main.instance.flagCloudSaveRequired();
		
		GE_GameSettings.setDistanceRecord(inDist, GE_Main.instance.currentLevel);

		GE_GameSettings.addToTotalDistance(inDist);
		
		GE_GameSettings.addToTotalDeatths(1);
		
		AchievementsEndRun(inDist);
		
		if (_playerCar != null)
		{
			GE_GameSettings.addCarDistance(_playerCar.carDataID, inDist);
		}

		
		if (_currentGameLevel.leaderboardID != Data.leaderboard.none)
		{
			Debug.Log("SUBMIT SCORE to " + _currentGameLevel.leaderboardID);
			MGGameServices.SubmitScore(GE_GameSettings.divideDistanceValue(inDist),_currentGameLevel.leaderboardID);
		}

		// Car stats use the engine's own rounded display distance rather than inDist.
		int dispDist = (int)Mathf.Round(_distanceReached / 10);

		GE_Main.instance.addCarStatsData(_playerCar.carDataID, dispDist);
		
	}

	public void AddTimeDrifting()
	{
		GE_GameSettings.timeDriftingAllTime += (int) _timeSpentDrifting;
	}

	/// <summary>
	/// The distance thresholds are checked separately, so a display distance of 1200 unlocks the
	/// 1000, 500, 250 and 100 awards.
	/// </summary>
	public void AchievementsEndRun(int inDist)
	{
		int displayDist = inDist / 10;
		
		if (_numCoinsCollected >= 100)
		{
			MGGameServices.SetAchievement(Data.achievement.coin_run_100, true);
		}
		if (_numCoinsCollected >= 50)
		{
			MGGameServices.SetAchievement(Data.achievement.coin_run_50, true);
		}
		if (_numCoinsCollected >= 25)
		{
			MGGameServices.SetAchievement(Data.achievement.coin_run_25, true);
		}
		
		// Awarded only for a run with exactly one coin. A run with none extends the dry-spell
		// count instead.
		if (_numCoinsCollected == 1)
		{
			MGGameServices.SetAchievement(Data.achievement.coin_1, true);
		}
		
		if (_numCoinsCollected == 0)
		{
			GE_GameSettings.addToDrySpell(1);	
		}
		else
		{
			GE_GameSettings.clearDrySpell();
		}
		
		
		//
		
		
		if (displayDist <= 30)
		{
			GE_GameSettings.addToUnder30Runs(1);
		}
		else
		{
			GE_GameSettings.clearUnder30Runs();
		}
		
		//
		
		if (GE_GameSettings.totalDeaths >= 1000)
		{
			MGGameServices.SetAchievement(Data.achievement.crash_1000, true);
		}
		
		if (GE_GameSettings.totalDeaths >= 100)
		{
			MGGameServices.SetAchievement(Data.achievement.crash_100, true);
		}

		if (displayDist >= 2500)
		{
			MGGameServices.SetAchievement(Data.achievement.dist_2500, true);
		}
		if (displayDist >= 1000)
		{
			MGGameServices.SetAchievement(Data.achievement.dist_1000, true);
		}
		if (displayDist >= 500)
		{
			MGGameServices.SetAchievement(Data.achievement.dist_500, true);
		}
		if (displayDist >= 250)
		{
			MGGameServices.SetAchievement(Data.achievement.dist_250, true);
		}
		if (displayDist >= 100)
		{
			MGGameServices.SetAchievement(Data.achievement.dist_100, true);
		}
	}
	
	public void setCarIsDead()
	{
        // Logs the crash with the display distance and coin count before the drift totals are
        // saved.
        GE_Analytics.CrashCar(GE_Main.instance.currentLevel.ToString(), (int) Mathf.Round(_distanceReached / 10), _numCoinsCollected);
		
		GE_GameSettings.addToTotalDriftingTime(_timeSpentDrifting);
		
		if (GE_GameSettings.totalDriftingTime > 5000)
		{
			MGGameServices.SetAchievement(Data.achievement.drift_5000, true);
		}
		
		if (GE_GameSettings.totalDriftingTime > 1000)
		{
			MGGameServices.SetAchievement(Data.achievement.drift_1000, true);
		}
		
		
		// The crash camera keeps the camera's last-frame motion, plus 0.1 upward.
		_camEaseOutVec = gameCamera.transform.position - _lastCameraPos;
		_camEaseOutVec.y += 0.1f;

		if (_playerCar != null)
		{
			_crashPosition = _playerCar.transform.position;
			
			if (_currentGameLevel.closestTrackPiece != null)
			{
				// That drift is pulled 25% toward a 3-unit vector pointing from the car to the
				// nearest track piece.
				_camEaseOutVec += ((_currentGameLevel.closestTrackPiece.transform.position - _playerCar.transform.position).normalized * 3 - _camEaseOutVec) * 0.25f;
			}
		}
		
		
		
		_carIsDead = true;
		
		// The death timer gets a head start that grows by 0.04 with each death this session, up to
		// 0.75, so later deaths reach game over sooner.
		_deadTimer = 0 + GE_Main.instance.deadTimerAdjustPerSession;
		
		GE_Main.instance.deadTimerAdjustPerSession += 0.04f;
		if (GE_Main.instance.deadTimerAdjustPerSession > 0.75f)
		{
			GE_Main.instance.deadTimerAdjustPerSession = 0.75f;
		}
		
		Debug.Log("DISTANCE: " + _distanceReached + " vs " + GE_GameSettings.badRunDistance*10);
		
		// A run longer than ten times badRunDistance lowers the bad-run counter, and any other run
		// raises it. The counter shortens the intro runway and adjusts speed.
		if (_distanceReached > GE_GameSettings.badRunDistance * 10)
		{
			GE_GameSettings.badRunCounter--;
		}
		else
		{
			GE_GameSettings.badRunCounter++;
		}
	}
	
	public void setFirstTouch()
	{
		_firstTouch = true;
		// Allows one more automatic quality drop in Update.
		qualitySwitched = false;
    }
	
	public GE_PlayerCar activeCar
	{
		get
		{
			if (_playerCar != null)
			{
				return _playerCar;
			}
			
			if (_replayCar != null)
			{
				return _replayCar;
			}
			
			return null;
		}
	}
	
	public override bool handleDown(int tID, Vector3 tPosition)
    {
        
		base.handleDown(tID, tPosition);
		
		// Only the primary touch (tID 0 or below) and only a y under 60% of Screen.height starts
		// steering. Anchor and current start equal, so the turn starts at 0.
		if (tID <= 0 && tPosition.y < Screen.height * 0.6f)
        {
			_steerPointAnchor = tPosition.x;
			_steerPointCurrent = _steerPointAnchor;
			
			touchEngaged = true;
        }

		return false;
    }
    //=====================================================
    //	HANDLE MOUSE MOVED
    //=====================================================
    public override bool handleMoved(Vector3 tVec, int tID, Vector3 tPosition)
    {

		base.handleMoved(tVec, tID, tPosition);

		// Secondary touches are ignored.
		if (tID > 0)
			return false;

		_activeTouchID = tID;
		
		
		
		if (tID == _activeTouchID)
		{
			if (!touchEngaged)
			{
				// If steering was not engaged by handleDown, a horizontal move of more than 10
				// units in the lower region engages it from that point.
				if (Mathf.Abs(tVec.x) > 10 && tPosition.y < Screen.height * 0.6f)
				{
					_firstTouch = true;
					
					touchEngaged = true;
					_steerPointAnchor = tPosition.x;
					_steerPointCurrent = _steerPointAnchor;
				}
			}
			
			_steerPointCurrent = tPosition.x;
			
			
		}

		return false;
    }
	
	
    //=====================================================
    //	HANDLE MOUSE UP
    //=====================================================
    public override bool handleUp(int tID, Vector3 tPosition)
    {
		base.handleUp(tID, tPosition);

		// Only the primary touch disengages steering. While dead, each release adds 0.5 seconds to
		// the death timer, so tapping skips ahead to game over.
		if (tID == 0)
		{
			touchEngaged = false;

			if (_carIsDead)
			{
				_deadTimer += 0.5f;
			}
			
			return false;
		}

        return false;
    }
	
	
	public void restart()
	{
        // Fixed tracks restart through a reward-ad screen that calls restartAfterRewardAd. Other
        // tracks restart straight away, passing through TryInterstitialAd when setGameoverUI asked
        // for an ad.
        if (currentLevel.fixedTrack)
		{
			UI_Screen_FullScreenAd.followUpScreen = null;
			UI_Screen_FullScreenAd.actionAfterComplete = restartAfterRewardAd;

            MGMenuSystem.instance.openUIScreen<UI_Screen_FullScreenAd>("reward");
		}
		else
		{
			if (_showAdOnRestart)
			{
				TryInterstitialAd(restartGame);
			}
			else
			{
				GE_Advertising.Instance.CheckIfOnline();
				
				restartGame();
			}
		}
    }

	void restartGame()
	{

        GE_Main.instance.closeGame(false);
		GE_Main.instance.startGame(GE_Assets.instance.engineTransform, level, true);
	}
	
	void restartAfterRewardAd()
	{
		// Hosted on GE_Main rather than on this engine, so the coroutine does not depend on the
		// engine staying active after closeGame.
		GE_Main.instance.StartCoroutine(restartAfterRewardAdInternal());
	}
	
	System.Collections.IEnumerator restartAfterRewardAdInternal()
	{
        GE_Main.instance.closeGame(false);
		
		// Half a second between closing and starting again.
		yield return new WaitForSeconds(0.5f);
		
		GE_Main.instance.startGame(GE_Assets.instance.engineTransform, level, true);
	}

	/// <summary>
	/// Resets per-run state for a new attempt on the same level.
	/// </summary>
	public void setAsRespawn()
	{
		//camera
		_camTargetDiff = new Vector3(0,1,-1);
		
		//

		_musicRestartTimer = 0;
		
		Debug.Log("restart >> _musicRestartBackupTrigger to true");
		
		_musicRestartBackupTrigger = true;
		
		_firstRaceOnTrack = false;
		
		// snap set to true puts the camera straight behind the car with no easing or tilt.
		updateCamera(7,_baseCamHeight,1, true);
		
		_frameID = 0;
		
		//
		
		_raceTimer = 0; //reset timer

		GE_GameSettings.generateMission();

		//
		
		_frameSnapshots.Clear();

		_replayMode = false;

		_inheritedSkids.Clear();

		if (mechanicalGibs != null)
		{
			Destroy(mechanicalGibs);
		}
		
		mechanicalGibs = new GameObject("mechanicalGibs");
		mechanicalGibs.transform.parent = transform;
		
		//
		
		resetCoinsToZero();
		
		//
		
		_carIsDead = false;
		
		_setGameoverUI = false;
		
		_deadTimer = 0;

		coinMultiplier = 1;
	}

	public override bool handlePinchClose(float mag, float ratio, Vector3 centroid)
	{
		return false;
	}
	
	public override bool handlePinchOpen(float mag, float ratio, Vector3 centroid)
	{
		return false;
	}

	public override bool handleMouseWheel(float wDelta, Vector3 mousePosition)
    {
        if (wDelta > 0)
        {
        }

        if (wDelta < 0)
        {
        }

        return false;
    }

    private void OnDrawGizmos()
    {
    }
	
	/// <summary>
	/// Places the chase camera. rearDist and camHeight are grown by drift and by the nearest track
	/// piece's modifiers. percentageAffect is the share of the gap to the target position and
	/// rotation closed this call: 1 jumps there and 0 leaves the camera where updateCameraIntro put
	/// it. Returns early when the ragdoll camera owns the view.
	/// </summary>
	private void updateCamera(float rearDist, float camHeight, float lookHeight, bool snap = false, float percentageAffect = 1)
	{
		if (followRagdollOnDeath)
		{
			if (ragdoll != null || altRagdollCamFocus != null)
			{
				return;
			}
		}
		
		
		// Drift ratio from 0 to 1. A drift of 10 or more is full.
		float tDp = Mathf.Clamp((_playerCar.drift / 10),0,1);

		//update camera params
		if (tDp > _cameraHeightAdjustTarget)
		{
			// The target moves at most 0.01 per frame toward the ratio, and the current value then
			// eases after it.
			_cameraHeightAdjustTarget += 0.01f;
		}
		if (tDp < _cameraHeightAdjustTarget)
		{
			_cameraHeightAdjustTarget -= 0.01f;
		}

		_cameraHeightAdjustCurrent += (_cameraHeightAdjustTarget - _cameraHeightAdjustCurrent) * MGTime.delta10 * 0.05f;

		if (_currentGameLevel.closestTrackPiece != null)
		{
			_cameraHeightTrackModTarget += ((_currentGameLevel.closestTrackPiece.cameraHeightMod - _cameraHeightTrackModTarget)) * MGTime.delta10 * 0.5f;
			_cameraRearTrackModTarget += ((_currentGameLevel.closestTrackPiece.cameraRearMod - _cameraRearTrackModTarget)) * MGTime.delta10 * 0.5f;
			_cameraFOVTrackModTarget += ((_currentGameLevel.closestTrackPiece.cameraFOVMod - _cameraFOVTrackModTarget)) * MGTime.delta10 * 0.5f;

			
		}
		else
		{
			// With no track piece the modifiers shrink by 5% per frame toward 0.
			_cameraHeightTrackModTarget *= 0.95f;
			_cameraRearTrackModTarget *= 0.95f;
			_cameraFOVTrackModTarget *= 0.95f;
		}
		
		_cameraHeightTrackModCurrent += (_cameraHeightTrackModTarget - _cameraHeightTrackModCurrent) * MGTime.delta10 * 0.1f;
		_cameraRearTrackModCurrent += (_cameraRearTrackModTarget - _cameraRearTrackModCurrent) * MGTime.delta10 * 0.1f;
		_cameraFOVTrackModCurrent += (_cameraFOVTrackModTarget - _cameraFOVTrackModCurrent) * MGTime.delta10 * 0.1f;


		//add to the camheight and rear dist
		
		camHeight -= _cameraHeightAdjustCurrent * 0.5f;
		// With full drift settled, the camera drops 0.5 units and moves 1.25 units further back.
		camHeight += _cameraHeightTrackModCurrent * 0.25f;
		
		rearDist += _cameraRearTrackModCurrent * 0.5f;
		
		rearDist += _cameraHeightAdjustCurrent * 1.25f;
		
		//do camera rumble
		_camRumbleSin += (0.5f + (Random.value * Random.value * Random.value) * 3.5f);
		
		
		// Small random jitter plus a drift-scaled vertical sine. It is scaled by frame time and
		// cut to 20%.
		Vector3 camRumbleOffset = new Vector3(MathLib.rsplit * 0.005f, MathLib.rsplit * 0.005f + Mathf.Sin(_camRumbleSin * 0.75f)*0.05f * tDp, MathLib.rsplit * 0.005f) * MGTime.deltaP;
		
		camRumbleOffset *= 0.2f;

		//
		
		camRumbleOffset.y += Mathf.Sin(_camShakeVerticalSin) * _camShakeVerticalAmp;
		
		//add to the camera angle
		if (getPlayerDist() > 0)
		{
			float tSidePercentage = 0;
			
			// The side offset follows the turn only while the drift ratio is over 0.05, and
			// otherwise eases back to 0.
			if (Mathf.Abs(tDp) > 0.05f)
			{
				tSidePercentage = 1;
			}
			
			_camSide += ((_inputTurn * tSidePercentage) - _camSide) * MGTime.delta10 * 0.5f;
		}
		
		if (snap)
		{
			_camSide = 0;
		}

		_camSideVec = Vector3.zero;
		
		float carRearRadians = MathLib.getXZVec3DiffRadians(_playerCar.transform.position, _playerCar.transform.position -_playerCar.transform.forward * 50);

		// Yaw of the car's last-frame movement.
		float moveRearRadians = MathLib.getXZVec3DiffRadians(_camTargetDiff, Vector3.zero);
		
		//dampen this number over time
		float xzVel = _camTargetDiffSmooth.magnitude/2;

		if (snap)
		{
			camRadianCurrent = carRearRadians;
		}

		if (Screen.width > Screen.height)
		{
			// Landscape screens pull the camera a third further back.
			rearDist *= 1.33f;
		}

		Vector3 tVec = MathLib.radiansToXZVector3(camRadianCurrent, rearDist) + new Vector3(0,camHeight,0);
		
		
		// Strong shakes also roll the camera by up to 4 degrees each frame.
		if (_camShakeAmp > 0.25f)
		{
			_easedTilt += Mathf.Sin(_camShakeSin) * 4;
		}
		
		
		//make the camera shake / offset
		Vector3 tOffset = new Vector3(Mathf.Sin(_camShakeSin) * _camShakeAmp * 0.2f, Mathf.Sin(_camShakeSin) * _camShakeAmp, Mathf.Sin(_camShakeSin) * _camShakeAmp * 0.2f);

		_camLoc = _playerCar.transform.position + tVec + _camSideVec + tOffset * 0.5f;
		
		if (Screen.width > Screen.height)
		{
			_camLoc.y -= 0.75f;
			lookHeight += 0.75f;
		}
		
		// Scaled by 6 so the smoothed motion is large enough to steer the camera yaw.
		_camTargetDiff = (_playerCar.transform.position - _camTargetLast) * 6;

		_camTargetDiffSmooth += (_camTargetDiff - _camTargetDiffSmooth) * (MGTime.deltaP);
		
		if (snap)
		{
			_camTargetDiffSmooth = _camTargetDiff;
		}

		xzVel *= xzVel;

		if (xzVel > 0.5f)
		{
			xzVel = 0.5f;
		}

		// Each call the yaw turns 20% toward directly behind the car. It also turns toward the
		// direction of travel, weighted by the squared speed and _easedSpeed, so fast slides swing
		// the camera.
		camRadianCurrent -= MathLib.getShortestAngleDiff(camRadianCurrent, moveRearRadians) * 0.2f * xzVel * _easedSpeed;
		camRadianCurrent -= MathLib.getShortestAngleDiff(camRadianCurrent, carRearRadians) * 0.2f;

		
		// Before the first touch the car cannot drift and the camera has no rumble.
		if (!_firstTouch)
		{
			_playerCar.drift = 0;
			camRumbleOffset = Vector3.zero;
		}
		
		gameCamera.transform.position += (_camLoc + camRumbleOffset * 0.25f * (_playerCar.drift / 10) - gameCamera.transform.position) * percentageAffect;
		
		// The rotation is worked out with LookAt and then only partly applied, turning
		// percentageAffect of the angle toward a point 2.5 units ahead of the car.
		Quaternion beginCamRot = gameCamera.transform.rotation;
		
		gameCamera.transform.LookAt(_playerCar.transform.position + new Vector3(0, lookHeight, 0)
									+ _camSideVec
									+ camRumbleOffset * 0.25f * (_playerCar.drift / 10)
									+ _playerCar.transform.forward * 2.5f);
							
		Quaternion endCamRot = gameCamera.transform.rotation;
							
		gameCamera.transform.rotation = Quaternion.RotateTowards(beginCamRot, endCamRot, Quaternion.Angle(endCamRot, beginCamRot) * percentageAffect);
		
		// Roll eases 20% per call toward the side offset times _camTilt times 0.25.
		_easedTilt += ((_camSide * _camTilt * 0.25f) - _easedTilt) * 0.2f;
											
		if (snap)
		{
			_easedTilt = 0;
		}
		
		gameCamera.transform.localRotation = Quaternion.Euler(new Vector3(gameCamera.transform.localRotation.eulerAngles.x,
																	gameCamera.transform.localRotation.eulerAngles.y,
																	gameCamera.transform.localRotation.eulerAngles.z + _easedTilt));
																	
		if (snap)
		{
			Debug.Log("snap camera");
			gameCamera.transform.localRotation = endCamRot;
			gameCamera.transform.position = _camLoc;
			

		}
			
		// A 1.78 portrait ratio gives about 102.7 degrees. A 0.5625 landscape ratio gives 73.5,
		// cut to 66.15 below.
		gameCamera.fieldOfView = 60 + 24 * _camFOVMOdifier;
		
		if (Screen.width > Screen.height)
		{
			gameCamera.fieldOfView *= 0.9f;
		}

		_camTargetLast = _playerCar.transform.position;
	}
	
	
	void updateCameraIntro()
	{
		// 0 at the intro start z of -250, rising to 1 at z 0.
		float tNearCam = Mathf.Clamp(((_playerCar.z + 250) / 250), 0, 1);
		
		
		// Only raises the base height, so the chase camera takes over at least this high.
		if (_baseCamHeight < 0.75f + (1 * tNearCam))
		{
			_baseCamHeight= 0.75f + (1 * tNearCam);
		}

		

		float camRumbleOffset = Mathf.Sin(_camShakeVerticalSin) * _camShakeVerticalAmp;
		// A fixed trackside position 5 units to the left of the origin, rising from 0.75 to 1.75
		// as the car nears.
		gameCamera.transform.position = new Vector3(-5,0.75f + (1 * tNearCam) + camRumbleOffset,0);
		
		
		gameCamera.transform.LookAt(_playerCar.transform.position + new Vector3(0, 0.5f * tNearCam, 0));
		
		MGTools.rotateObjTowardsObj(gameCamera.gameObject, _playerCar.gameObject, 0.75f);
		
		gameCamera.fieldOfView = 60 + 24 * _camFOVMOdifier;
	}
	
	/// <summary>
	/// Fixed shot behind and to the left of the car at 60 degrees.
	/// </summary>
	void updateCameraTrailer1()
	{
		gameCamera.transform.position = _playerCar.transform.position - _playerCar.transform.right * 2.3f + new Vector3(0,0.45f,0) - _playerCar.transform.forward * 3.1f;
		
		gameCamera.transform.rotation = _playerCar.transform.rotation;
		
		MGTools.rotateObjTowardsObj(gameCamera.gameObject, _playerCar.gameObject, 0.75f);
	
		gameCamera.fieldOfView = 60;
	}

	/// <summary>
	/// Shot from ahead and to the left, led by the car's velocity. The lead shrinks as drift nears
	/// 40.
	/// </summary>
	void updateCameraTrailer2()
	{
		
		float tCamChange = Mathf.Clamp((_playerCar.drift / 40), 0, 1);
		gameCamera.transform.position = _playerCar.transform.position - _playerCar.transform.right * 3.5f + new Vector3(0,0.45f,0) + _playerCar.transform.forward * 6.1f + _playerCar.velocity * (2.5f - tCamChange);
		gameCamera.transform.rotation = _playerCar.transform.rotation;
		MGTools.rotateObjTowardsObj(gameCamera.gameObject, _playerCar.gameObject, 0.9f);
		gameCamera.fieldOfView = 71;
	}
	
	/// <summary>
	/// High corner shot that drops by up to 3 units with drift.
	/// </summary>
	void updateCameraTrailer3()
	{
		float tCamChange = Mathf.Clamp((_playerCar.drift / 40), 0, 1);
		
		gameCamera.transform.position = _playerCar.transform.position +  _playerCar.transform.right * 10 + new Vector3(0, 10 - tCamChange * 3, 0) + _playerCar.transform.forward * 10;
		gameCamera.transform.LookAt(_playerCar.transform.position);
		gameCamera.fieldOfView = 45;
	}
	
	/// <summary>
	/// Low shot over the right shoulder that moves inward with drift.
	/// </summary>
	void updateCameraTrailer4()
	{
		float tCamChange = Mathf.Clamp((_playerCar.drift / 40), 0, 1);
		gameCamera.transform.position = _playerCar.transform.position + _playerCar.transform.right * (4 - tCamChange * 1.25f) + new Vector3(0, 2, 0) - _playerCar.transform.forward * 2.5f;
		gameCamera.transform.rotation = _playerCar.transform.rotation;
		MGTools.rotateObjTowardsObj(gameCamera.gameObject, _playerCar.gameObject, 0.94f);
		gameCamera.fieldOfView = 60;
	}
	
	/// <summary>
	/// Shot just in front of the car, led by four times its velocity.
	/// </summary>
	void updateCameraTrailer5()
	{
		gameCamera.transform.position = _playerCar.transform.position + new Vector3(0, 0.75f, 0) + _playerCar.transform.forward * 2 + _playerCar.velocity * 4;
		MGTools.rotateObjTowardsObj(gameCamera.gameObject, _playerCar.gameObject, 0.2f);
		gameCamera.fieldOfView = 60;
	}
	
	/// <summary>
	/// Saves the new phase and restarts the on-track count. The 3.5 second success timer holds off
	/// the next check.
	/// </summary>
	void incrementTutorial()
	{
		tutorialSuccessTimer = 3.5f;
		tutorialPhase ++;
		_onTrackTimer = 0;
		
		MGLocalStorage.setInt("tutorialPhase", tutorialPhase);
	}
	
	public void skipFirstTouch()
	{
		_firstTouch = true;
	}
	
	public int tutorialSecondsRemaining
	{
		// Truncated to whole seconds, and can be negative once the timer passes the maximum.
		get { return (int)(_tutorial_onTrackTimeMax - _onTrackTimer);}
	}
	
	public float getReplayTime()
	{
		return _replayTime;
	}
	
	/// <summary>
	/// Shows the replay at position inP, from 0 (oldest snapshot) to 1 (the crash). The replay car
	/// is built once and reused.
	/// </summary>
	public void setReplayPoint(float inP)
	{
		_replayTime = inP * 3f;
		
		_currentMode = ENGINE_MODE.replay;
		_replayMode = true;
		
		if (mechanicalGibs != null)
		{
			Destroy(mechanicalGibs);
		}
		
		
		
		if (_replayCar == null)
		{
			
			Transform carToBuild = null;
			if (GE_Assets.instance.loadedCars.ContainsKey(GE_GameSettings.selectedCar))
			{
				carToBuild = GE_Assets.instance.loadedCars[GE_GameSettings.selectedCar].transform;
			}

			if (carToBuild == null)
			{
				carToBuild = GE_Assets.instance.defaultCar;
			}

			_replayCar = createObj<GE_PlayerCar>(carToBuild);
			_replayCar.replayMode = true;
			
		}


		// With 180 snapshots and inP 0.5, the index is floor(179 * 0.5), which is 89.
		int index = Mathf.FloorToInt((_frameSnapshots.Count - 1) * inP);

		if (index < 0)
		{
			index = 0;
		}

		if (index > _frameSnapshots.Count - 1)
		{
			index = _frameSnapshots.Count - 1;
		}

		// Converts the index to a frame id counted back from the crash. In that example it is the
		// crash frame minus 91.
		int replayFrame = _crashFrameID - (_frameSnapshots.Count - index);
		
		foreach (GE_SkidLine skid in _inheritedSkids)
		{
			if (skid != null)
			{
				// Skids that started after this frame are hidden. Older ones are redrawn with only
				// the points laid down up to this frame.
				int offset = replayFrame - skid.startingFrameID;
				
				if (offset < 0)
				{
					skid.gameObject.SetActive(false);
				}
				else
				{
					skid.gameObject.SetActive(true);
					if (skid.numPoints > offset)
					{
						skid.rebuild(offset + 1);
					}
				}
			}
			
		}
		
		// Restores smoke to the matching recorded state.
		_smokePool.restoreSnapshotState(inP);

		_replayCar.inerPivot.transform.localRotation = Quaternion.Euler(new Vector3(0,0, _frameSnapshots[index].carLean));

		_replayCar.transform.position = _frameSnapshots[index].carPosition;
		_replayCar.transform.rotation = _frameSnapshots[index].carRotation;
		
		replayOrbitAdjust += (replayOrbitAdjustTarget - replayOrbitAdjust) * MGTime.delta10;
		
		replayCamHeightAdjust += (replayCamHeightAdjustTarget - replayCamHeightAdjust) * MGTime.delta10;
		
		//
		
		_replayCameraOrbitParent.transform.position = _replayCar.transform.position;
		
		gameCamera.fieldOfView = 80 - replayCamZoomAdjust * 35 - (Screen.width > Screen.height ? 12f : 0);
		gameCamera.transform.position = _frameSnapshots[index].camPosition + new Vector3(0, replayCamHeightAdjust * 10, 0);
		
		// The camera is moved 1.5 units along the car's forward, then put back at its original
		// distance, so it swings around the car instead of getting closer.
		float tVecMag = (gameCamera.transform.position - _replayCar.transform.position).magnitude;
			
		gameCamera.transform.position += _replayCar.transform.forward * 1.5f;
		
		
		gameCamera.transform.position = _replayCar.transform.position + (gameCamera.transform.position - _replayCar.transform.position).normalized * tVecMag;
		
		// Keeps the replay camera at least 0.5 units high.
		if (gameCamera.transform.position.y < 0.5f)
		{
			gameCamera.transform.position = new Vector3(gameCamera.transform.position.x, 0.5f, gameCamera.transform.position.z);
		}
		
		
		_replayCameraOrbitParent.transform.rotation = Quaternion.identity;
		
		// Setting parent keeps the world position, so rotating the pivot and then reparenting to
		// the engine moves the camera around the car by replayOrbitAdjust turns.
		gameCamera.transform.parent = _replayCameraOrbitParent.transform;
		
		_replayCameraOrbitParent.transform.rotation = Quaternion.Euler(new Vector3(0, replayOrbitAdjust * 360, 0));
		
		gameCamera.transform.parent = transform;
		
		gameCamera.transform.transform.LookAt(_frameSnapshots[index].camLookPoint + new Vector3(0,0.15f - replayCamHeightAdjust*1.5f,0));
		
		_replayCar.SetWheelRotation(_frameSnapshots[index].fWheelRotation);
	}

	public void setGameoverUI()
	{
		
		_setGameoverUI = true;
		
		// A car unlocked this run takes priority. Its notification is shown instead of game over
		// and the flag is cleared.
		if (!string.IsNullOrEmpty(GE_GameSettings.hiddenCarJustUnlocked))
		{

			for (int i = 0; i < Data.Cars.Length; i++)
			{
				if (Data.Cars[i].specialUnlockID == GE_GameSettings.hiddenCarJustUnlocked)
				{
                    MGMenuSystem.instance.openUIScreen<UI_Screen_Notification>("");

                    UI_Screen_Notification.instance.createCarNotification(GE_Assets.instance.LoadSingleCar(Data.Cars[i].prefabName));

                    GE_GameSettings.hiddenCarJustUnlocked = string.Empty;
					
					return;
				}
			}
		}

        // When this check returns true, nothing more is shown.
        if (GE_GameSettings.CheckIsLevelUnlocked())
        {
            return;
        }

        bool specialOffer = false;

		Debug.Log("Adverts conditions: " + GE_Advertising.Instance.canShowRewardVideo + 
			" / " + NetChecker.Instance.isNetVerified() +
			" / " + specialOffer + " / " + (getNumCoinsTotal() >= 5));
		
		
		// Fixed tracks go straight to game over and ask for an ad on restart.
		if (currentLevel.fixedTrack)
		{
			_showAdOnRestart = true;
			
			MGMenuSystem.instance.openUIScreen<UI_Screen_Gameover>("");
		}
		else
		{
			

			
			if (GE_Advertising.Instance.canShowRewardVideo || specialOffer)
			{
				
				// Offers double coins when the run earned 5 or more coins, or any coins after more
				// than 3 runs without an offer. Accepting the offer skips the ad on restart.
				if (getNumCoinsTotal() >= 5 || (GE_GameSettings.runsBetweenDoubleCoinOffer > 3 && getNumCoinsTotal() > 0))
				{
					MGMenuSystem.instance.openUIScreen<UI_Screen_DoubleCoins>("");
					GE_GameSettings.runsBetweenDoubleCoinOffer = 0;
					_showAdOnRestart = false;
				}
				else
				{
					GE_GameSettings.runsBetweenDoubleCoinOffer ++;
                    GE_GameSettings.currentNumAdlessRaces++;

                    // Runs over a raw 1500 by players who have never used replay prompt the replay
                    // screen on the third race in a row without one. Until then they only count
                    // up.
                    if (_distanceReached > 1500 && MGLocalStorage.getInt("hasUsedReplay", 0) == 0)
					{
						int numRacesWithoutSharing = MGLocalStorage.getInt("numRacesWithoutSharing",0);
						
						if (numRacesWithoutSharing > 2)
						{
							MGMenuSystem.instance.openUIScreen<UI_Screen_Replay>("");
							_showAdOnRestart = true;
							return;
						}
						else
						{
							MGLocalStorage.setInt("numRacesWithoutSharing",
												numRacesWithoutSharing + 1);
						}
					}
					
					MGMenuSystem.instance.openUIScreen<UI_Screen_Gameover>("");

					GE_GameSettings.runsBetweenDoubleCoinOffer ++;
					_showAdOnRestart = true;
					
				}
				
			}
			else
			{
				
				GE_GameSettings.runsBetweenDoubleCoinOffer ++;

				GE_GameSettings.currentNumAdlessRaces++;

				if (_distanceReached > 1500 && MGLocalStorage.getInt("hasUsedReplay", 0) == 0)
				{
					int numRacesWithoutSharing = MGLocalStorage.getInt("numRacesWithoutSharing",0);
					
					if (numRacesWithoutSharing > 2)
					{
						MGMenuSystem.instance.openUIScreen<UI_Screen_Replay>("");
						_showAdOnRestart = true;
									
						return;
					}
					else
					{
						MGLocalStorage.setInt("numRacesWithoutSharing",
												numRacesWithoutSharing + 1);
					}
				}
				

				MGMenuSystem.instance.openUIScreen<UI_Screen_Gameover>("");

				
				GE_GameSettings.runsBetweenDoubleCoinOffer ++;
				_showAdOnRestart = true;
			}
		}
		
		// Checked last, so it can still ask for an ad on restart. Early returns above skip it.
		if (CheckConditionsForInterstitial() || specialOffer)
		{
			_showAdOnRestart = true;
		}
		
		
	}
	
	float _restoreFocusTimer;
	
	
	private bool _restoringFromLostFocus;
	
	/// <summary>
	/// Length of the countdown. 1.5 seconds over three digits gives 0.5 seconds per digit.
	/// </summary>
	private float _restoreDuation = 1.5f;
	
	private int _displayedRestoreIndex;

	public override void Update()
    {
		// The right-bracket key pushes the on-track timer past any tutorial requirement.
		if (Input.GetKeyDown(KeyCode.RightBracket))
		{
			_onTrackTimer = 50000;
		}
		
		// The frame counter wraps to 0 after ten million.
		_frameID ++;
		
		if (_frameID > 10000000)
		{
			_frameID = 0;
		}

		_camShakeVerticalSin += _camShakeVerticalFreq;

		if (_camShakeVerticalSin > 100000f)
		{
			_camShakeVerticalSin = 0;
		}

		_camShakeVerticalAmp *= 0.7f;

		if (_camShakeVerticalAmp < 0.05f)
		{
			_camShakeVerticalAmp = 0;
		}

		// Both timers start only once the player has touched.
		if (_firstTouch)
		{
			_generalGameTimer += MGTime.deltaTime;
		}
		
		if (_firstTouch)
		{
			_raceTimer += MGTime.deltaTime;
		}

		// The R key records a run of distance 0, which also counts a death.
		if (Input.GetKeyDown(KeyCode.R))
		{
			setDistanceRecord(0, true);
		}

        // Fades the engine sound by 0.01 per frame once gameplay starts. From full volume it stops
        // after about 96 frames.
        if (engineMode == ENGINE_MODE.gameplay && _engineAudio != null)
        {
            _engineAudio.volume -= 0.01f;
            if (_engineAudio.volume < 0.05f && _engineAudio.isPlaying)
            {
                _engineAudio.Stop();
            }
        }

        if (_restoringFromLostFocus && engineMode == ENGINE_MODE.gameplay)
        {
			if (_playerCar != null)
			{
				// Time nearly stops while the car waits for the countdown. The countdown itself
				// runs on unscaled time.
				Time.timeScale = 0.001f;
			}
			
			// The first frame is forced to index 0; setFocusLossRestore clears the shown index so
			// the count starts at "3".
			int countIndex = _restoreFocusTimer != 0 ? (int)(_restoreFocusTimer / _restoreDuation * 3) : 0;
			
			// The text is rebuilt only when the digit changes and the gameplay screen is current.
			if (_displayedRestoreIndex != countIndex &&
				MGMenuSystem.instance.getCurrentScreen() == UI_Screen_Gameplay.instance)
			{
				if (UI_Screen_Gameplay.instance.restoreFocusCountInTimer != null)
				{
					UI_Screen_Gameplay.instance.restoreFocusCountInTimer.destruct();
				}
				
				UI_Screen_Thumbdrift_Base.animatedUIEnabledOnNewObjects = false;
				
				// At 0.6 seconds the index is int(0.6 / 1.5 * 3), which is 1 and shows "2". From
				// 1.5 seconds the index is 3 and shows "DRIVE".
				switch(countIndex)
				{
					case 0 :
						UI_Screen_Gameplay.instance.restoreFocusCountInTimer = UI_Screen_Gameplay.instance.createText("3", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.currentFont, 164);
						break;
						
					case 1 :
						UI_Screen_Gameplay.instance.restoreFocusCountInTimer = UI_Screen_Gameplay.instance.createText("2", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.currentFont, 164);
						break;
						
					case 2 :
						UI_Screen_Gameplay.instance.restoreFocusCountInTimer = UI_Screen_Gameplay.instance.createText("1", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.currentFont, 164);
						break;
						
					default :
						UI_Screen_Gameplay.instance.restoreFocusCountInTimer = UI_Screen_Gameplay.instance.createText("DRIVE", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.currentFont, 164);
						break;
				}
				
				UI_Screen_Thumbdrift_Base.animatedUIEnabledOnNewObjects = true;
				
				UI_Screen_Gameplay.instance.restoreFocusCountInTimer.x = 0;
				UI_Screen_Gameplay.instance.restoreFocusCountInTimer.y = 100;
				
				_displayedRestoreIndex = countIndex;
			}
			
			_restoreFocusTimer += MGTime.deltaTimeUnscaled;
			
			// The freeze ends after 2 unscaled seconds. The timescale easing below then restores
			// speed.
			if (_restoreFocusTimer > 2)
			{
				_restoringFromLostFocus = false;
				_restoreFocusTimer = 0;
			}
			
		}
        else
        {
			if (UI_Screen_Gameplay.instance.restoreFocusCountInTimer != null)
			{
				UI_Screen_Gameplay.instance.restoreFocusCountInTimer.destruct();
			}
			
			

            if (!followRagdollOnDeath && !isPaused)
            {
                // Outside the focus freeze, timescale eases back 5% per frame toward 1 and snaps
                // at 0.99, so any slow-motion ends smoothly; a pause holds until resumed. A ragdoll
                // death leaves it to UpdateRagdollCamera.
                Time.timeScale += (1 - Time.timeScale) * 0.05f;
                if (Time.timeScale > 0.99f)
                {
                    Time.timeScale = 1;
                }
            }
        }
		
		forwardCamDP = Vector3.Dot(gameCamera.transform.forward, Vector3.forward);
		
		//

		if (doMissions)
		{
			GE_GameSettings.checkMissionParams_distance(_distanceReached);
		}
		
		// Every 5000 raw units, or 500 displayed, adds 50 coins. A distance of 5001 pays once and
		// moves the mark to 5000.
		if (_distanceReached - _distanceBonusMod > 5000)
		{
			_distanceBonusMod += 5000;
			_numCoinsCollected += 50;
			UI_Screen_Gameplay.instance.showDistanceBonus((int)_distanceReached, 50);
		}

		if (_carIsDead && !_setGameoverUI)
		{
			_deadTimer += MGTime.deltaTime;
            // The ragdoll camera gets 5 seconds before game over, and the normal crash camera gets
            // 3.
            if ((!followRagdollOnDeath && _deadTimer > 3.0f) || (followRagdollOnDeath && _deadTimer > 5))
            {
                
				// A tutorial crash reloads the tutorial instead of showing game over.
				if (currentLevel.GetType() == typeof(GE_Tutorial))
				{
                    GE_Main.instance.closeGame(false, true);

                    GE_Main.instance.startLevel(Data.Tracks.tutorial);
					
					
					return;
				}

                setGameoverUI();
            }
        }

		if (_playerCar != null)
		{
			
			_smokePool.addSnapshot();
			
			// Rolling buffer of 180 frames. Once it is full, the oldest snapshot object is moved
			// to the end and overwritten, so no new objects are made.
			if (_frameSnapshots.Count < 180)
			{
				FrameSnapshot tSnap = new FrameSnapshot();
				_frameSnapshots.Add(tSnap);
			}
			else
			{
				FrameSnapshot tSnap = _frameSnapshots[0];
				_frameSnapshots.RemoveAt(0);
				_frameSnapshots.Add(tSnap);
			}
			
			if (_frameSnapshots.Count > 0)
			{
				_frameSnapshots[_frameSnapshots.Count-1].carPosition = _playerCar.transform.position;
				_frameSnapshots[_frameSnapshots.Count-1].carLean = _playerCar.inerPivot.transform.localRotation.eulerAngles.z;
				
				_frameSnapshots[_frameSnapshots.Count-1].carRotation = _playerCar.transform.rotation;
				
				_frameSnapshots[_frameSnapshots.Count-1].camPosition = gameCamera.transform.position;

				_frameSnapshots[_frameSnapshots.Count-1].camLookPoint = _playerCar.transform.position;
				
				_frameSnapshots[_frameSnapshots.Count-1].fWheelRotation = _playerCar.w_model_fl.transform.rotation;
			}
		}
	
		// When the combo window lapses the combo resets, and the count is shown only while it is
		// above 1.
		_comboTimer -= MGTime.deltaTime;
		
		if (_comboTimer < 0)
		{
			_coinCombo = 0;
		}

		if (_coinCombo > 1)
		{
			UI_Screen_Gameplay.instance.showCoinCombo(_coinCombo);
		}

		if (_playerCar != null)
		{
			
			_replayCameraOrbitParent.transform.position = _playerCar.transform.position;
			
			// Passes the car's x to shaders through a global float.
			Shader.SetGlobalFloat("_SUN_OFFSET_X", _playerCar.x );
			
			// Plays the music once, one second after the first touch following a respawn.
			if (_musicRestartBackupTrigger && _firstTouch)
			{
				_musicRestartTimer += MGTime.deltaTime;
				
				//
				
				if (_musicRestartTimer > 1)
				{
					_musicRestartBackupTrigger = false;
					
					Debug.Log("backup music trigger");
					
					playMusic();
				}
			}
			
			//check if on track
			if (isOnTrack && !_playerCar.suspended)
			{
				// Only counts while on the road and not suspended. Any break resets the count to
				// 0.
				_onTrackTimer += MGTime.deltaTime;
				
				if (doMissions)
				{
					GE_GameSettings.checkMissionParams_onTrackTime(_onTrackTimer);
				}
			}
			else
			{
				// Makes sure the tutorial needs at least 6 seconds of unbroken road driving.
				if (tutorialSecondsRemaining < 6)
				{
					_tutorial_onTrackTimeMax = 6;
				}
				_onTrackTimer = 0;
			}
			
		
			if (isTutorial)
			{
				tutorialSuccessTimer -= MGTime.deltaTime;
			
				//
				
				switch (tutorialPhase)
				{
					case 0 :
						// Phase 0 advances once the success delay has run out and the on-track
						// time passes the requirement.
						if (tutorialSuccessTimer < 0 && _onTrackTimer > _tutorial_onTrackTimeMax)
						{
							incrementTutorial();
						}
					break;
						
					default :
						// Every later phase counts as a win. The car becomes invincible and the
						// session closes after 3 seconds.
						UI_Screen_Gameplay.instance.tutorialWon();
						
						_playerCar.invincible = true;
						
						_tutorialEndTimer += MGTime.deltaTime;
						
						if (_tutorialEndTimer > 3)
						{
							_playerCar.StopScreech();
							
							GE_GameSettings.runsSinceAutoSwitch = -1;
							
							GE_Analytics.BeatTutorial(totalLevelSeconds);
							
							GE_GameSettings.hasPlayedTutorial = true;
							
							//
							
							GE_Main.instance.closeGame(true, true);
							
						}
						break;
				}
			}
			
			// While paused, steering, movement and the road check are skipped.
			if (engineMode != ENGINE_MODE.paused)
			{
				//
					
				
				if (touchEngaged || _keySteer != 0)
				{
						// Outside gameplay the turn is cleared, so intro input cannot steer.
						if (engineMode != ENGINE_MODE.gameplay)
						{
							_inputTurn = 0;
						}
						
						if (cameraMode == 0 && _conformCarToCameraRotation && engineMode == ENGINE_MODE.gameplay)
						{
							_playerCar.transform.rotation = Quaternion.Euler(new Vector3(0,gameCamera.transform.eulerAngles.y,0));
						}
						
						// Slower cars turn less. A speed modifier of 0.6 scales the turn by 0.8.
						_inputTurn *= _playerCar.speedModifier + (1-_playerCar.speedModifier) * 0.5f;
						
						// The yaw is 8.5 degrees per unit of turn, scaled by time. The 0.05 floor
						// keeps a little steering even when time is nearly stopped.
						_playerCar.transform.Rotate(new Vector3(0,
											_inputTurn * 8.5f * 
											(Time.timeScale * 0.95f + 0.05f)
											, 0));
				}
				else
				{
					// With no input the turn decays toward 0, and the touch point returns to the
					// anchor by at most 10 units per frame.
					_inputTurn += (0 - _inputTurn) * MGTime.delta25;
					
					_steerPointCurrent = Mathf.MoveTowards(_steerPointCurrent, _steerPointAnchor, 10);
				}
				
				_playerCar.visible = true;
				
				if (_inputTurn != 0)
				{
					// A drift ratio over 0.1 while turning adds to drift time and its mission.
					float tDp = Mathf.Clamp((_playerCar.drift / 40), 0, 1);
					
					if (tDp > 0.1f)
					{
						_timeSpentDrifting += MGTime.deltaTime;
						
						if (doMissions)
						{
							GE_GameSettings.checkMissionParams_timeSpentDrifting(_timeSpentDrifting);
						}
					}
					
					float bodyRumble = MathLib.rsplit * 0.005f + Mathf.Sin(_camRumbleSin*2)*0.005f * (0.5f + tDp * 0.25f);
					
					
					float tSidePercentage = 0;
					
					if (Mathf.Abs(tDp) > 0.05f)
					{
						tSidePercentage = 1;
					}
					
					// Body lean follows the turn only while drifting over 0.05, scaled by the
					// car's own lean factor. The pivot also dips slightly and rumbles.
					_bodyLean += ((_inputTurn * 2.8f * _playerCar.bodyLean * tSidePercentage) - _bodyLean) * MGTime.delta10;
					
					
					_playerCar.inerPivot.transform.localRotation = Quaternion.Euler(new Vector3(0,0, _bodyLean));
					
					_playerCar.inerPivot.transform.localPosition = new Vector3(0, (tSidePercentage * Mathf.Abs(_inputTurn) * (-0.025f * _playerCar.bodyLean)) + bodyRumble, 0);
					
					
					
				}
				
				float xPointDelt = _steerPointCurrent - _steerPointAnchor;
				
				// Divides out the device's form-factor difference so the same physical swipe
				// steers the same amount.
				if (MGDeviceData.differenceFromNormalFormFactor != 0)
				{
					xPointDelt = xPointDelt / MGDeviceData.differenceFromNormalFormFactor;
				}
				
				if (engineMode != ENGINE_MODE.gameplay)
				{
					xPointDelt = 0;
				}
				
			
				// Pressing against the current direction clears the key value before adding, so
				// reversing is immediate.
				if (Input.GetKey(KeyCode.LeftArrow))
				{
					if (_keySteer > 0)
					{
						_keySteer = 0;
					}
					
					_keySteer -= 0.1f;
				}
				
				if (Input.GetKey(KeyCode.RightArrow))
				{
					if (_keySteer < 0)
					{
						_keySteer = 0;
					}
					
					_keySteer += 0.1f;
				}
				
				// A nonzero Horizontal axis replaces the arrow-key value.
				if (Input.GetAxis("Horizontal") != 0)
				{
					if (_keySteer < 0)
					{
						_keySteer = 0;
					}
					
					_keySteer = Input.GetAxis("Horizontal") * 1;
				}
				
				_inputTurn += _keySteer * 3f;
				
				_keySteer *= 0.9f;
				
				// A frame rate under 45 drops high quality to medium once. On medium it only marks
				// the switch as done.
				if (!qualitySwitched && !_carIsDead && MGTime.fps < 45)
				{
					if (GE_GameSettings.performanceLevel == GE_GameSettings.PERFORMANCE_HIGH)
					{
						qualitySwitched = true;
						
						if (GE_GameSettings.AutoSwitchPerformance(GE_GameSettings.PERFORMANCE_MED))
						{
							Debug.LogWarning("SWITCHED QUALITY DOWN");
							GE_GameSettings.runsSinceAutoSwitch = 0;
						}
					}
					else if (GE_GameSettings.performanceLevel == GE_GameSettings.PERFORMANCE_MED)
					{
						qualitySwitched = true;
					}
				}
				
				xPointDelt *= MGDeviceData.uiScale;
				
				// The swipe needed for a full turn is 100 divided by the steering sensitivity.
				// With a sensitivity of 2, a 30 unit swipe gives 0.6, which becomes a target turn
				// of 2.4.
				float inputTurnForce = Mathf.Clamp(Mathf.Abs(xPointDelt) / (100 / _playerCar.steerSensitivty), 0, 1);
				
				if (xPointDelt < 0)
				{
					inputTurnForce *= -1;
				}
				
				float val = (inputTurnForce * 4);
				
				// The turn moves (1 - inputEase) of the way toward the target. Its sign is flipped
				// so a rightward swipe gives a negative value unless axisFlip is negative.
				_inputTurn += (-val * axisFlip - _inputTurn) * (1 - inputEase);
				_inputTurn = Mathf.Clamp(_inputTurn, -3.4f, 3.4f);
				
				_inputTurnLatent += (_inputTurn - _inputTurnLatent) * MGTime.delta10 * 0.04f;
				
				// _easedSpeed eases toward 1 and scales how quickly velocity follows the desired
				// direction.
				_easedSpeed += (1 - _easedSpeed) * MGTime.delta10;
				
				float timeSpeedBoost = _raceTimer / GE_GameSettings.timeTilMaxSpeed;
				
				// Players with a longer distance record start faster. A record of 7500 gives 0.5,
				// and 12500 or more gives the full 1.
				float recordSpeedBoost = Mathf.Clamp((GE_GameSettings.getDistanceRecord(GE_Main.instance.currentLevel) - 2500) / 10000f, 0, 1);	//To 100m (*10) to 10000m (*10)
				
				if (GE_GameSettings.badRunCounter > 0 && GE_GameSettings.totalDistance < Data.Tracks.forest.unlockDistance*10)
				{
					// Early players on a bad streak get a smaller record boost. Dividing by a
					// counter of 2 halves it and then subtracts two speed steps.
					recordSpeedBoost = recordSpeedBoost / GE_GameSettings.badRunCounter  - GE_GameSettings.badRunCounter * GE_GameSettings.badRunSpeedStep; //A buff for the player on a roll to jump up in speed slightly.
				}
				
				// The race-time and record boosts add up, clamped between -1 +
				// badRunMinSpeedPercent and 1.
				timeSpeedBoost = Mathf.Clamp(timeSpeedBoost + recordSpeedBoost, -1 + GE_GameSettings.badRunMinSpeedPercent, 1);
				
				// Each value is interpolated between its begin and end figure by the clamped
				// boost.
				float current_speed_mod = speed_begin + (speed_end - speed_begin) * timeSpeedBoost;
				
				float current_grip_mod = grip_begin + (grip_end - grip_begin) * timeSpeedBoost;
				
				float current_slowdown_mod = slowdown_begin + (slowdown_end - slowdown_begin) * timeSpeedBoost;
				
				if (_firstTouch)
				{
					// Drift costs speed, with a floor of 0.5. A speed figure of 60 with drift 2
					// and slowdown 1 gives 54, times 0.0125 is 0.675, and the car's speed modifier
					// then scales that.
					_carSpeed = current_speed_mod;
									
					_carSpeed -= _playerCar.drift * current_slowdown_mod * 3f;
									
					if (_carSpeed < 0.5f)
					{
						_carSpeed = 0.5f;
					}
					
					_carSpeed *= 0.0125f;
					
					
					_carSpeed *= _playerCar.speedModifier;
					
					// A zero velocity gets a forward nudge so that normalising it below has a
					// direction.
					if (_playerCar.velocity == Vector3.zero)
					{
						_playerCar.velocity = new Vector3(0,0,1);
					}
					
					float tDriftMod = 0;
					
					
					// More drift weakens the pull toward the car's facing, down to 40%. A drift of
					// 1.5 leaves 50%.
					if (_playerCar.drift > 0)
					{
						tDriftMod = _playerCar.drift / 3;
					}
					
					if (tDriftMod > 0.6f)
					{
						tDriftMod = 0.6f;
					}

					tDriftMod = 1 - tDriftMod;
					
					// Holding a turn adds grip through the latent turn. Grip is capped at 0.5 and
					// then reduced for slower cars.
					current_grip_mod += Mathf.Abs(_inputTurnLatent) * _currentGameLevel.latentGripBoost;
					
					if (current_grip_mod > 0.5f)
					{
						current_grip_mod = 0.5f;
					}
					
					current_grip_mod *= _playerCar.speedModifier  + (1 - _playerCar.speedModifier)*0.33f;
					
					//
					Vector3 desiredDirection = (_playerCar.velocity.normalized + _playerCar.transform.forward * (current_grip_mod) * tDriftMod);
					
					// The desired direction blends the current heading with the car's forward,
					// weighted by grip. Velocity then eases toward it at the current speed.
					desiredDirection.Normalize();
					
					_playerCar.velocity += (desiredDirection * _carSpeed - _playerCar.velocity) * _easedSpeed * MGTime.deltaP * current_grip_mod;
					
					//
					if (!_playerCar.suspended)
					{
						// A suspended car keeps its velocity but does not move, and height is
						// pinned at 0.05.
						_playerCar.transform.position += _playerCar.velocity * MGTime.deltaP;
						_playerCar.y = 0.05f;
					}
					
					
					if (_currentGameLevel.closestTrackPiece != null && _currentGameLevel.closestTrackPiece.doOnTrackCheck && !_playerCar.suspended)
					{
						// Casts down from 100 units above the car onto the "road" layer to decide
						// whether it is on the track.
						Ray ray = new Ray(_playerCar.transform.position + new Vector3(0,100,0), -Vector3.up);
						RaycastHit hit;
					
						int targetingCast = (1 << LayerMask.NameToLayer("road"));
	
						if (Physics.Raycast(ray, out hit,10000,targetingCast))
						{
							isOnTrack = true;
						}
						else
						{
							isOnTrack = false;				
						}
					}
					else
					{
						isOnTrack = true;
					}
				}
			}
		}
		
		if (_playerCar != null)
		{
			if (!_replayMode && !followRagdollOnDeath)
			{
				_lastCameraPos = gameCamera.transform.position;
				
				// Modes above 5 wrap back to the chase camera.
				if (_cameraMode > 5)
				{
					_cameraMode = 0;
				}
				
				switch(_cameraMode)
				{
					
					case 0 :
					
					
					// In the intro the blend weight climbs from 0 at z -45 to 1 at z 45. At z 0 it
					// is 0.5.
					float tIntroActivator = _currentMode == ENGINE_MODE.intro ? Mathf.Clamp(((_playerCar.z + 45) / 90), 0, 1) : 1;
					
					_transitionSwapoverP += (tIntroActivator - _transitionSwapoverP) * MGTime.delta10;
					
					if (_currentMode == ENGINE_MODE.intro)
					{
						updateCameraIntro();
				
						// The intro shot is placed first, then the chase camera pulls it by the
						// squared blend weight. At a blend of 0.5 the camera moves a quarter of
						// the way.
						updateCamera(7,_baseCamHeight,1, false, _transitionSwapoverP * _transitionSwapoverP);
						
						// Passing z 45 starts gameplay and the music.
						if (_playerCar.z > 45)
						{
							_currentMode = ENGINE_MODE.gameplay;
							playMusic();
						}
						
						
					}
					else
					{
						_baseCamHeight += (gameplayCameraHeight - _baseCamHeight) * MGTime.delta10 * 0.25f;
						
						// Keeps blending from the intro shot until the swap is nearly complete.
						if (_transitionSwapoverP < 0.9999f)
						{
							updateCameraIntro();
							
							updateCamera(7,_baseCamHeight,1, false, _transitionSwapoverP * _transitionSwapoverP);
						}
						else
						{
							updateCamera(7,_baseCamHeight,1, false, 1);
						}	
					}
					//third person
					break;
					
					
					case 1 ://Trailer car in the middle
					
					updateCameraTrailer1();
					
					break;
					
					case 2 ://Trailer far rear car chase
					
					updateCameraTrailer2();
					
					break;
					
					case 3 ://Trailer over head corner
					
					updateCameraTrailer3();
					
					break;
					
					case 4 ://Close up over shoulder/ low and long lense
					
					
					updateCameraTrailer4();
					
					break;
					
					case 5 :
					updateCameraTrailer5();
					break;
				}
			}
		}
		else
		{
			if (!_replayMode && !followRagdollOnDeath)
			{
				// With no car, the camera drifts along its decaying crash vector and shakes.
				_camEaseOutVec *= 0.95f;
				
				gameCamera.transform.position += _camEaseOutVec * 0.75f;
				
				Vector3 tOffset = new Vector3(Mathf.Sin(_camShakeSin) * _camShakeAmp * 0.2f, Mathf.Sin(_camShakeSin) * _camShakeAmp, Mathf.Sin(_camShakeSin) * _camShakeAmp * 0.2f);
				
				gameCamera.transform.position += tOffset;
				
				Quaternion tSource = gameCamera.transform.rotation;
				
				gameCamera.transform.LookAt(_crashPosition + new Vector3(0,1.2f,0));
				
				Quaternion tDest = gameCamera.transform.rotation;
				
				
				// Turns 4% of the remaining angle per frame toward the crash point, or 50% when
				// the car is marked dead.
				float tUpdateRate = 0.04f;

				if (_playerCar.isDead)
				{
					tUpdateRate = 0.5f;
				}
				
				gameCamera.transform.rotation = Quaternion.RotateTowards(tSource, tDest, Quaternion.Angle(tDest, tSource) * tUpdateRate);
			}
			
			
		}

		// The shake decays by 0.925 per frame. Its phase advances faster while the shake is
		// strong.
		_camShakeAmp *= 0.925f;

		_camShakeSin += (0.4f + (Random.value) * 0.4f) * _camShakeAmp;

        _activeTouchID = -1;
		
		_tIDMagComp = 0;

		// Keeps the skybox in step with whichever camera mode ran this frame.
		skyboxCamera.fieldOfView = gameCamera.fieldOfView;
		
		base.Update();
    }
	public void ResetCameraToDefaultHeight()
	{
		gameplayCameraHeight = 6;
	}

	/// <summary>
	/// Runs after all Update calls, so the ragdoll camera overrides anything placed this frame.
	/// </summary>
	private void LateUpdate()
	{
		if (ragdoll != null || altRagdollCamFocus != null)
		{
			if (followRagdollOnDeath && !isPaused)
			{
				UpdateRagdollCamera();
			}
		}
	}

	#region Death Ragdoll

	private void UpdateRagdollCamera()
	{
		if(!ragdollTimerStarted)
		{
			ragdollStartTime = Time.unscaledTime;
			ragdollTimerStarted = true;
		}
		
		// Eases time toward 0.2 during the slow-motion window, measured in unscaled seconds. When
		// the window ends or is interrupted, it eases quickly back to 1.
		if (!interruptRagdollCam && isSlowmoRagdoll && Time.unscaledTime - ragdollStartTime < ragdollSlowDownTime)
		{
			Time.timeScale = Mathf.Lerp(Time.timeScale, 0.2f, Time.unscaledDeltaTime * 20);
		}
		else
		{
			Time.timeScale = Mathf.Lerp(Time.timeScale, 1f, Time.unscaledDeltaTime * 50);
		} 

        // Looks at the alternate focus if one is set, otherwise at the head once the ragdoll has
        // exploded, otherwise at the chest. Turning uses unscaled time so the camera keeps pace
        // during slow motion.
        if (altRagdollCamFocus != null)
        {
            Quaternion targetRot = Quaternion.LookRotation(altRagdollCamFocus.position - gameCamera.transform.position);
            gameCamera.transform.rotation = Quaternion.Slerp(gameCamera.transform.rotation, targetRot, Time.unscaledDeltaTime * ragdollLookDamping);
        }
        else if (ragdoll.hasExploded)
		{
            Quaternion targetRot = Quaternion.LookRotation(ragdoll.headRoot.position - gameCamera.transform.position);
            gameCamera.transform.rotation = Quaternion.Slerp(gameCamera.transform.rotation, targetRot, Time.unscaledDeltaTime * ragdollLookDamping);
        }
		else
		{
            Quaternion targetRot = Quaternion.LookRotation(ragdoll.chestRoot.position - gameCamera.transform.position);
            gameCamera.transform.rotation = Quaternion.Slerp(gameCamera.transform.rotation, targetRot, Time.unscaledDeltaTime * ragdollLookDamping);
        }

        // The field of view eases on scaled time, so it changes more slowly during slow motion.
        gameCamera.fieldOfView = Mathf.Lerp(gameCamera.fieldOfView, currentRagdollCamFOV, Time.deltaTime * 1f);
		
	}
	
	public void InterruptRagdollCam()
	{
		// Ends the ragdoll slow motion and opens the game-over flow straight away.
		interruptRagdollCam = true;
		
		setGameoverUI();
	}
	
	
	
	#endregion
	
	/// <summary>
	/// Set by setGameoverUI. restart then goes through TryInterstitialAd when it is true.
	/// </summary>
	private bool _showAdOnRestart;

	/// <summary>
	/// Logs the ad checks and then runs the follow-up action straight away.
	/// </summary>
	private void TryInterstitialAd(System.Action actionAfterInterstitialComplete)
	{
        Debug.LogWarning("WON'T SHOW INTERSTITIAL " + CheckConditionsForInterstitial() + " " + GE_Advertising.Instance.canShowInterstitial + " " + !GE_GameSettings.hasPurchasediAP("gopremium"));
		actionAfterInterstitialComplete();
	}
	
	/// <summary>
	/// The result ends true only when premium has not been bought, the ad-free race count has
	/// reached maxRacesBetweenAds, the time before the first ad has passed its minimum, and the run
	/// reached ten times minimumDistanceToShowAd.
	/// </summary>
	public bool CheckConditionsForInterstitial()
	{
		bool allReady = false;
		
		if (GE_GameSettings.hasPurchasediAP("gopremium"))
		{
			return false;
		}
		
		if (GE_Main.instance.timeTilFirstAd < GE_GameSettings.minimumMinutesToShowFirstAd * 60f)
		{
			allReady = false;
		}
		
		if (GE_Main.instance.timeSinceLastAd < (GE_GameSettings.minimumMinutesBetweenAds + GE_GameSettings.bonusAdFreeBuffer) * 60f)
		{
			allReady = false;
		}
		
		
		if (GE_GameSettings.currentNumAdlessRaces < GE_GameSettings.minimumRacesBetweenAds)
		{
			allReady = false;
		}
		
		if (!GE_GameSettings.useAds)
		{
			allReady = false;
		}
		
		if (GE_GameSettings.currentNumAdlessRaces >= GE_GameSettings.maxRacesBetweenAds)
		{
			if (GE_Main.instance.timeTilFirstAd >= GE_GameSettings.minimumMinutesToShowFirstAd * 60f)
			{
				allReady = true;
			}
		}
		
		if (_distanceReached < GE_GameSettings.minimumDistanceToShowAd*10f)
		{
			allReady = false;
		}

		return allReady;
	}

	public void SetRagdollCamFOV()
	{
        // Picks a random field of view between the two limits for the ragdoll camera to ease
        // toward.
        currentRagdollCamFOV = UnityEngine.Random.Range(minRagdollCamFOV, maxRagdollCamFOV);
	}
	
	///////
	
	private float _bodyLean;
}
