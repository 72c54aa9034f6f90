/*
 * Runs the player's car: it reads catalogue values for its id on demand, animates wheels, tire
 * smoke, skid lines, screech and custom music each frame, turns collisions into achievements and a
 * death sequence with gibs, explosion and ragdoll, and collects coins from trigger contacts. init
 * must run first, because it reparents the front wheel models under new pivots that handleMovement
 * steers, looks up the screech loop that later code fades or stops, and applies the saved color.
 * Materials are cached in a static dictionary keyed by car id and then by renderer name, and every
 * instance shares it, so recolors and material swaps restore originals from it. collide ends in
 * die, which hands skid lines to the engine and finishes with destruct.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;



/// <summary>
/// Overrides init, destruct and Update from MGBaseObject; Update forwards to handleMovement except
/// while the car is shown in UI.
/// </summary>
public class GE_PlayerCar : MGBaseObject {

	/// <summary>
	/// Key into Data.Cars for nearly every getter below and the first key of the material cache;
	/// OnDrawGizmos derives it from the display name when it is empty.
	/// </summary>
	public string carDataID = string.Empty;
	public string carDisplayName {
		get {
			// An empty backing field means not yet loaded, so assigning an empty name makes the
			// next read fetch it from the catalogue again.
			if(_carDisplayName.Equals(string.Empty)) {
				_carDisplayName = Data.Cars.GetCar(carDataID).nameSpreadsheet;
			}
			return _carDisplayName;
		}
		set {
			_carDisplayName = value;
		}
	}
	private string _carDisplayName = string.Empty;
	/// <summary>
	/// This getter and the catalogue getters after it look the car up on every read and cache
	/// nothing.
	/// </summary>
	public int sortOrder {
		get {
			return Data.Cars.GetCar(carDataID).sortOrder;
		}
	}
	public bool includeInBuild = true;
	public bool androidExclusive;
	public bool alwaysUnlocked;
	public int requiredCoinsToUnlock {
		get {
			return Data.Cars.GetCar(carDataID).coinPrice;
		}
	}
	public bool isIntroCar {
		get {
			return Data.Cars.GetCar(carDataID).isIntroCar;
		}
	}
	public bool unlockedViaIAP {
		get {
			return Data.Cars.GetCar(carDataID).unlockedViaIAP;
		}
	}
	public string purchaseID {
		get {
			// Lowercased here, so anything that matches on the result must use lowercase ids.
			return Data.Cars.GetCar(carDataID).purchaseID.ToLower();
		}
	}
	public string specialUnlockID {
		get {
			return Data.Cars.GetCar(carDataID).specialUnlockID;
		}
	}
	public bool isUnlockedWithTwitter {
		get {
			return Data.Cars.GetCar(carDataID).twitterUnlocked;
		}
	}
	public bool isUnlockedWithFacebook {
		get {
			return Data.Cars.GetCar(carDataID).facebookUnlocked;
		}
	}
	public bool sponsorLinkParentalWarning {
		get {
			return Data.Cars.GetCar(carDataID).parentalWarning;
		}
	}
	public float carSelectScale = 1;
	public Vector3 carMainMenuPosition = Vector3.zero;
	public float uiNameShiftInLS = 0;
	public float carSelectYOffset = 0;
	/// <summary>
	/// Set in init when the piggybank purchase exists; handleCollectable passes it to collectCoin
	/// for each coin.
	/// </summary>
	bool _doubleCoins;
	[HideInInspector]
	public bool paused;
	public override void init() {
		base.init();
		// The "Random" id shows the copy-deck random-car label instead of a catalogue name.
		if(carDataID == "Random") {
			carDisplayName = GE_CopyDeck.RandomCar;
		}
		if(GE_GameSettings.hasPurchasediAP("piggybank")) {
			_doubleCoins = true;
		}

		// The trail renderers are hidden, but their transforms are still read each frame as the
		// points where skid lines are drawn.
		if(reInstanceTrails) {
			tr_FL.gameObject.SetActive(false);
			tr_FR.gameObject.SetActive(false);
			tr_RL.gameObject.SetActive(false);
			tr_RR.gameObject.SetActive(false);
		}


		// Each front wheel is wrapped in a new parent at the same local position, so
		// handleMovement can yaw the parent to steer while the wheel itself rolls about its own X
		// axis.
		w_model_fl_parent = new GameObject("wheelParent");
		w_model_fl_parent.transform.parent = w_model_fl.transform.parent;
		w_model_fl_parent.transform.localPosition = w_model_fl.transform.localPosition;
		w_model_fl.transform.parent = w_model_fl_parent.transform;

		w_model_fr_parent = new GameObject("wheelParent");
		w_model_fr_parent.transform.parent = w_model_fr.transform.parent;
		w_model_fr_parent.transform.localPosition = w_model_fr.transform.localPosition;
		w_model_fr.transform.parent = w_model_fr_parent.transform;
		
		// Looked up even when screech is off, because die, handleMovement and StopScreech read
		// _tireloop with no null check, so the lookup must find tireScreechSFX.
		_tireloop = MGSoundManager.instance.getSoundObjByName(tireScreechSFX);
		if(playTireScreech) {
			MGSoundManager.instance.startAttachedLoop(this, _tireloop, 0);
		}

		// Defaults to 0.5; handleMovement puts any value above 1 back to 0.5.
		steerSensitivty = MGLocalStorage.getFloat("steerSensitivity", 0.5f);

		if(customMusic != null && customMusic.Count > 0) {
			// One name is picked at random from customMusic and looped for the life of the car.
			_customMusicLoop = MGSoundManager.instance.getSoundObjByName(customMusic[UnityEngine.Random.Range(0, customMusic.Count)]);
			MGSoundManager.instance.startAttachedLoop(this, _customMusicLoop, 0);
		}

		// selectedCarColor starts at -1, so this first call passes SetCarColor's same-index check
		// and applies either the saved color (selected car) or color 0 (every other car).
		if(GE_GameSettings.selectedCar == carDataID){
			SetCarColor(GE_GameSettings.selectedCarColor, false);
		} else {
			SetCarColor(0, false);
		}
	}
	public override void destruct() {
		// Reapplies the saved color before teardown; without force this does nothing when that
		// index is already set.
		if(GE_GameSettings.selectedCar == carDataID){
			SetCarColor(GE_GameSettings.selectedCarColor, false);
		}
		base.destruct();	
	}

	/// <summary>
	/// True when any one of four sources unlocks the car: owned in settings, unlocked by purchase
	/// with the product bought, a special unlock, or alwaysUnlocked, which is cleared on each read
	/// before the test.
	/// </summary>
	public bool isOwned{
		get{
			alwaysUnlocked=false;
			return GE_GameSettings.isCarOwned(carDataID) || (unlockedViaIAP && GE_GameSettings.hasPurchasediAP(getProductID())) || GE_GameSettings.specialCarUnlocked(specialUnlockID) || alwaysUnlocked;
		}
	}

	/// <summary>
	/// Copied onto every live skid line each frame while drifting.
	/// </summary>
	float tireSkidWidth = 0.25f;
	public float sheenWhite = 0.15f;
	public float speedModifier = 1;

	public string sponsorLogo = string.Empty;
	public string sponsorURL = string.Empty;
	public string sponsorUnlockCode = string.Empty;

	/// <summary>
	/// Not serialized, because init loads it from local storage.
	/// </summary>
	[System.NonSerialized]
	public float steerSensitivty = 0.5f;

	[HideInInspector]
	public bool inFocus = true;
	public bool spinWheels = true;
	public bool showSmokeInMainMenu = true;
	[HideInInspector]
	public bool fanfareActive;
	[HideInInspector]
	public float fanfareTimer;
	[HideInInspector]
	public bool didEmitFanfareBlast;

	[HideInInspector]
	public GE_PlayerCar thumRef;
	
	private bool _isDead;
	public bool isDead {
		get {
			return _isDead;
		}
	}
	public GameObject bodymesh;
	public GameObject colliderObj;

	public bool playTireScreech = true;
	public string tireScreechSFX = "screechloop2";
	public float tireVolQuietenSpeed = 1;
	public float maximumTireScreechVolume = 0.133f;

	public GameObject mechanicalGibs;
	public GameObject hullGibs;

    private bool usingDefaultMaterials = false;

    /// <summary>
    /// Static cache shared by all cars: car id, then "parentName_objectName", to the material first
    /// found on that renderer.
    /// </summary>
    private static Dictionary<string, Dictionary<string, Material>> carMaterials;

	/// <summary>
	/// Maps purchaseID to the product id used by hasPurchasediAP; ids with no case pass through
	/// unchanged.
	/// </summary>
	public string getProductID() {
		switch(purchaseID) {
		case "piggyBank":
			return "piggybank";
		case "piggybank":
			return "piggybank";
		default:
			return purchaseID;
		}
	}

	/// <summary>
	/// Linear scan of the catalogue for this id; false when no entry matches.
	/// </summary>
	public bool includeInBuildSheet {
		get {
			foreach (var car in Data.Cars)
			{
				if(car.DataID == carDataID)
				{
					return IsAvailableInVersion(car);
				}
			}

			return false;
		}
	}

	/// <summary>
	/// Compares the second dot-separated field of the app version and of includeInVersion as
	/// integers: app "1.12.0" against car "1.9" gives 12 &gt;= 9, so true, where a string compare
	/// would say false. A car value with no dot is always available; either string with no numeric
	/// second field makes the parse throw.
	/// </summary>
	public static bool IsAvailableInVersion(DataTypes.Cars car)
	{
		if(car.includeInVersion.Contains("."))
		{
			int currentVersionMajor = int.Parse(GE_Main.instance.vnum.Split(".".ToCharArray())[1]);
			int carVersionMajor = int.Parse(car.includeInVersion.Split(".".ToCharArray())[1]);

			return currentVersionMajor >= carVersionMajor;
		}

		return true;
	}

	/// <summary>
	/// handleMovement sets _motionVec at the end of each frame to the displacement since the last
	/// frame; die scales the gib forces by it.
	/// </summary>
	protected Vector3 _lastPosition;
	protected Vector3 _motionVec;

	/// <summary>
	/// Front wheels take the world rotation; both rear wheels copy the front-left's local X angle,
	/// the left one zeroing Y and Z and the right one keeping its own.
	/// </summary>
	public virtual void SetWheelRotation(Quaternion fWheelRotation) {
		w_model_fl.transform.rotation = fWheelRotation;
		w_model_fr.transform.rotation = fWheelRotation;
		
		w_model_rl.transform.localRotation = Quaternion.Euler(w_model_fl.transform.localRotation.eulerAngles.x, 0, 0);
		w_model_rr.transform.localRotation = Quaternion.Euler(w_model_fl.transform.localRotation.eulerAngles.x, w_model_rr.transform.localRotation.eulerAngles.y, w_model_rr.transform.localRotation.eulerAngles.z);
	}

	/// <summary>
	/// Latch: only the first collision that passes the guards in collide is handled, and nothing in
	/// this class sets it back to false.
	/// </summary>
	private bool _didCollide;
	public void collide(Collision col) {
		if (replayMode) {
			return;
		}

		if(GE_GameEngine.instance == null) {
			return;
		}
		if(GE_GameEngine.instance.engineMode == ENGINE_MODE.menu) {
			return;
		}

		if(isInUI) {
			return;
		}
		if(invincible) {
			return;
		}
		if(_didCollide) {
			return;
		}
		// Any contact on the harmless layer, on either side, cancels the whole collision before
		// the latch is set, so a later collision can still count.
		for (int i = 0; i < col.contacts.Length; i++)
		{
			if(col.contacts[i].thisCollider.gameObject.layer == LayerMask.NameToLayer("harmless") || col.contacts[i].otherCollider.gameObject.layer == LayerMask.NameToLayer("harmless")) {
				return;
			}
		}
		_didCollide = true;
		// Lowercased so every Contains test below must use lowercase fragments.
		string colliderName = col.collider.gameObject.name.ToLower();

		// Achievement-tagged colliders set progress flags and request a cloud save, then still
		// fall through to die.
		if(colliderName.Contains("achievement")) {
			Debug.Log("colliderName: " + colliderName);
			GE_Main.instance.flagCloudSaveRequired();
			if(colliderName.Contains("boulder")) {
				MGGameServices.SetAchievement(Data.achievement.crash_rock, true);
				GE_GameSettings.hasHitBoulder = true;
			} else if(colliderName.Contains("snowman")) {
                MGGameServices.SetAchievement(Data.achievement.crash_snowman, true);
				GE_GameSettings.hasHitSnowman = true;
			} else if(colliderName.Contains("tractortrigger")) {
				Debug.Log("hit tractor trigger");
				GE_GameSettings.hasHitCowboySnowman = true;
			} else if (colliderName.Contains("wienertrigger")) {
				Debug.Log("hit wiener trigger");
				GE_GameSettings.hasHitBoomgate = true;
			} else if(colliderName.Contains("purplecow")) {
                MGGameServices.SetAchievement(Data.achievement.crash_cow, true);
                GE_GameSettings.hasHitPurpleCow = true;
				Debug.LogWarning("HIT PURPLE COWWWWWW");
			} else if(colliderName.Contains("cow")) {
                MGGameServices.SetAchievement(Data.achievement.crash_cow, true);
				GE_GameSettings.hasHitCow = true;
			} else if(colliderName.Contains("cactus")) {
				Debug.LogWarning("HIT cactus");
				GE_GameSettings.hasHitCactus = true;
			}
		} else {
			Debug.Log("colliderName: " + colliderName);
			// A warp coin only counts in the tutorial level: it sets five special-unlock flags,
			// marks the tutorial played, closes the game and opens level select, and then die
			// still runs.
			if(colliderName.Contains("warpcoin") && GE_GameEngine.instance.currentLevel.GetType() == typeof(GE_Tutorial)) {
				MGLocalStorage.setInt("specialUnlock_forest", 1);
				MGLocalStorage.setInt("specialUnlock_retro", 1);
				MGLocalStorage.setInt("specialUnlock_city", 1);
				MGLocalStorage.setInt("specialUnlock_ice", 1);
                MGLocalStorage.setInt("specialUnlock_desert", 1);

                GE_GameSettings.hasPlayedTutorial = true;

				GE_Main.instance.closeGame(false, true);
				MGMenuSystem.instance.openUIScreen<UI_Screen_LevelSelect>(string.Empty);
			}
		}
		// Every collision that gets past the guards ends here, whatever was hit.
		die ();
	}

    /// <summary>
    /// The first call for a car id records the materials its renderers hold at that moment, so it
    /// must run before any swap; SetCarMaterials and SetCarColor call it first for that reason.
    /// </summary>
    public void PopulateCarMaterials() {
        if(carMaterials == null) {
            carMaterials = new Dictionary<string, Dictionary<string, Material>>();
        }

        if(!carMaterials.ContainsKey(carDataID)) {
            carMaterials.Add(carDataID, new Dictionary<string, Material>());
            // Marks the renderers as still holding their cached originals, which makes
            // ResetCarMaterials return early until SetCarMaterials clears this.
            usingDefaultMaterials = true;

            MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                MeshRenderer mr = renderers[i];
                if(mr.sharedMaterial == null)
                {
                    // Runs before the shadow skip, so shadow renderers also need a material or
                    // population throws.
                    throw new UnityException("Mesh renderer material is null: " + carDataID);
                }
                if(mr.transform.name.Contains("shadow")) {
                    continue;
                }

                // For a renderer named "Mesh" under a parent named "Body" the key is "Body_Mesh";
                // renderers with the same parent and own names share one key, and the first one
                // found keeps it.
                string uniqueMaterialKey = mr.transform.parent.name + "_" + mr.gameObject.name;
                if(!carMaterials[carDataID].ContainsKey(uniqueMaterialKey) && !carMaterials[carDataID].ContainsKey(uniqueMaterialKey)){
                    carMaterials[carDataID].Add(uniqueMaterialKey, mr.sharedMaterial);
                }
            }
        }
    }

    /// <summary>
    /// Empties the whole cache except the one id given, then unloads unused assets. carMaterials
    /// must already exist, since a call before any PopulateCarMaterials would read a null
    /// dictionary.
    /// </summary>
    public static void ClearCarMaterialsDict(string carIDToKeep = null) {
        Dictionary<string, Material> keptMaterials = null;
        if(!string.IsNullOrEmpty(carIDToKeep) && carMaterials.ContainsKey(carIDToKeep)) {
            keptMaterials = carMaterials[carIDToKeep];
        }

        carMaterials.Clear();

        if(keptMaterials != null) {
            carMaterials.Add(carIDToKeep, keptMaterials);
        }

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Populates first so a car never seen before still returns something; with no "carBody" key it
    /// returns the first enumerated entry, and null when the car cached no renderers.
    /// </summary>
    public Material GetCarBodyMaterial() {
        PopulateCarMaterials();
        if (carMaterials.ContainsKey(carDataID))
        {
            //Loop over all of the entries in the dictionary...
            //Not the best thing, but no consistent name for the car bodies, until the artists fix them
            if (carMaterials[carDataID].ContainsKey("carBody"))
            {
                return carMaterials[carDataID]["carBody"];
            }
            foreach (var dictEntry in carMaterials[carDataID])
            {
                //Return the first car material we find... it should be the body.
                return dictEntry.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Puts the cached originals back first, then swaps in m on renderers that use
    /// VelvovexCarShader. If m is the black material, every non-shadow renderer gets it; otherwise
    /// the others get their cached material. A renderer whose key was never cached throws
    /// KeyNotFoundException.
    /// </summary>
    public void SetCarMaterials(Material m) {
        PopulateCarMaterials();
        ResetCarMaterials();

        // Cleared so that the next ResetCarMaterials call restores from the cache instead of
        // returning early.
        usingDefaultMaterials = false;

        MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            MeshRenderer mr = renderers[i];

            
            
            if(mr.transform.name.Contains("shadow")) {
                continue;
            }
			if(mr.sharedMaterial.shader.name.EndsWith("VelvovexCarShader")){
				mr.sharedMaterial = m;
			} else if(m == GE_Assets.instance.mat_black) {
                mr.sharedMaterial = m;
            } else {
                string uniqueMaterialKey = mr.transform.parent.name + "_" + mr.gameObject.name;
                mr.sharedMaterial = carMaterials[carDataID][uniqueMaterialKey];
                Debug.Log("SET FROM DICT:" + uniqueMaterialKey + " : " + mr.sharedMaterial.name);
            }
        }
    }

    /// <summary>
    /// Puts each cached material back on its renderer; renderers whose key is missing keep what
    /// they have, and nothing happens before the cache exists or while the originals are still in
    /// place.
    /// </summary>
    public void ResetCarMaterials() {
        if(usingDefaultMaterials || carMaterials == null || !carMaterials.ContainsKey(carDataID)) {
            return;
        }
        MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            MeshRenderer mr = renderers[i];
            if(mr.transform.name.Contains("shadow")) {
                continue;
            }
            string uniqueMaterialKey = mr.transform.parent.name + "_" + mr.gameObject.name;
            if (carMaterials[carDataID].ContainsKey(uniqueMaterialKey))
            {
                mr.sharedMaterial = carMaterials[carDataID][uniqueMaterialKey];
            }
        }
    }

    /// <summary>
    /// Out-of-range indexes are ignored and leave selectedCarColor unchanged: with three recolors
    /// only 0 to 2 apply. Reset runs first so a swapped-in material is replaced and the recolor
    /// goes onto the cached body material.
    /// </summary>
    public void SetCarColor(int index, bool force = false) {
        if(!force && index == selectedCarColor) {
            return;
        }

        if(index >= 0 && index < carRecolors.recolorsCount) {
            PopulateCarMaterials();
            ResetCarMaterials();
            selectedCarColor = index;
            carRecolors.SetPropertiesToMaterial(selectedCarColor, GetCarBodyMaterial());
        }
    }

	void OnDrawGizmos() {
        // Editor gizmo callback used to fill an empty id from the display name: "car_Big-Wheel
        // [2]" loses "car_", then "_", "-", "[", "]" and spaces to become "BigWheel2", and
        // anything longer than 16 characters is cut to 16.
        if(carDataID == string.Empty) {
            string id = carDisplayName;
            id = id.Replace("car_", string.Empty);
            id = id.Replace("_", string.Empty);
            id = id.Replace("-", string.Empty);
            id = id.Replace("[", string.Empty);
            id = id.Replace("]", string.Empty);
            id = id.Replace(" ", string.Empty);
            if(id.Length > 16) {
                id = id.Substring(0, 16);
            }
            carDataID = id;
        }
	}
	
	public Transform altRagdollCamFocus;
	public bool invincible;
	public float bodyLean;
	
	public GameObject customRagdoll;
	
	[HideInInspector]
	public bool isInUI;
	public bool suspended;

	public GameObject w_model_rl;
	public GameObject w_model_rr;
	public GameObject w_model_fl;
	public GameObject w_model_fr;
	public GameObject w_model_fl_parent;
	public GameObject w_model_fr_parent;

	public TrailRenderer tr_FL;
	public TrailRenderer tr_FR;
	public TrailRenderer tr_RL;
	public TrailRenderer tr_RR;
	
	/// <summary>
	/// Skid lines in progress, one per wheel; each is null while not drifting and is moved to
	/// _oldSkids when the drift ends or the car dies.
	/// </summary>
	GE_SkidLine _skid_FL;
	GE_SkidLine _skid_FR;
	GE_SkidLine _skid_RL;
	GE_SkidLine _skid_RR;
	
	public bool reInstanceTrails = true;

	/// <summary>
	/// Finished skid lines, handed to the engine in die.
	/// </summary>
	private List<GE_SkidLine> _oldSkids = new List<GE_SkidLine>();

	/// <summary>
	/// Counts frames so smoke is emitted on every third frame.
	/// </summary>
	int _smokeTicks;

	MGSoundObj _tireloop;
	float _tireVol;
	
	public float minimumLRTime;
	public bool replayMode;
	
	/// <summary>
	/// Runs once; _isDead makes later calls return at once.
	/// </summary>
	public virtual void die() {
		if(_isDead) {
			return;
		}

		GE_GameEngine.instance.resetReplayParams();

		// In-progress skid lines join the finished list so the engine receives all of them.
		if(_skid_FL != null) {
			_oldSkids.Add(_skid_FL);
		}
		if(_skid_FR != null) {
			_oldSkids.Add(_skid_FR);
		}
		if(_skid_RL != null) {
			_oldSkids.Add(_skid_RL);
		}
		if(_skid_RR != null) {
			_oldSkids.Add(_skid_RR);
		}

		GE_GameEngine.instance.giveSkids(_oldSkids);

		if(MGSoundManager.instance.loopIsActive(_tireloop.soundName)) {
			MGSoundManager.instance.stopLoopByName(_tireloop.soundName);
		}

		// Uses the default impact pool only when customCrashSFX is empty; otherwise one custom
		// sound is picked at random.
		List<string> crashSoundRNGpool = new List<string>{"carImpact", "carImpact2", "carImpact3", "carImpact4"};
		if(customCrashSFX.Count <= 0) {
			MGSoundManager.instance.playSoundByName(MGTools.getRandomElementFromList<string>(crashSoundRNGpool), 0.5f);
		} else {
			MGSoundManager.instance.playSoundByName(MGTools.getRandomElementFromList<string>(customCrashSFX), 0.5f);
		}
        
        _isDead = true;
        
		
        // Mechanical gibs are skipped in low performance mode; otherwise they are moved under the
        // engine's gib container, leaving the car's hierarchy.
        if(mechanicalGibs != null && !GE_GameSettings.lowPerformanceMode) {
			mechanicalGibs.SetActive(true);
			mechanicalGibs.transform.parent = GE_GameEngine.instance.mechanicalGibs.transform;
			foreach(Transform child in mechanicalGibs.transform) {
				child.gameObject.layer = LayerMask.NameToLayer("gibs");
				Rigidbody c = child.GetComponent<Rigidbody>();
				// Each child needs a Rigidbody here. The upward push is Random.value squared times
				// 1500, so usually small; the motion push scales the last frame's displacement by
				// 500 times a factor from 0.5 to 1.5.
				c.AddForce(new Vector3(MathLib.rsplit * 250, Random.value * Random.value * 1500, MathLib.rsplit * 250));
				c.AddForce(_motionVec * 500 * (Random.value * Random.value + 0.5f));
				c.AddTorque(new Vector3(MathLib.rsplit * 100, MathLib.rsplit * 100, MathLib.rsplit * 100));
			}
		}

		GE_CarBoom boom = null;
		// A custom boom on the car is used as the template in place of the default asset.
		boom = GE_GameEngine.instance.createObj<GE_CarBoom> (customBoom == null ? GE_Assets.instance.carBoom : customBoom.transform);
		boom.transform.position = this.transform.position;
		boom.fireBoom.Emit(100);
		boom.sparkBboom.Emit(300);
		
		// No ragdoll is thrown in the tutorial level.
		if(GE_GameEngine.instance.level != Data.Tracks.tutorial) {
			RagdollFly(boom.transform);
		}
		if(bodymesh == null) {
			Debug.LogWarning("### Car can not die correctly, as the body mesh is not defined. Do not make car zombies.");
		}
		
		GameObject hullGibsTemp = hullGibs;
		if(alternateGibs != null && useAlternateGibs) {
			hullGibsTemp = alternateGibs;
		}
		
		if(hullGibsTemp != null && bodymesh != null) {
			MeshRenderer mr = bodymesh.GetComponent<MeshRenderer>();
			hullGibsTemp.SetActive(true);
			hullGibsTemp.transform.parent = GE_GameEngine.instance.mechanicalGibs.transform;
			// On low or medium performance every Nth hull gib is deactivated, N being 2 on low and
			// 4 on medium: with 8 children, medium hides the 4th and 8th. High keeps all.
			int killChildrenWithInterval = 2;
			if(GE_GameSettings.performanceLevel == GE_GameSettings.PERFORMANCE_MED) {
				killChildrenWithInterval = 4;
			}

			int childCount = 0;
			foreach(Transform child in hullGibsTemp.transform) {
				child.gameObject.layer = LayerMask.NameToLayer("gibs");
				childCount++;
				if(GE_GameSettings.performanceLevel == GE_GameSettings.PERFORMANCE_LOW || GE_GameSettings.performanceLevel == GE_GameSettings.PERFORMANCE_MED) {
					if(childCount % killChildrenWithInterval == 0) {
						child.gameObject.SetActive(false);
						continue;
					}
				}
				Rigidbody c = child.GetComponent<Rigidbody>();
				MeshRenderer childMR = child.GetComponent<MeshRenderer>();
				if(childMR != null && mr != null) {
					// Gib material comes from a random hull material when any are set; otherwise
					// from the body mesh, except alternate gibs, which keep their own.
					if (hullMaterials != null && hullMaterials.Count > 0) {
						childMR.sharedMaterial = hullMaterials[Random.Range(0, hullMaterials.Count)];
					} else if(!useAlternateGibs) {
						childMR.sharedMaterial = mr.sharedMaterial;
					}
				}
				if(c != null) {
					c.AddForce(new Vector3(MathLib.rsplit * 250, Random.value * Random.value * 1500, MathLib.rsplit * 250));
					c.AddForce(_motionVec * 500 * (Random.value * Random.value + 0.5f));
					c.AddTorque(new Vector3(MathLib.rsplit * 100, MathLib.rsplit * 100, MathLib.rsplit * 100));
				}
			}
		}

		//enable car gibs interpolation
		if(mechanicalGibs != null) {
			// Both gib sets now sit under the engine container, so this reaches every Rigidbody in
			// it, hull gibs included.
			foreach (Rigidbody gibBody in mechanicalGibs.transform.parent.GetComponentsInChildren<Rigidbody>()) {
				gibBody.interpolation = RigidbodyInterpolation.Interpolate;
			}
		}
		
		// Records the distance reached and the drift time, marks the car dead in the engine, then
		// tears the car down.
		GE_GameEngine.instance.setDistanceRecord ((int) GE_GameEngine.instance.getPlayerDist (), false);

		GE_GameEngine.instance.AddTimeDrifting ();
		
		GE_GameEngine.instance.setCarIsDead();
		destruct();
	}

	/// <summary>
	/// Sets the engine's camera follow and a 50% chance of slow motion, both forced on for the two
	/// named cars.
	/// </summary>
	void RagdollFly(Transform carBoom) {						
		GE_GameEngine.instance.followRagdollOnDeath = true;
		GE_GameEngine.instance.isSlowmoRagdoll = Random.value > 0.5f;
		
		if (carDataID == Data.Cars.QuaronorMobile.DataID || carDataID == Data.Cars.Brimerix.DataID) {
			GE_GameEngine.instance.followRagdollOnDeath = true;
		}
		if (carDataID == Data.Cars.QuaronorMobile.DataID || carDataID == Data.Cars.Brimerix.DataID) {
			GE_GameEngine.instance.isSlowmoRagdoll = true;
		}

		// A car with an alternate camera focus spawns no ragdolls at all.
		if (altRagdollCamFocus != null)
		{
			GE_GameEngine.instance.altRagdollCamFocus = altRagdollCamFocus;
			GE_GameEngine.instance.SetRagdollCamFOV();
						
		}
		else {
			// Spawns _numberOfSpawnedRagdolls drivers; the prefab is the car's own, else the
			// level's, else the default driver.
			for (int i = 0; i < _numberOfSpawnedRagdolls; i++)
			{
				if(customRagdoll != null) {
					_ragdoll =  GE_GameEngine.instance.createObj<GE_Ragdoll>(customRagdoll.transform);
				} else if(GE_GameEngine.instance.currentLevel.customRagdoll != null) {
					_ragdoll =  GE_GameEngine.instance.createObj<GE_Ragdoll>(GE_GameEngine.instance.currentLevel.customRagdoll);
				} else {
					_ragdoll = GE_GameEngine.instance.createObj<GE_Ragdoll>(GE_Assets.instance.driver_ragdoll);
				}
				// Parented to the first present of mechanical gibs, hull gibs or the boom, which
				// die has already moved under the engine container.
				_ragdoll.transform.SetParent(mechanicalGibs != null ? mechanicalGibs.transform : hullGibs != null ? hullGibs.transform : carBoom.transform);
				_ragdoll.transform.localPosition = Vector3.zero + Vector3.up * 0.5f;
                if(!GE_GameEngine.instance.followRagdollOnDeath) {
                    // The impulses are one 60 fps frame of the crash forces, so the launch
                    // strength is the same at any frame rate.
                    _ragdoll.chestRoot.AddForce(transform.forward * GE_Ragdoll.crashForce_forward / 60f + transform.up * (Random.Range(GE_Ragdoll.crashForce_up / 2, GE_Ragdoll.crashForce_up) / 60f), ForceMode.Impulse);
                } else {
					GE_GameEngine.instance.SetRagdollCamFOV();
					// In follow mode the push points toward the game camera instead of along the
					// car's heading.
					_ragdoll.chestRoot.AddForce((GE_GameEngine.instance.gameCamera.transform.position - _ragdoll.transform.position).normalized * GE_Ragdoll.crashForce_forward / 60f + transform.up * (Random.Range(GE_Ragdoll.crashForce_up / 2, GE_Ragdoll.crashForce_up) / 60f), ForceMode.Impulse);
				}
				_ragdoll.chestRoot.AddTorque(Vector3.one * GE_Ragdoll.crashForce_torque, ForceMode.Impulse);

				// Extra drivers start offset to the left by a random amount and get a random
				// sideways push so they do not overlap.
				if(i > 0) {
					_ragdoll.transform.localPosition = Vector3.zero + Vector3.up * 0.5f + Vector3.left * Random.value;
					_ragdoll.chestRoot.AddForce(transform.right * Random.value * GE_Ragdoll.crashForce_forward / 60f, ForceMode.Impulse);
				}
			}

			// Only the last spawned driver is given to the engine.
			GE_GameEngine.instance.ragdoll = _ragdoll;
		}
	}
	
	/// <summary>
	/// Only objects on the collectables layer are handled.
	/// </summary>
	public void trigger(Collider other) {
		if (other.gameObject.layer == LayerMask.NameToLayer("collectables")) {
			handleCollectable(other.gameObject);
			return;
		}
	}

	/// <summary>
	/// Inactive objects are ignored; a coin component on the object or any ancestor is despawned to
	/// the level pool and counted.
	/// </summary>
	protected void handleCollectable(GameObject obj) {
		if (!obj.activeSelf) {
			return;
		}
		
		GE_Coin coin = null;
		
		coin = obj.GetComponentInParent<GE_Coin>();
		
		if (coin != null) {
			GE_GameEngine.instance.currentLevel.coinsPool.Despawn(coin.transform);

			if (!GE_GameSettings.lowPerformanceMode) {

				MGBaseObject impact = GE_GameEngine.instance.createSprite ("gAmmoImpact");
				impact.transform.position = obj.transform.position;
				impact.autoDestruct = true;
				impact.framerate = 1;
				// Turns the sprite to face away from the camera along the camera-to-impact
				// direction.
				impact.transform.LookAt (impact.transform.position + (impact.transform.position - GE_GameEngine.instance.gameCamera.transform.position).normalized, Vector3.right);
				impact.s = 0.05f;

				MGMeshUtil.setMeshColor (impact, new Color (1, 0.8f, 0, 0.25f), false, false);

				// The sprite drifts with 1.25 times the car's velocity, damped by the falloff.
				GE_VelcityFalloff vf = impact.gameObject.AddComponent<GE_VelcityFalloff> ();
				vf.velocity = velocity * 1.25f;
				vf.falloff = 0.8f;
			}
			
			GE_GameEngine.instance.collectCoin(_doubleCoins);
		}
	}

    [HeaderAttribute("Ragdoll")]
	GE_Ragdoll _ragdoll;
    public List<string> customMusic = new List<string>();
    public List<Material> hullMaterials = new List<Material>();
    public List<Transform> customSmoke = new List<Transform>();
    public List<string> customCrashSFX = new List<string>();

    public float _customMusicVolume = 1;
    public float _customMusicTurnEffect = 1;
    MGSoundObj _customMusicLoop;
    float _currentMusicVol = 0;

    public float frontWheelTurnMultiplier = 1;

    public int _numberOfSpawnedRagdolls = 1;

    public float ragdollCamChance = 1;

    public override void Update() {   
		base.Update ();
                
		if (isInUI) {
			return;
		}
				
		handleMovement ();
    }
    
	public float drift = 0;
	
	public virtual void handleMovement() {
		// Wheels roll by speed times 40 degrees per frame.
		float wheelSpeed = velocity.magnitude * 40;
        
		if (steerSensitivty > 1) {
			steerSensitivty = 0.5f;
		}
        
		// Maps the angle between the velocity and the car's facing to a drift value: 0 when moving
		// straight ahead, 48 at 90 degrees, and up to 96 when moving backwards. A car standing
		// still does not slide, so drift reads 0.
		drift = velocity == Vector3.zero ? 0 : (1 - Vector3.Dot(velocity.normalized, transform.forward)) / 0.5f * 24f;

		// Aims the right front pivot at a point ahead of the car offset by its velocity, at the
		// pivot's own height, and moves it only part of the way toward that aim each frame, by
		// MGTime.delta25 of the remaining angle.
		if(w_model_fr_parent != null && w_model_fl != null && w_model_fr != null && !replayMode) {
			var old = w_model_fr_parent.transform.rotation;
			var target = transform.position + velocity * 100f * frontWheelTurnMultiplier + transform.forward * 50;
			target.y = w_model_fr_parent.transform.position.y;
			w_model_fr_parent.transform.LookAt(target);

			var aimedRotation = w_model_fr_parent.transform.rotation;

			w_model_fr_parent.transform.rotation = Quaternion.RotateTowards(old, aimedRotation, Quaternion.Angle(old, aimedRotation) * MGTime.delta25);

			Quaternion curr = Quaternion.Euler(0, w_model_fr_parent.transform.localRotation.eulerAngles.y, 0);
			float angle = Quaternion.Angle(Quaternion.identity, curr);
			// Caps steering at 45 degrees of local yaw: a yaw of 60 is turned back by 15.
			if(angle > 45f) {
				w_model_fr_parent.transform.localRotation = Quaternion.RotateTowards(w_model_fr_parent.transform.localRotation, Quaternion.identity, (angle - 45f));
			}

			w_model_fl.transform.Rotate(wheelSpeed, 0, 0);
			w_model_fr.transform.Rotate(wheelSpeed, 0, 0);
			// The left pivot copies the right so both front wheels steer alike.
			w_model_fl_parent.transform.rotation = w_model_fr_parent.transform.rotation;
		}

		// Drift 20 gives 0.5 and drift 40 or more gives full smoke.
		float smokeAmount = drift/40;
		if(smokeAmount > 1) {
			smokeAmount = 1;
		}
		
		
		int smokeBaseAmount = 5;
		if(GE_GameSettings.performanceLevel != GE_GameSettings.PERFORMANCE_HIGH) {
			smokeBaseAmount = 1;
		}

		// Rear wheel spin and smoke need the player's first touch and are off in low performance
		// mode.
		if(w_model_rl != null && w_model_rr != null && !replayMode && GE_GameEngine.instance.firstTouch && !GE_GameSettings.lowPerformanceMode) {

			if(spinWheels) {
				w_model_rl.transform.Rotate(wheelSpeed, 0, 0);
				w_model_rr.transform.Rotate(-wheelSpeed, 0, 0);
			}

			_smokeTicks ++;
			
			if(_smokeTicks >= 3) {
			if(!replayMode) {
				_smokeTicks = 0;
				if(smokeAmount > 0.1f) {
					if(GE_Main.instance.useSmoke
						   && !GE_GameEngine.instance.isPaused) {
						
						// On high performance with timeScale 0.5 the base is int(2.5) = 2; at
						// speedFactor 1 it gains floor(3 * 1 * 0.5) = 1, giving 3. At timeScale 1
						// the base is already 5 and nothing is added.
						int amount = (int)(smokeBaseAmount * Time.timeScale);
						float scaleUp = 0.5f;
						float upspeed = 0.035f;
						
						float speedFactor = Mathf.Clamp((GE_GameEngine.instance.carSpeed/1.9f), 0, 1);
                        
						amount += (int)Mathf.Floor((smokeBaseAmount - amount) * speedFactor * Time.timeScale);
						scaleUp += (1-scaleUp) * speedFactor;
						
						if(GE_GameEngine.instance.isTutorial && Time.timeScale > 0.9f) {
							amount = 1;
							upspeed = 0.015f;
						}
                        
						// Cars whose speedModifier is below 0.75 emit no smoke.
						if(speedModifier < 0.75f) {
							amount = 0;
						}
						
						upspeed += speedFactor * 0.015f;

						for (int i = 0; i < amount; i++)
						{
							
							var particle = GE_GameEngine.instance.getSmokeParticle();
							
							// The engine may return no particle, and that emission is then
							// skipped.
							if(particle != null) {
							
								List<Vector3> emittingLocations = new List<Vector3>();
								emittingLocations.Add(w_model_rl.transform.position);
								emittingLocations.Add(w_model_rr.transform.position);
								Vector3 emittingLocation = MGTools.getRandomElementFromList<Vector3>(emittingLocations);
								particle.transform.position = emittingLocation + velocity * 0.25f + new Vector3(MathLib.rsplit * 1.5f, 0, MathLib.rsplit * 0.5f);
								
								particle.y = 0.65f;
								particle.s = 0.001f + Random.value * Random.value * 0.05f;
								particle.scaleUp = upspeed;
								
								Vector3 currParticleVel = velocity * 0.5f;
								currParticleVel += velocity * 1.5f * speedFactor;
								particle.vx = currParticleVel.x + MathLib.rsplit * (currParticleVel.x * 0.25f);
								particle.vz = currParticleVel.z + MathLib.rsplit * (currParticleVel.z * 0.25f);
								particle.vy = 0;

								if(customSmoke.Count > 0) {
									particle.transform.localScale = customSmoke[0].transform.localScale;
									particle.transform.LookAt(GE_GameEngine.instance.gameCamera.transform.position);
								}
				
								// Alpha rises with drift: smokeAmount 0.5 gives 0.65.
								MGMeshUtil.setMeshColor(particle, new Color(1, 1, 1, smokeAmount * 1.3f), false, false);
								particle.clearMeshOnDestruct = true;
							}
							
							
						}
					}	
				}
			}
			}	
		}
		
		if(!replayMode && !_isDead) {
			// Volume follows (drift / 7.5 - 0.1) cubed, clamped to 0..1: drift 7.5 gives 0.729 of
			// the maximum and drift 8.25 or more gives the full maximum.
			float drift_val = drift / 7.5f;

			drift_val -= 0.1f;

			float desiredScreechVolume = Mathf.Clamp(drift_val * drift_val * drift_val, 0, 1) * maximumTireScreechVolume;

			if(!GE_GameEngine.instance.firstTouch) {
				desiredScreechVolume = 0;
			}

			// Below 20% of the maximum the volume eases toward the target scaled by
			// tireVolQuietenSpeed; above it, at the plain rate.
			if(desiredScreechVolume < 0.2f * maximumTireScreechVolume) {
				_tireVol += (desiredScreechVolume - _tireVol) * tireVolQuietenSpeed * MGTime.delta20;
			} else {
				_tireVol += (desiredScreechVolume - _tireVol) * MGTime.delta20;
			}

			MGSoundManager.instance.setSoundVolByName(_tireloop.soundName, _tireVol);

            if(_customMusicLoop != null) {
                // Hard drifts duck the music: drift 0 clamps to full volume, while drift 20 with
                // turn effect 1 gives about 0.1, the 10% floor.
                float songTurnEffect = 1 / (drift * 0.5f * _customMusicTurnEffect + 0.001f) * _customMusicVolume;
                float music_vol = Mathf.Clamp(songTurnEffect, _customMusicVolume * 0.1f, _customMusicVolume);
                
                _currentMusicVol = Mathf.Lerp(_currentMusicVol, music_vol, MGTime.delta50);

                MGSoundManager.instance.setSoundVolByName(_customMusicLoop.soundName, _currentMusicVol);
            }
		} else {
			if(MGSoundManager.instance.loopIsActive(_tireloop.soundName)) {
				MGSoundManager.instance.stopLoopByName(_tireloop.soundName);
			}

            if(_customMusicLoop != null && MGSoundManager.instance.loopIsActive(_customMusicLoop.soundName)) {
                MGSoundManager.instance.stopLoopByName(_customMusicLoop.soundName);
            }
		}
		
		if(isInUI || isDead || replayMode) {
			if(MGSoundManager.instance.loopIsActive(_tireloop.soundName)) {
				MGSoundManager.instance.stopLoopByName(_tireloop.soundName);
			}
		}
		
		// Skid lines are drawn only on high performance: drift above 0.5 creates any missing line,
		// stamped with the current frame id, and adds a point at each trail transform; lower drift
		// retires the lines so the next drift starts new ones.
		if(reInstanceTrails) {
			if(GE_GameSettings.performanceLevel == GE_GameSettings.PERFORMANCE_HIGH && !replayMode) {
				if(drift > 0.5f) {
					
					if(_skid_FL == null) {
						_skid_FL = this.createObj<GE_SkidLine>(GE_Assets.instance.skidLine);
						_skid_FL.startingFrameID = GE_GameEngine.instance.frameID;
					}
					if(_skid_FR == null) {
						_skid_FR = this.createObj<GE_SkidLine>(GE_Assets.instance.skidLine);
						_skid_FR.startingFrameID = GE_GameEngine.instance.frameID;
					}
					if(_skid_RL == null) {
						_skid_RL = this.createObj<GE_SkidLine>(GE_Assets.instance.skidLine);
						_skid_RL.startingFrameID = GE_GameEngine.instance.frameID;
					}
					if(_skid_RR == null) {
						_skid_RR = this.createObj<GE_SkidLine>(GE_Assets.instance.skidLine);
						_skid_RR.startingFrameID = GE_GameEngine.instance.frameID;
					}
					
					_skid_FL.skidWidth = tireSkidWidth;
					_skid_FR.skidWidth = tireSkidWidth;
					_skid_RL.skidWidth = tireSkidWidth;
					_skid_RR.skidWidth = tireSkidWidth;
					
					_skid_FL.addPoint(tr_FL.transform.position);
					_skid_FR.addPoint(tr_FR.transform.position);
					_skid_RL.addPoint(tr_RL.transform.position);
					_skid_RR.addPoint(tr_RR.transform.position);
				} else {
					
					if(_skid_FL != null) {
						_oldSkids.Add(_skid_FL);
						_skid_FL = null;
					}
					if(_skid_FR != null) {
						_oldSkids.Add(_skid_FR);
						_skid_FR = null;
					}
					if(_skid_RL != null) {
						_oldSkids.Add(_skid_RL);
						_skid_RL = null;
					}
					if(_skid_RR != null) {
						_oldSkids.Add(_skid_RR);
						_skid_RR = null;
					}
				}
			}
		}
		
		// Kept last so _motionVec covers this frame's full movement for the gib forces in die.
		_motionVec = transform.position - _lastPosition;
		_lastPosition = transform.position;
	}
	
	/// <summary>
	/// Fixed turn per call for menu display; the rear wheels turn 20 times faster than the front.
	/// </summary>
	public void MenuSpinWheels() {
		w_model_fl.transform.Rotate(0.666f, 0, 0);
		w_model_fr.transform.Rotate(0.666f, 0, 0);
		w_model_rl.transform.Rotate(13.333f, 0, 0);
		w_model_rr.transform.Rotate(13.333f, 0, 0);
	}
	public void StopScreech () {
		MGSoundManager.instance.stopLoopByName (_tireloop.aClip.name);
	}

	public GE_CarRecolors carRecolors;

    /// <summary>
    /// Starts at -1 so that the first SetCarColor call always applies.
    /// </summary>
    [System.NonSerialized]
    public int selectedCarColor = -1;

	[HideInInspector]
	public MGBaseObject uiLevelSelectIcon;
	
	[HideInInspector]
	public MGBaseObject selectionTick;
	[HideInInspector]
	public float turnTableSpeed;
	[HideInInspector]
	public MGBaseObject uiTickObj;
    [HideInInspector]
	public float carUIX;
	
	public GameObject basePivot;
	public GameObject inerPivot;
	public bool IsFreeButLocked()
	{
		return Data.Cars.GetCar (carDataID).IsFreeButLocked ();
	}

	private static Dictionary<string, int> ec;

	public GE_CarBoom customBoom;

	public GameObject alternateGibs;
	public bool useAlternateGibs;
}
