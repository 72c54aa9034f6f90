/*
 * Builds the main menu around a 3D car that slides into view. createScreenArrangement first
 * decides which car to show and asks GE_Assets to load any that are missing: a random owned car
 * when "Random" is selected, or the most-used and selected cars on a first visit. It then spawns a
 * copy of that car and adds the play button, an optional server bulletin and a row of navigation
 * buttons whose layout depends on orientation and device class. Update eases the car toward
 * carEndPos each frame, and the start button routes the player according to progress flags held in
 * local storage and GE_GameSettings.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using UnityEngine.UI;
using DataTypes;


public class UI_Screen_MainMenu : UI_Screen_Thumbdrift_Base 
{
	/// <summary>
	/// Base setup runs first, and then the screen turns off the open sound that base init may
	/// enable.
	/// </summary>
	public override void init()
	{
		base.init();
		
		triggerSoundOnOpen = false;
	}
	
#region - Overrides

	MGBaseObject _carCam;
	GE_PlayerCar car;
	/// <summary>
	/// Neither position is assigned before use here, so both start at Vector3.zero. carEndPos is
	/// replaced by the car's carMainMenuPosition when that is non-zero, and Update moves the car
	/// from its start toward it.
	/// </summary>
	Vector3 carStartPos;
	Vector3 carEndPos;
	
	protected override void createScreenArrangement()
	{
		base.createScreenArrangement();

		resetAnimationData();


		// Stays empty unless the Random branch picks a car, and the display choice further down
		// tests for that.
		string carToLoad = string.Empty;

		List<string> carIDsToLoad = new List<string> ();

		//Choose random car only in main menu as random option exists only there
		if (GE_GameSettings.selectedCar != null && GE_GameSettings.selectedCar == "Random") 
		{
			// Collects every owned car ID except the Random placeholder entry, since that entry is
			// an option and not a real model.
			List<string> randomCarComparison = new List<string> (); 
			List<string> ownedLoadedCars = new List<string> (); 

			//Add all owned cars to list for comparison
			for (int i = 0, imax = Data.Cars.Length; i < imax; i++) 
			{
				if (GE_GameSettings.isCarOwned(Data.Cars [i])) 
				{
					if (Data.Cars [i] != DCars.Random) 
					{
						randomCarComparison.Add (Data.Cars [i]);
					}
				}
			}

			// Becomes false only when an owned car is already loaded, which lets the menu show it
			// without starting a load.
			bool shouldLoadCars = true;

			//First add owned&loaded cars to new list for random pick
			if (randomCarComparison.Count > 0) {

				if (GE_Assets.instance.loadedCarsList.Count > 0) {
					foreach (var item in GE_Assets.instance.loadedCarsList) {
						// Keeps only the loaded cars that are also owned, so the random pick can
						// skip loading.
						if (randomCarComparison.IndexOf (item.carDataID) != -1) {
							ownedLoadedCars.Add (item.carDataID);
						}
					}
				}
				//Then pick up random car if it is one of loaded&unlocked cars
				if (ownedLoadedCars.Count > 0) {
					shouldLoadCars = false;
					
					carToLoad = MGTools.getRandomElementFromList (ownedLoadedCars);	
				} else {
					// If no owned car is loaded yet, one is picked from all owned cars and queued
					// for loading.
					carToLoad = MGTools.getRandomElementFromList (randomCarComparison);															
					carIDsToLoad.Add (carToLoad);	
				}
				
				
			} else {
				// With no owned cars, the first entry of Data.Cars is queued, but carToLoad stays
				// empty, so the display falls through to the selected or default car.
				carIDsToLoad.Add (Data.Cars [0]);
			}
			
			//Availability check ends here, if random wasn't found in owned cars
			//to fire load process if needed			
			if (shouldLoadCars) {
				//Loading random car

				GE_Assets.instance.LoadCars (false, carIDsToLoad);
			}
		} 
		//JUST BY LAUNCH / OR GOING THROUGH DIFFERENT GAME SCREENS
		else if(GE_Assets.instance.loadedCarsList.Count < 2 && !GE_Main.instance.hasVisitedMainMenu)
		{		
			// This runs while fewer than two cars are loaded and the menu has not been visited
			// yet. If the most-used and selected IDs match, the same ID is queued twice.
			if (GE_GameSettings.getMostUsedCar () != null) {
				carIDsToLoad.Add (GE_GameSettings.mostUsedCarID);
			}
			
			if (GE_GameSettings.selectedCar != null) {
				carIDsToLoad.Add (GE_GameSettings.selectedCar);
			}
			
			GE_Assets.instance.LoadCars (false, carIDsToLoad);

		} 



		
		// Setting this stops the first-visit load branch from running when the player comes back
		// to the menu.
		GE_Main.instance.hasVisitedMainMenu = true;
		
        // The music preference defaults to 1 (on) when it has never been saved; when it is off,
        // the volume is set to zero.
        if (MGLocalStorage.getInt("musicOn", 1) > 0)
        {
            MGSoundManager.instance.setMusic("td_menuloop", true);
            MGSoundManager.instance.ChangeMusicVolume(0.6f);
        }
        else
        {
            MGSoundManager.instance.ChangeMusicVolume(0f);
        }
			

		UI_Screen_Thumbdrift_Base.animatedUIEnabledOnNewObjects = true;

        _bgExposureMax = 0.5f;
		Transform carToDisplay;
		// Choice order: the random pick, then the selected car if loaded, then the asset default.
		if (GE_GameSettings.selectedCar == "Random" && carToLoad != string.Empty) 
		{
			carToDisplay = GE_Assets.instance.loadedCars [carToLoad].transform;
		} else if (GE_Assets.instance.loadedCars.ContainsKey (GE_GameSettings.selectedCar)) 
		{
			carToDisplay = GE_Assets.instance.loadedCars [GE_GameSettings.selectedCar].transform;
		} else 
		{
			carToDisplay = GE_Assets.instance.defaultCar;
		}

        // With no car to show, the rest of the layout is skipped and the player is sent to the car
        // selector.
        if (carToDisplay == null)
        {
            Debug.LogError("### selected car could not be found, returning to car selector");
            MGMenuSystem.instance.openUIScreen<UI_Screen_CarSelect>();
            return;
        }

		// Spawns a copy of the chosen car, turns its front-left wheel by -45 degrees and moves the
		// whole hierarchy to the carUI layer.
		car = createObj<GE_PlayerCar> (carToDisplay);
		car.w_model_fl_parent.transform.localEulerAngles = new Vector3(0,-45,0);
		MGTools.recursiveLayerChange(car.transform, "carUI");

		GE_InvisCollider invisibleCollider = car.gameObject.GetComponent<GE_InvisCollider>();
		// The GE_InvisCollider component is removed from the copy before it is used as a menu
		// prop.
		Destroy(invisibleCollider);
		
		car.isInUI = true;
		car.transform.localPosition = carStartPos;
		car.transform.localEulerAngles = new Vector3 (314f, 335f, 19f);
		// The transform is scaled 45 times and placed at carStartPos, and Update slides it from
		// there toward carEndPos.
		car.transform.localScale = Vector3.one * 45f;
		
		car.spinWheels = true;
		
		if (car.carMainMenuPosition != Vector3.zero)
		{
			carEndPos = car.carMainMenuPosition;	
		}
	
		if (car.showSmokeInMainMenu) {
			MGBaseObject smoke = createObj(GE_Assets.instance.uiSmokeParticles);
			
			// Parenting to the rear-left wheel places the smoke relative to that wheel.
			// Reparenting it to the wheel's parent afterwards keeps that spot but stops it
			// inheriting the wheel transform itself.
			smoke.transform.parent = car.w_model_rl.transform;
			
			smoke.transform.localPosition = new Vector3 (0,-0.15f,-0.1f);
			smoke.transform.localEulerAngles = new Vector3 (0,310,0);
			smoke.transform.localScale = Vector3.one;
			
			smoke.transform.parent = smoke.transform.parent.parent;
		}


		float yShift = -1130f;
		if (Screen.width > Screen.height)
		{
			float ratio = (Screen.height / (float)Screen.width);
			yShift *= ratio;
		}
		

		_carCam = createObj(GE_Assets.instance.carCam);
		_carCam.y = MGUIScreenBase.topBorder - 100f;


		
		Camera camCam = _carCam.GetComponent<Camera>();
		
		camCam.fieldOfView = 70f;	
		
		// Scaling factors: 0.75 on any phone, 1.25 on a landscape tablet and 1 on a portrait
		// tablet.
		float scalingVal = 1f;

		if(Screen.width> Screen.height){
			if(MGDeviceData.isTablet==false){
				scalingVal = 0.75f;
			}else{
				scalingVal = 1.25f;
			}
		}else{
			if(MGDeviceData.isTablet==false){
				scalingVal = 0.75f;
			}
		}

		// The bulletin shows only when the server supplies a non-empty title. After it is built,
		// the same two keys are blanked in local storage.
		if (MGServerData.instance.getString ("bulletinTitle", string.Empty) != string.Empty) 
		{
			MGBaseObject hslam = addHorizontalSlamItem("g256Square", new Vector3(0,MGUIScreenBase.topBorder -200f,-25f), -1f, 1f, false);

			MGMeshUtil.setMeshColor(hslam, new Color(0f, 0f, 0f, 0.5f),false);
			// Twice the screen width divided by the 256-unit square and doubled again. For
			// example, rightBorder 540 gives 1080 / 256 * 2 ≈ 8.44.
			hslam.sx = MGUIScreenBase.rightBorder* 2f / 256f * 2f;
			hslam.sy = 1f;
			hslam.z = -25f;

			// New objects are created without animated UI while the text is built, and the flag is
			// turned back on right after.
			UI_Screen_Thumbdrift_Base.animatedUIEnabledOnNewObjects = false;
			
			MGTextField textTitle = createText(MGServerData.instance.getString ("bulletinTitle", string.Empty),
			                                MGTextField.hAlign.left, MGTextField.vAlign.center,GE_Assets.instance.color_UI_beige,null, 48, 0f);
			Debug.Log("-hslam.w2: " + (-hslam.w2));
			textTitle.x = MGUIScreenBase.leftBorder + 25f;
			textTitle.y = MGUIScreenBase.topBorder - 210;

			textTitle.z = -30;


			MGTextField textBody = createText(MGServerData.instance.getString("bulletinBody", string.Empty),
			                           MGTextField.hAlign.left, MGTextField.vAlign.center,GE_Assets.instance.color_UI_beige,null, 36, MGUIScreenBase.rightBorder * 1.1f);
			textBody.x = MGUIScreenBase.leftBorder + 30f;
			// Puts the body's top edge 10 units below the title's bottom edge by subtracting both
			// half-heights.
			textBody.y = textTitle.y - textTitle.h2 - textBody.h2 - 10f;

			textBody.z = -35.0f;
			UI_Screen_Thumbdrift_Base.animatedUIEnabledOnNewObjects = true;

			MGLocalStorage.setString("bulletinTitle",string.Empty);
			MGLocalStorage.setString("bulletinBody", string.Empty);
		}


		// The play button is tilted 10 degrees, stretched three times wider, and given a 1.33
		// value for its interaction on all phases.
		MGBaseObject btnPlay = addHorizontalSlamItem("gBtnplayBase",new Vector3(0,-260,0),-1,1, false);
		btnPlay.rz = MathLib.degreesToRadians(10f);
		btnPlay.sx *= 3f;
		setObjectInteraction(btnPlay, handleStartBtn,MGUIInteraction.interactionPhase.all, 1.33f);


		MGBaseObject btnPlayIcon = createSprite ("gBtnPlayIcon");
		// The net result is y = -240, which sits the icon 20 units above the button base.
		btnPlayIcon.y = -250f;
		btnPlayIcon.y +=10f;

		MGBaseObject iconMainLogo = createSprite("gMainLogo");
		iconMainLogo.y = 140f;
		iconMainLogo.s = 0.75f;
		// Shifts the logo left by 130 scaled units, which is 97.5 at scale 0.75.
		iconMainLogo.x -= 130f*iconMainLogo.s;

		// Both layouts place the same four buttons; this one puts them 170 units up instead of 150
		// and adds two square buttons below them.
		if (GE_GameSettings.showFailyBrakesButton) {
			
			float distance = 170;
			
			MGButton btnTrophy = createButtonSprite ("gBtnTrophy", typeof(UI_Screen_GameSocial));

			btnTrophy.s = scalingVal * 0.75f;

			// Column at 20% of the screen width, with both terms scaled. For example, leftBorder
			// -540, rightBorder 540 and scalingVal 0.75 give -405 + 216 * 0.75 = -243.
			btnTrophy.x = MGUIScreenBase.leftBorder * scalingVal + ( (MGUIScreenBase.rightBorder - MGUIScreenBase.leftBorder)*0.2f ) * scalingVal;

			btnTrophy.y = MGUIScreenBase.bottomBorder + btnTrophy.h2 + distance;
			

			MGButton btnOptions = createButtonSprite ("gBtnCog", typeof(UI_Screen_Settings));
			
			btnOptions.s = scalingVal * 0.75f;
			
			btnOptions.x = MGUIScreenBase.leftBorder * scalingVal + ( (MGUIScreenBase.rightBorder - MGUIScreenBase.leftBorder)*0.4f ) * scalingVal;

			
			// Every button in the row uses btnTrophy.h2, so they all share one baseline.
			btnOptions.y = MGUIScreenBase.bottomBorder + btnTrophy.h2 + distance ;
			
			
			
			MGButton btnAbout = createButtonSprite ("gBtnAbout", typeof(UI_Screen_About));
			
			btnAbout.s = scalingVal * 0.75f;
			
			btnAbout.x = MGUIScreenBase.leftBorder * scalingVal + ( (MGUIScreenBase.rightBorder - MGUIScreenBase.leftBorder)*0.6f ) * scalingVal;
			

			
			btnAbout.y = MGUIScreenBase.bottomBorder + btnTrophy.h2 + distance;

			MGButton btnTutorial = createButtonSprite ("gBtnTrailer", handleTutorialClick);

			btnTutorial.s = scalingVal *.0001f;

			btnTutorial.x = MGUIScreenBase.leftBorder * scalingVal + ( (MGUIScreenBase.rightBorder - MGUIScreenBase.leftBorder)*0.8f ) * scalingVal;

			btnTutorial.y = MGUIScreenBase.bottomBorder + btnTrophy.h2 + distance;

			MGTextField.defaultFont = GE_Assets.instance.currentFont;

			/*Button to open other game */
			MGButton btnOtherGame = createButtonSprite("gSquareBtn", handleFailyBtnClick);
			btnOtherGame.y = MGUIScreenBase.bottomBorder + btnOtherGame.h2 ;
			MGBaseObject btnOtherGameIcon = createSprite("gBtnFailybrakes");
			// The icon is centred on the square button by parenting it at local (0, 0).
			btnOtherGameIcon.transform.SetParent(btnOtherGame.transform);
			btnOtherGameIcon.lx = 0;
			btnOtherGameIcon.ly = 0;

			

			btnOtherGame.s = 0.7f;
			// Lines the square button's right edge up with the cog button's right edge.
			btnOtherGame.x = btnOptions.x  + btnOptions.w2 - btnOtherGame.w2;

			MGButton btnViewMoreGames = createLabeledButtonSprite (GE_CopyDeck.ViewMoreCALVAVEXGames, "gSquareBtn", handleMoreGames);
			btnViewMoreGames.label.s = 0.8f;

            btnViewMoreGames.label.rz = 0;
	
			btnViewMoreGames.y = MGUIScreenBase.bottomBorder + btnViewMoreGames.h2;

			// Scales the label to fit within 80% of the button's size on each axis.
			ScaleTextFitObject (btnViewMoreGames.label, btnViewMoreGames, 0.8f, 0.8f);

			btnViewMoreGames.s = 0.7f;
			// Lines this button's left edge up with the about button's left edge.
			btnViewMoreGames.x = btnAbout.x  - btnAbout.w2 + btnViewMoreGames.w2;

			MGTextField.defaultFont = GE_Assets.instance.currentFont;
		

		} else {
			//100% repeated
			float distance = 150;
			
			MGButton btnTrophy = createButtonSprite ("gBtnTrophy", typeof(UI_Screen_GameSocial));
			
			btnTrophy.s = scalingVal * 0.75f;
			
			btnTrophy.x = MGUIScreenBase.leftBorder * scalingVal + ( (MGUIScreenBase.rightBorder - MGUIScreenBase.leftBorder)*0.2f ) * scalingVal;
			
			btnTrophy.y = MGUIScreenBase.bottomBorder + btnTrophy.h2 + distance;
			
			
			MGButton btnOptions = createButtonSprite ("gBtnCog", typeof(UI_Screen_Settings));
			
			btnOptions.s = scalingVal * 0.75f;
			
			btnOptions.x = MGUIScreenBase.leftBorder  * scalingVal+ ( (MGUIScreenBase.rightBorder - MGUIScreenBase.leftBorder)*0.4f ) * scalingVal;
			
			
			btnOptions.y = MGUIScreenBase.bottomBorder + btnTrophy.h2 + distance;
			
			
			
			MGButton btnAbout = createButtonSprite ("gBtnAbout", typeof(UI_Screen_About));
			
			btnAbout.s = scalingVal * 0.75f;
			
			btnAbout.x = MGUIScreenBase.leftBorder  * scalingVal + ( (MGUIScreenBase.rightBorder - MGUIScreenBase.leftBorder)*0.6f )* scalingVal;
			
			
			
			btnAbout.y = MGUIScreenBase.bottomBorder + btnTrophy.h2 + distance;

			MGButton btnTutorial = createButtonSprite ("gBtnTrailer",handleTutorialClick);

			btnTutorial.s = scalingVal *.0001f;

			btnTutorial.x = MGUIScreenBase.leftBorder * scalingVal + ( (MGUIScreenBase.rightBorder - MGUIScreenBase.leftBorder)*0.8f ) * scalingVal;

			btnTutorial.y = MGUIScreenBase.bottomBorder + btnTrophy.h2 + distance;

			MGTextField.defaultFont = GE_Assets.instance.currentFont;

			MGTextField.defaultFont = GE_Assets.instance.currentFont;

		}

	}
	void NewLayoutFailyBrakes() {
	}
	/// <summary>
	/// Logs the link-out to analytics and then opens the tutorial address stored in
	/// GE_GameSettings.
	/// </summary>
	void handleTutorialClick(MGUIInteraction uii = null){
		/* Opens tutorial video in YouTube through Link from GE_GameSettings */
		GE_Analytics.Linkout("tutorial video");
		Debug.Log("Open video link: " + GE_GameSettings.tutorialVideoURL);
		Application.OpenURL(GE_GameSettings.tutorialVideoURL);
	}
	void handleFailyBtnClick(MGUIInteraction uii = null){
		/* Opens Failybrakes in Play Store through Link.*/
		GE_Analytics.Linkout("faily brakes");
		Application.OpenURL(GE_GameSettings.failyBrakesURLAndroid);
	}
	void handleBetaShow(MGUIInteraction uii = null){

		// Adds an upright banner at the top centre and a small black version label at the
		// top-right corner.
		MGTextField center = createText("BETA BUILD",MGTextField.hAlign.center,MGTextField.vAlign.center,null,GE_Assets.instance.currentFont, 72, 0f);
		center.transform.rotation = Quaternion.identity;
		center.y = MGUIScreenBase.topBorder - center.h2 - 10f;

		MGTextField version = createText("version: "+GE_Main.instance.vnum,MGTextField.hAlign.center,MGTextField.vAlign.center,null,GE_Assets.instance.currentFont, 42, 0f);
        version.transform.rotation = Quaternion.identity;
        version.s = 0.5f;
		version.y = MGUIScreenBase.topBorder -version.h2 - 5f;
		version.x = MGUIScreenBase.rightBorder - version.w2 - 45;
		version.setColor(Color.black);
	}

	void handleMoreGames(MGUIInteraction uii)
	{
		// Logs the link-out to analytics and then opens a fixed address in the system browser.
		GE_Analytics.Linkout("more games");
		Application.OpenURL("http://www.studio.example/games");
	}
	
	void showUpdateRequiredOverlay()
	{
		
	}
	
	void showUpdateAppreciationOverlay()
	{
		
	}

	/// <summary>
	/// Routing order: first-car setup, then the tutorial, then the dated car unlock, and otherwise
	/// the level select.
	/// </summary>
	void handleStartBtn(MGUIInteraction uii)
	{
		DateTime now = DateTime.Now;
		if(MGLocalStorage.getInt("didUnlockFirstCar", 0) == 0)
		{
			// The "firstTime" value reaches UI_Screen_CarSelect as customInputVal through the
			// loading screen.
			MGMenuSystem.instance.openUIScreen<UI_Screen_LoadingCarSelect>("firstTime");
		}
		else
        {
            if (!GE_GameSettings.hasPlayedTutorial)
            {
                // The tutorial level starts directly only if the selected car is already loaded;
                // otherwise the car selector loads it first.
                if (GE_Assets.instance.loadedCars.ContainsKey(GE_GameSettings.selectedCar))
                {
                    GE_Main.instance.startLevel(Data.Tracks.tutorial);
                }
                else
                {
                    MGMenuSystem.instance.openUIScreen<UI_Screen_LoadingCarSelect>();
                }
			}
			else if(((now.Month > 11 && now.Day >= 29) || ((now.Month == 12 || (now.Month == 1 && now.Day <= 3)) )) && !GE_GameSettings.isCarOwned("Santa"))
			{
				// When the current date falls in the tested window and that car is not owned, the
				// car is unlocked and selected, and its ID is passed on to the car selector.
				GE_GameSettings.unlockCar("Santa");
				GE_GameSettings.selectedCar = "Santa";
				MGMenuSystem.instance.openUIScreen<UI_Screen_LoadingCarSelect>("Santa");
			}
			else
				MGMenuSystem.instance.openUIScreen<UI_Screen_LevelSelect>();
		}
	}

	void removeAds(MGUIInteraction uii)
	{
	}
	
	void createInteractions (object animatedObject)
	{
		float animationTime = 1.25f;
	}
