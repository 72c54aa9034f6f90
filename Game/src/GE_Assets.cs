/*
 * Central asset registry: Start calls init, which registers this component as the static instance
 * and loads the preloader sprite sheet; loadMainAssets then loads the menu sheets and sounds once.
 * Inspector fields hold colours, shaders, materials and prefabs. Fonts are picked per language
 * from two lists, fall back to English, and are cached until the chosen language changes. Car
 * prefabs are loaded from Resources into a sorted list and a dictionary keyed by ID. LoadCars
 * fills these, while UnloadUnusedCars and UnloadCar trim them using the slot array kept from the
 * last load.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class GE_Assets : MonoBehaviour
{	
	#region private variables
	/// <summary>
	/// Set by init, so the static instance accessor returns null until Start has run on one
	/// component.
	/// </summary>
	static GE_Assets _instance;
	#endregion
	
	#region colors
	
	[Header("Colors")]
   	[Space(10)]
    public Color color_UI_beige;
	public Color color_UI_gold;
	public Color color_UI_darkGrey;
	public Color citySkyColor;
	#endregion
	
	#region materials
	public Transform engineSound;
	public Material mat_mask;
	public Material mat_maskText;
	public Shader maskedUiShader;
	public Material mat_black;
	public Material mat_ground_grass;
	public Material mat_ground_concrete;
	public Shader fanfareShader;
	[Space(10)]
	[Header("Object Fog Shaders (low, medium, high quality)")]
	    public Shader unlitShader;
		public Shader unlitTransparentShader;
	    public Shader mediumShader;    
	    public List<Shader> standardCurvedFogShaders;		// [0] = low, [1] = medium, [2] = high
		public List<Shader> transparentShaders;				// [0] = low, [1] = medium, [2] = high
	#endregion
	
	#region fonts
	/// <summary>
	/// Pairs a font with the language it serves; serializable so the two font lists can be filled
	/// in the Inspector.
	/// </summary>
	[System.Serializable]
	public class LocalisedFont
	{
		public Font font;
		public DTranslation.eLanguage lang;
	}
	[Space(10)]
	[Header("Fonts")]
	public Font comboFont;

	/// <summary>
	/// Language the cached roboto font was picked for; chosenfont_roboto being null forces a first
	/// lookup whatever this starts as.
	/// </summary>
	DTranslation.eLanguage lastLoadedFontLanguage_roboto;
	Font chosenfont_roboto;
	public Font currentFont
	{
		get
		{
			// Recomputes only when the chosen language changed or nothing is cached yet; e.g.
			// switching to a language with no entry in fonts_roboto caches and returns the English
			// entry.
			if(lastLoadedFontLanguage_roboto != GE_GameSettings.chosenLanguage || chosenfont_roboto == null)
			{
				lastLoadedFontLanguage_roboto = GE_GameSettings.chosenLanguage;
				LocalisedFont chosenFont = fonts_roboto.Find(r => r.lang == GE_GameSettings.chosenLanguage);
				if(chosenFont != null)		chosenfont_roboto = chosenFont.font;
				else
				{
					chosenFont = fonts_roboto.Find(r => r.lang == DTranslation.eLanguage.en);
					chosenfont_roboto = chosenFont.font;
				}


				return chosenFont.font;
				
			}				
			return chosenfont_roboto;
		}
	}
	


	public void Start()
	{
		init();
	}

	public Font GetFont(DTranslation.eLanguage lang)
	{
		return GetFont(lang, fonts_roboto);
	}


	DTranslation.eLanguage lastLoadedFontLanguage_DIN;
	Font chosenfont_DIN;
	public Font font_DINAlternateBold
	{
		get
		{
			// Same caching rule as currentFont, applied to the DIN list with its own cached
			// language and font.
			if(lastLoadedFontLanguage_DIN != GE_GameSettings.chosenLanguage || chosenfont_DIN == null)
			{
				lastLoadedFontLanguage_DIN = GE_GameSettings.chosenLanguage;
				LocalisedFont chosenFont = fonts_DIN.Find(r => r.lang == GE_GameSettings.chosenLanguage);
				if(chosenFont != null)		chosenfont_DIN = chosenFont.font;
				else
				{
					chosenFont = fonts_DIN.Find(r => r.lang == DTranslation.eLanguage.en);
					chosenfont_DIN = chosenFont.font;
				}


				return chosenFont.font;
				
			}				
			return chosenfont_DIN;
		}
	}

	public Font GetFont_DIN(DTranslation.eLanguage lang)
	{
		return GetFont(lang, fonts_DIN);
	}

	/// <summary>
	/// Looks up the font for lang in the given list and falls back to the English entry; unlike the
	/// properties, it caches nothing.
	/// </summary>
	Font GetFont(DTranslation.eLanguage lang, List<LocalisedFont> fontList)
	{
		LocalisedFont lfont = fontList.Find(r=>r.lang == lang);
		if(lfont == null)		lfont = fontList.Find(r=>r.lang == DTranslation.eLanguage.en);
		return lfont.font;
	}

	/// <summary>
	/// Reading both properties refreshes their caches for the current language; the values
	/// themselves are discarded.
	/// </summary>
	public void RefreshFonts()
	{
		Font f = currentFont;
		f = font_DINAlternateBold;
	}

	/// <summary>
	/// Always taken from the DIN list, not the roboto one.
	/// </summary>
	public Font englishFont { get { return fonts_DIN.Find(r => r.lang == DTranslation.eLanguage.en).font; } }

	public bool DoesFontMatch(Font chosenFont, DTranslation.eLanguage lang)
	{
		
		// Compares by name only, so a font matches if it is named like either the DIN or the
		// roboto font chosen for lang, including the English fallback.
		return chosenFont.name == GetFont_DIN(lang).name || chosenFont.name == GetFont(lang).name;
	}

	public List<LocalisedFont> fonts_roboto;
	public List<LocalisedFont> fonts_DIN;
	#endregion
	
	#region cars
	public Transform defaultCar;
	public List<Transform> driftSmoke;
	#endregion
	
	#region core prefabs
	[Space(10)]
	[Header("Core Prefabs")]
	public Transform engineTransform;
	public Transform menuTransform;
	#endregion
	
	#region game prefabs
	[Space(10)]
	[Header("General Prefabs")]
	public Transform carCam;
	public Transform carBoom;
	public Transform carBoom_retro;
	public Transform skidLine;
	public Transform fanfareFlare;
	public Transform coin;
	public Transform coinChina;
	public Transform tutorialFinger;
	public Transform uiSmokeParticles;
	public Transform dynamicBarrier;
	public Transform driver_ragdoll;
	#endregion
	/// <summary>
	/// Guards loadMainAssets so its sheets and sounds load only once.
	/// </summary>
	bool _hasLoadedMainAssets = false;
	/// <summary>
	/// Prefab transforms found by the last LoadCars call; rejected ones are nulled, and
	/// UnloadUnusedCars compacts it to the cars it keeps.
	/// </summary>
	Transform[] cars;

    public List<GE_PlayerCar> _loadedCars = new List<GE_PlayerCar>();
    /// <summary>
    /// Keyed by carDataID and kept in step with _loadedCars by the adds and removes in this class.
    /// </summary>
    private Dictionary<string, GE_PlayerCar> _loadedCarsDictionary = new Dictionary<string, GE_PlayerCar>();
	
	
	/// <summary>
	/// Initial loading
	/// </summary>
	public void init()
	{
		_instance = this;
		MGAtlasLoader loader = new MGAtlasLoader();
		MGBitmapFontLoader bmft = new MGBitmapFontLoader();
		
		// Default colour for text fields created after this point.
		MGTextField.defaultColor = Color.white;
		// load the bare bones (i.e. for initial preloader)

		MGAtlasLoader.loadSheet("spritesheets/", "sheet_ui_preloader", null, 0, 0);
	}

	/// <summary>
	/// Loads the remaining master assets allowing a general menu
	/// </summary>
	public void loadMainAssets()
	{

		if(_hasLoadedMainAssets)
		{
			return;
		}
		// The UI sheets use the overexpose vertex-colour shader found by name, while the gameplay,
		// sponsor logo and large sheets pass null instead.
		MGAtlasLoader.loadSheet("spritesheets/", "sheet_ui_bg", Shader.Find("MG/MGBasic_VColor_TexOverexpose"), 0, 0);
		MGAtlasLoader.loadSheet("spritesheets/", "sheet_ui_title", Shader.Find("MG/MGBasic_VColor_TexOverexpose"), 0, 0);
		MGAtlasLoader.loadSheet("spritesheets/", "sheet_ui_menu", Shader.Find("MG/MGBasic_VColor_TexOverexpose"), 0, 0);
		MGAtlasLoader.loadSheet("spritesheets/", "sheet_ui_dm", Shader.Find("MG/MGBasic_VColor_TexOverexpose"), 0, 0);

        MGAtlasLoader.loadSheet("spritesheets/", "sheet_ui_levelSelect", Shader.Find("MG/MGBasic_VColor_TexOverexpose"), 0, 0);

		MGAtlasLoader.loadSheet("spritesheets/", "sheet_gp_01", null, 0, 0);
		MGAtlasLoader.loadSheet("spritesheets/", "sheet_ui_sponsorLogos", null, 0, 0);
		MGAtlasLoader.loadSheet("spritesheets/", "sheet_ui_largeThings", null, 0, 0);
		
		// Loads every sound in the sound folder through the shared sound manager.
		MGSoundManager.instance.loadSoundsInFolder("sound");

		_hasLoadedMainAssets = true;
	}
	
	/// <summary>
	/// A car is taken if loadAll is set, its carDataID is in carsToLoad, loadIfCarCode is set and
	/// it has a sponsor unlock code, or its specialUnlockID equals a non-empty specialUnlockID;
	/// e.g. LoadCars(false, null, false, "x") takes only cars whose specialUnlockID is "x".
	/// </summary>
	public void LoadCars(bool loadAll = true, List<string> carsToLoad = null, bool loadIfCarCode = false, string specialUnlockID = "")
	{

		// Reassigned on every call with all prefabs under cars/, so the slots from an earlier call
		// are replaced.
		cars = Resources.LoadAll<Transform>("cars/");
		for(int i = 0; i < cars.Length; i++)
		{
			GE_PlayerCar car = cars[i].GetComponent<GE_PlayerCar>();
			if(car != null)
            {
				if(loadAll == true ||
					(carsToLoad != null && carsToLoad.Contains(car.carDataID)) ||
					(loadIfCarCode == true && car != null && car.sponsorUnlockCode != string.Empty) || (!string.IsNullOrEmpty(specialUnlockID) && car.specialUnlockID == specialUnlockID))
				{
                    // Cars already loaded are not added again to the list or the dictionary.
                    // They keep their slot in cars below.
                    if (loadedCars.ContainsKey(car.carDataID) == false)
                    {
                        loadedCarsList.Add(car);
                        if (loadedCars.ContainsKey(car.carDataID) == false)
                        {
                            loadedCars.Add(car.carDataID, car);
                        }
                        continue;
                    }
				}
				// Cars loaded by an earlier call keep their slot, so UnloadUnusedCars can still remove them.
				if(loadedCars.ContainsKey(car.carDataID)) continue;
				car = null;
				cars[i] = null;
				Resources.UnloadAsset(cars[i]);
			}
		}


		// Asks Unity to release assets no longer referenced, such as prefabs whose slot was nulled
		// above.
		Resources.UnloadUnusedAssets();



        // Sorted by SortCars so the list order follows sortOrder, then display name.
        _loadedCars.Sort(SortCars);

    }

    /// <summary>
    /// When the dictionary holds a non-null car under this string, that car is returned; otherwise
    /// the prefab cars/prefabName is loaded from Resources and added to neither collection.
    /// </summary>
    public GE_PlayerCar LoadSingleCar(string prefabName)
    {
        //Note: added loadedCad Dictionary since 'Resources.Load' loads a new copy of the prefab as opposed to an existing copy.
        
        if (_loadedCarsDictionary.ContainsKey(prefabName) && _loadedCarsDictionary[prefabName] != null)
        {
            return _loadedCarsDictionary[prefabName];
        }

        return Resources.Load<GE_PlayerCar>("cars/" + prefabName);
    }

    /// <summary>
    /// Orders by sortOrder ascending and breaks ties with a culture-sensitive name comparison; e.g.
    /// sortOrder 1 against 2 gives -1, placing x first.
    /// </summary>
    private int SortCars(GE_PlayerCar x, GE_PlayerCar y)
    {
        if (x.sortOrder > y.sortOrder)
        {
            return 1;
        }
        else if (x.sortOrder < y.sortOrder)
        {
            return -1;
        }

        return string.Compare(x.carDisplayName, y.carDisplayName);
    }

    public void UnloadUnusedCars()
	{
		List<Transform> keptCars = new List<Transform>();
		for(int i = 0; i < cars.Length; i++)
		{
			if(cars[i] != null)
			{
				GE_PlayerCar car = cars[i].GetComponent<GE_PlayerCar>();
				// A car is dropped only if it is neither the selected car nor the most used car;
				// when getMostUsedCar returns null the condition fails and every car is kept.
				if(car != null && car.carDataID != GE_GameSettings.selectedCar && GE_GameSettings.getMostUsedCar() != null && car.carDataID != GE_GameSettings.getMostUsedCar().carDataID)
				{
					if(loadedCarsList != null)
					{
						if(loadedCars != null && loadedCars.ContainsKey(car.carDataID))
						{
							loadedCars.Remove(car.carDataID);
						}
						if(car != null)
							loadedCarsList.Remove(car);
					}
					car = null;
					cars[i] = null;
				}
				else if(cars[i] != null)
				{
					keptCars.Add(cars[i]);
				}
			}
		}
		// Compacts the slot array to the kept cars, dropping null slots.
		cars = keptCars.ToArray();
		keptCars = null;
		Resources.UnloadUnusedAssets();


        loadedCarsList.Sort(SortCars);
    }

    /// <summary>
    /// Removes the car from whichever collections hold it, then asks Unity to release unreferenced
    /// assets and re-sorts the list.
    /// </summary>
    public void UnloadCar(GE_PlayerCar car)
    {
        if (loadedCars.ContainsKey(car.carDataID))
        {
            loadedCars.Remove(car.carDataID);
        }
        if (loadedCarsList.IndexOf(car) != -1)
        {
            loadedCarsList.Remove(car);
        }
        car = null;
        Resources.UnloadUnusedAssets();

        loadedCarsList.Sort(SortCars);
    }

    /// <summary>
    /// Counts entries in the car data sheet that are free but locked, logging each one's DataID as
    /// a warning.
    /// </summary>
    public int getNumLockedCarsFromSheet()
	{
		int count = 0;
		foreach(DataTypes.Cars c in Data.Cars)
		{
			if(c.IsFreeButLocked())
			{
				Debug.LogWarning("Locked car: " + c.DataID);
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Counts the same condition over loaded cars only, so it can be lower than the sheet count
	/// when not every car is loaded.
	/// </summary>
	public int getNumNormalLockedCars()
	{
		int count = 0;
		foreach(GE_PlayerCar c in _loadedCars)
		{
			if(c.IsFreeButLocked())
			{
				count++;
			}
		}
		return count;
	}
	
	/// <summary>
	/// Both accessors return the backing collections themselves, so callers that edit them change
	/// this registry's state.
	/// </summary>
	public List<GE_PlayerCar> loadedCarsList { get { return _loadedCars; }}
	public Dictionary<string, GE_PlayerCar> loadedCars { get { return _loadedCarsDictionary; } } 
	#region singleton
	public static GE_Assets instance { get { return _instance; }}
	#endregion
}