#endregion
	
	public override void Update()
	{
		base.Update();
		
		// The Escape key, which is the Android back button, quits the application from this
		// screen.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		} 
		
		//Menu car movement if exist
		
		if (car != null) 
		{
			// Uses a frame-rate-scaled interpolation factor. At 60 fps, t ≈ 0.133, so the car
			// covers about 13% of the remaining distance each frame and slows as it arrives.
			car.transform.localPosition = Vector3.Slerp (car.transform.localPosition, carEndPos, Time.deltaTime * 8);
			car.MenuSpinWheels();
			
		}
	
	}

	void UnlockFreeYoutuberCars()
	{
		// The first call sets the flag, grants 5000 coins, unlocks every car flagged
		// unlocksYouTuber and sets each car's specialUnlockID key. Later calls only re-unlock
		// flagged cars that are not owned and grant no coins.
		if (MGLocalStorage.getInt("didGiveYTBonus", 0) == 0)
		{
			Debug.Log("YOUTUBER car unlock begin");
			MGLocalStorage.setInt("didGiveYTBonus", 1);
			GE_GameSettings.addCoins(5000);

			foreach (DataTypes.Cars carData in Data.Cars)
			{
				if (carData.unlocksYouTuber)
				{
					Debug.Log("YOUTUBER unlockCar: " + carData.id);
					GE_GameSettings.unlockCar(carData.DataID);
					if (!string.IsNullOrEmpty(carData.specialUnlockID))
					{
						MGLocalStorage.setInt(carData.specialUnlockID, 1);
					}
				}
			}
		}
		else
		{
			Debug.Log("YOUTUBER car unlock already done");

			foreach (DataTypes.Cars carData in Data.Cars)
			{
				if (carData.unlocksYouTuber)
				{
					Debug.Log("\t" + carData.DataID + " unlocked? " + GE_GameSettings.isCarOwned(carData.DataID));
					if (!GE_GameSettings.isCarOwned(carData.DataID))
					{
						Debug.Log("YOUTUBER unlockCar: " + carData.id);
						GE_GameSettings.unlockCar(carData.DataID);
					}
				}
			}
		}
	}

}
