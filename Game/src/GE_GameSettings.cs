/*
 * Keeps the game's saved settings and progress as static members of one class. Most members are
 * thin properties over MGLocalStorage keys, and each supplies its default when it reads a value.
 * On top of that storage the class runs several systems: the mission chain, where a GE_MissionItem
 * is built from a stored mission number and moves on when a stat check passes or the mission is
 * skipped; a coin balance and lifetime stats that set achievements at thresholds; a freebie
 * countdown whose wait grows with each claim; daily rewards; a beta expiry countdown; a randomly
 * scheduled track that opens for a short time; rating prompts; and performance levels. Several
 * getters also write storage, and all timers read UnbiasedTime. init or generateMission must run
 * before any member that dereferences the current mission.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DataTypes;


public class GE_GameSettings
   {
    /// <summary>
    /// Values stored under performanceLevel. Only PERFORMANCE_LOW has a second effect: the
    /// performanceLevel setter also switches lowPerformanceMode on.
    /// </summary>
    public const int PERFORMANCE_HIGH   = 0;
    public const int PERFORMANCE_MED    = 1;
    public const int PERFORMANCE_LOW    = 2;


    // #########################################################

    private static DateTime _cachedBetaExpirationTime;
    /// <summary>
    /// Together with _cachedBetaExpirationTime, caches the parsed beta anchor for the session.
    /// betaExpiration reads storage only while this flag is false and reuses the cached time after
    /// that.
    /// </summary>
    private static bool     _isBetaExpirationTimeCached = false;

    /// <summary>
    /// The last freebie claim time, held in memory. claimFreebie updates it directly, and
    /// timeTilFreebie loads it from storage only once, while _isFreebieTimeCached is still false.
    /// </summary>
    private static DateTime _cachedFreebieTime;
    private static bool     _isFreebieTimeCached        = false;



    // ########################################################
    //
    // CROSS PROMO

    public static float minimumDistanceToShowAd         = 30;
    public static float minimumMinutesToShowFirstAd     = 1.75f;
    public static float minimumMinutesBetweenAds        = 1.5f;
    public static float bonusAdFreeBuffer               = 0; // time (minutes) added to minimums in above variables
    public static int   minimumRacesBetweenAds          = 4;       // number of races the player must go on before an ad will show (it'll wait this many regardless of how many seconds they've played)
    public static int   maxRacesBetweenAds              = 4;       // number of races the player can go on before an ad will auto-trigger (basically, threshholds for minimum requirements above won't be considered)
    public static int   currentNumAdlessRaces           = 0;    // increments with each race until hits the above minimum, then resets

    /// <summary>
    /// Upper bound on mission numbers. Once the stored mission number goes past it, generateMission
    /// leaves no mission and missionAvailable turns false. It lives only in memory, so a value set
    /// through maxMissions lasts only for the session.
    /// </summary>
    private static int _maxMissions = 75;

    /// <summary>
    /// Held only in memory, so each launch starts with ads on until useAds is set.
    /// </summary>
    private static bool _useAds = true;



    // ########################################################
    //
    // CROSS PROMO

    public static List<int> freeCoinsPossibleValues         // we jumble this every time we load from persistent memory and array that has the value, then access the first value
                                            = new List<int>() { 25, 50, 75, 100, 200 };

    public static float freeCarChance = 10f;        // there's a chance that unlocking a free car will happen with your free coins - this is that chance
    public static float timeTilMaxSpeed = 22f;      // how long it takes from starting a run til we go max speed - used to scale super boost trigger & regular boost, which are reliant solely on speed




    public static int missionRewardBase = 20;   // base coin reward 
    public static int missionRewardInc = 5;     // reward icrease per successive mision

    /// <summary>
    /// -1 means the count has not been loaded yet. claimFreebie and GetFreebieWaitPeriod read the
    /// stored count on first use and then keep this copy in step with storage.
    /// </summary>
    private static int _numFreebies = -1;


    /// <summary>
    /// The mission in play, or null once the mission number goes past _maxMissions. The
    /// checkMissionParams methods return early when it is null.
    /// </summary>
    private static GE_MissionItem _currentMission;

    // ###########################################################################


    public static int coinsPreAddition = 0;

    /// <summary>
    /// Session-only flag used by CheckIsLevelUnlocked. The first announcement of the session only
    /// sets this flag; later announcements also record the track in
    /// UI_Screen_LevelSelect.lastLevelPlayed.
    /// </summary>
    private static bool hasLoadedLevelSelectBefore = false;



    public GE_GameSettings()
        {
        }




    /// <summary>
    /// Builds the mission for the stored number without comparing it with _maxMissions, unlike
    /// generateMission, so it always leaves a non-null mission in place.
    /// </summary>
    public static void init()
        {
        _currentMission = new GE_MissionItem();

        int missionNum = getMissionNum();

        _currentMission.generate ( missionNum );
        }



    ////////////////////////////////////////////////


    public static void registerAchievements()
        {
        // Registers the achievement IDs 0 through 38 by their enum names, so the loop bound has to
        // track the number of GameAchievementID members to register.
        for (int i = 0; i < 39; i++)
            {
            Debug.Log("registering achievements: " + ((GameAchievementID)i).ToString() );

            GameCenterManager.RegisterAchievement( ((GameAchievementID)i).ToString() );
            }
        }







    // ##########################################################################
    //
    // Daily Reward values


    public static int updateRewardCoins
        {
        get { return 250; }
        }


    public static int maxMissions
        {
        get { return _maxMissions; }
        set { _maxMissions = value; }
        }


    /// <summary>
    /// Coin amounts paid by giveDailyReward for days 1 to 5. Day 6 pays dailyRewardDay6 only once
    /// the daily reward car has already been unlocked.
    /// </summary>
    public static int dailyRewardDay1
        {
        get { return 50; }
        }


    public static int dailyRewardDay2
        {
        get { return 100; }
        }


    public static int dailyRewardDay3
        {
        get { return 200; }
        }

    public static int dailyRewardDay4
        {
        get { return 400; }
        }

    public static int dailyRewardDay5
        {
        get { return 600; }
        }

    public static int dailyRewardDay6
        {
        get { return 1000; }
        }



    /// <summary>
    /// Both accessors keep DTranslation.language in step. The setter saves the enum name and
    /// applies it. The getter parses the saved name (en when none is saved) and applies it before
    /// returning, so merely reading this property also switches the active language.
    /// </summary>
    public static DTranslation.eLanguage chosenLanguage
        {
        set
            {
            MGLocalStorage.setString( "chosenLanguage", value.ToString() );

            DTranslation.language = value;
            }
        get
            {
            DTranslation.language = (DTranslation.eLanguage) Enum.Parse( typeof ( DTranslation.eLanguage), MGLocalStorage.getString( "chosenLanguage", DTranslation.eLanguage.en.ToString() ) );

            return DTranslation.language;
            }
        }



    // ##########################################################

    public static int baseCarCost
        {
        set
            {
            MGLocalStorage.setInt( "baseCarCost", value ) ;
            }
        get
            {
            return MGLocalStorage.getInt( "baseCarCost", 250 );
            }
        }



    public static int carCostIncrease
        {
        set
            {
            MGLocalStorage.setInt( "carCostIncrease", value ) ;
            }
        get
            {
            return MGLocalStorage.getInt( "carCostIncrease", 10 );
            }
        }


    /// <summary>
    /// Raises any saved value below its floor (150 base, 20 per car) and writes it back before
    /// pricing. With the defaults 250 and 10, the increase is raised to 20, so with 3 cars owned
    /// the price is 250 + 3 × 20 = 310.
    /// </summary>
    public static int carCost
        {
        get 
            {
            if ( baseCarCost < 150 )
                {
                baseCarCost = 150;
                }
            if ( carCostIncrease < 20 )
                {
                carCostIncrease = 20;
                }

            return baseCarCost + ( numCarsOwned * carCostIncrease ); 
            }
        }




    //  ------------------------


    public static bool useAds
        {
        set
            {
            _useAds = value;
            }
        get
            {
            return _useAds;
            }
        }



 
    /// <summary>
    /// The getter ignores the share anchor and the didShareForCoins flag and always reports false.
    /// </summary>
    public static bool eligibleForShareCoins
        {
        get
            {
            return false;
            }
        }


    public static void resetShareCoinsAnchorPoint()
        {
        DateTime now = UnbiasedTime.Instance.Now();

        MGLocalStorage.setString( "shareCoinsAnchor", now.ToString() );
        }


    public static void resetFreebieAnchorPoint()
        {
        DateTime now = UnbiasedTime.Instance.Now();

        MGLocalStorage.setString( "lastFreebieDate", now.ToString() );
        }


    /// <summary>
    /// Marks the share reward as taken and restarts the share anchor at the current unbiased time.
    /// It then pays 100 coins through addCoins, which also counts them toward lifetime totals and
    /// achievements.
    /// </summary>
    public static void redeemCoinsForSharing()
        {
        MGLocalStorage.setInt( "didShareForCoins", 1 );
        resetShareCoinsAnchorPoint();
        
        addCoins( 100 );
        }


    /// <summary>
    /// Half the current mission's reward, using integer division: a reward of 45 costs 22. It
    /// dereferences _currentMission, which must be set by init or generateMission first.
    /// </summary>
    public static int missionSkipCost 
        {
        get
            {
            return _currentMission.getReward () / 2;
            }
        }




    // #################################################################
   
    
    
    public static int runsBetweenDoubleCoinOffer
        {
        set
            {
            MGLocalStorage.setInt( "runsBetweenDoubleCoinOffer", value );
            }
        get
            {
            return MGLocalStorage.getInt( "runsBetweenDoubleCoinOffer", 0 );
            }
        }



    // #################################################################


    public static int currentMissionAttempts
        {
        // The key contains the current mission number, as in mission_7_attempts, so each mission
        // keeps its own count and the next mission starts at 0.
        set
            {
            MGLocalStorage.setInt( "mission_" + _currentMission.missionNum + "_attempts", value );
            }
        get
            {
            return MGLocalStorage.getInt( "mission_" + _currentMission.missionNum + "_attempts", 0 );
            }
        }





    // #################################################################


    public static bool missionAvailable
        {
        // Compares the stored number directly with _maxMissions, so it agrees with generateMission
        // about when the mission chain has run out.
        get
            {
            return ( getMissionNum () <= _maxMissions );
            }


        }




    

    public static int distancePerCarColorUnlock
        {
            get
            {
            return 100000;
            }
        }






    /// <summary>
    /// Moves to the next mission without marking the current one passed or paying its reward. The
    /// skip is counted in missionsSkipped, the stored number goes up, and generateMission builds
    /// the next mission from it, or none after the last.
    /// </summary>
    public static void skipMission ()
        {
        int missionNum = getMissionNum();
        
        missionsSkipped ++;

        // fire off analytics event
        GE_Analytics.SkipMission( missionNum );


        missionNum ++;
        MGLocalStorage.setInt( "missionNum", missionNum );

        generateMission (); 
        }




    

    /// <summary>
    /// Runs at most once per mission: each caller checks passed first, and this method sets passed
    /// before doing anything else.
    /// </summary>
    private static void missionPassed ()
        {
        Debug.Log ( "mission passed");

        _currentMission.passed = true;

        int missionNum = getMissionNum();

        // fire off analytics event
        GE_Analytics.PassMission( missionNum ); 
        

        // The mission number is advanced before the achievement checks; numbering starts at 1,
        // so the missions completed are one fewer than it.
        missionNum ++;
        MGLocalStorage.setInt( "missionNum", missionNum );



        // After the increment, passing mission 5 gives 6 > 5 and passing mission 25 gives 26 > 25.
        // Every later pass sets the same achievements again.
        if ( missionNum > 25 )
            {
            MGGameServices.SetAchievement( Data.achievement.missions_25, true );
            }


        if ( missionNum > 5 )
            {
            MGGameServices.SetAchievement( Data.achievement.missions_5, true );
            }



        // update pause menu
        if ( UI_Screen_Gameplay.instance != null )
            {
            // The UI and engine hooks are each skipped when their instance is absent. A pass
            // outside gameplay then only updates storage and analytics.
            UI_Screen_Gameplay.instance.showMissionPassed( _currentMission );
            }


        // add mission coins to display in gameplay ui
        if ( GE_GameEngine.instance != null )
            {
            // Hands the reward to the engine to display. This method does not call addCoins
            // itself.
            GE_GameEngine.instance.addMissionCoins( _currentMission.getReward() );
            }
        }



    /// <summary>
    /// Replaces the current mission using the stored number. With _maxMissions at 75, number 75
    /// still builds a mission, but 76 sets it to null and turns the stat checks into no-ops.
    /// </summary>
    public static void generateMission ()
        {
        _currentMission = new GE_MissionItem();

        int missionNum = getMissionNum();


        Debug.Log( "missionNum: " + missionNum + " _maxMissions: " + _maxMissions );


        if ( missionNum <= _maxMissions )
            {
            _currentMission.generate( missionNum );
            }
        else
            {
            _currentMission = null;
            }

        Debug.Log( "_currentMission: " + _currentMission );
        }



    /// <summary>
    /// Forwards the run's combo value to the mission. The first true result fires missionPassed,
    /// and later true results are ignored because passed is then set. The four methods below follow
    /// the same pattern for coins collected, distance, time on track and time spent drifting.
    /// </summary>
    public static void checkMissionParams_coinCombo ( int inVal )
        {
        if ( _currentMission == null ) 
            {
            return;
            }


        if ( _currentMission.checkMissionParams_coinCombo( inVal ) == true )
            {
            if ( _currentMission.passed == false )
                {
                missionPassed();
                }
            }
        }


    public static void checkMissionParams_coinCollected ( int inVal )
        {
        if ( _currentMission == null ) 
            {
            return;
            }


        if ( _currentMission.checkMissionParams_coinCollected( inVal ) == true )
            {
            if ( _currentMission.passed == false )
                {
                missionPassed();
                }
            }
        }


    public static void checkMissionParams_distance ( float inVal )
        {
        if ( _currentMission == null ) 
            {
            return;
            }


        if ( _currentMission.checkMissionParams_distance( inVal ) == true )
            {
            if ( _currentMission.passed == false )
                {
                missionPassed();
                }
            }
        }

    
    public static void checkMissionParams_onTrackTime ( float inVal )
        {
        if ( _currentMission == null ) 
            {
            return;
            }


        if ( _currentMission.checkMissionParams_onTrackTime( inVal ) == true )
            {
            if ( _currentMission.passed == false )
                {
                missionPassed();
                }
            }
        }

    
    public static void checkMissionParams_timeSpentDrifting ( float inVal )
        {
        if ( _currentMission == null ) 
            {
            return;
            }


        if ( _currentMission.checkMissionParams_timeSpentDrifting( inVal ) == true )
            {
            if ( _currentMission.passed == false )
                {
                missionPassed();
                }
            }
        }








    // ###################################################



    public static void addToTotalDistance ( int val )
        {
        int currentVal = MGLocalStorage.getInt( "totalDistance", 0 );
        currentVal += val;

        MGLocalStorage.setInt( "totalDistance", currentVal );

        // Thresholds are tested against totalDistanceAdjusted, the stored total divided by 10 and
        // rounded. A raw total of 50,000 reads as 5,000 and sets total_5000 and total_1337. Every
        // threshold already reached is set again on each call.
        if ( totalDistanceAdjusted >= 1234567 )
            {
            MGGameServices.SetAchievement( Data.achievement.total_1234567, true );
            }

        if ( totalDistanceAdjusted >= 250001 )
            {
            MGGameServices.SetAchievement( Data.achievement.total_250001, true );
            }

        if ( totalDistanceAdjusted >= 100000 )
            {
            MGGameServices.SetAchievement( Data.achievement.total_100000, true );
            }

        if ( totalDistanceAdjusted >= 25000 )
            {
            MGGameServices.SetAchievement( Data.achievement.total_25000, true );
            }

        if ( totalDistanceAdjusted >= 9001 )
            {
            MGGameServices.SetAchievement( Data.achievement.total_9001, true );
            }

        if ( totalDistanceAdjusted >= 5000 )
            {
            MGGameServices.SetAchievement( Data.achievement.total_5000, true );
            }

        if ( totalDistanceAdjusted >= 1337 )
            {
            MGGameServices.SetAchievement( Data.achievement.total_1337, true );
            }
        }



    public static int totalDistance
        {
        get
            {
            return MGLocalStorage.getInt( "totalDistance", 0 );
            }
        }



    public static int totalDistanceAdjusted
        {
        get
            {
            return divideDistanceValue( totalDistance );
            }
        }



    // for distance display:
    // Compile down the distance value to something more user friendly and snappy.
    public static int divideDistanceValue( int inVal )
        {
        // Mathf.Round sends halves to the even neighbour: 1,234 gives 123, 15 gives 2 and 25 also
        // gives 2.
        return ( (int)Mathf.Round( inVal / 10.0f ) );
        }
        
        

    public static string totalDistanceDisplay
        {
        get
            {
            // The n0 format adds group separators for the current culture and shows no decimals.
            return totalDistanceAdjusted.ToString("n0");
            }
        }



    // ------------------------------
    

    public static void addToTotalDeatths ( int val )
        {
        // Feeds totalDeaths, which canAskRating compares with howManyDeathsBeforeSecondRate before
        // a second rating prompt.
        int currentVal = MGLocalStorage.getInt( "totalDeaths", 0 );
        currentVal += val;

        MGLocalStorage.setInt( "totalDeaths", currentVal );

        }




    // ------------------------------
    

    public static void addToTotalDriftingTime ( float val )
        {
        // Stored as float seconds under its own key. The int timeDriftingAllTime further down is a
        // separate value.
        float currentVal = MGLocalStorage.getFloat( "totalDriftingTime", 0 );
        currentVal += val;

        MGLocalStorage.setFloat( "totalDriftingTime", currentVal );

        }



    public static float totalDriftingTime
        {
        get
            {
            return MGLocalStorage.getFloat( "totalDriftingTime", 0 );
            }
        }




    // ------------------------------
    

    public static void addToDrySpell ( int val )
        {
        // Counts runs in a row without a coin until clearDrySpell resets it to 0. The no_coins
        // achievement fires only when the count is exactly 5, so with steps of 1 it fires on the
        // fifth run.
        int currentVal = MGLocalStorage.getInt( "runsSinceLastCoin", 0 );
        currentVal += val;

        MGLocalStorage.setInt( "runsSinceLastCoin", currentVal );

        if ( currentVal == 5 )
            {
            MGGameServices.SetAchievement( Data.achievement.no_coins, true );
            }
        }


    public static void clearDrySpell ()
        {
        MGLocalStorage.setInt( "runsSinceLastCoin", 0 );
        }

    // ------------------------------
    

    public static void addToUnder30Runs ( int val )
        {
        // Same pattern as the dry spell: under_30 fires when the count is exactly 5, and
        // clearUnder30Runs starts the count again.
        int currentVal = MGLocalStorage.getInt( "runsLessThan30", 0 );
        currentVal += val;

        MGLocalStorage.setInt( "runsLessThan30", currentVal );


        if ( currentVal == 5 )
            {
            MGGameServices.SetAchievement( Data.achievement.under_30, true );
            }
        }


    public static void clearUnder30Runs ()
        {
        MGLocalStorage.setInt( "runsLessThan30", 0 );
        }




    // ------------------------------

    public static void addCarDistance( string carName, int val )
        {
        // Each car keeps two counters keyed by its name, distanceInCar_ and distanceInCarAlltime_.
        // Both grow by the same amount here, and getMostUsedCar ranks cars by the all-time one.
        int currentVal = MGLocalStorage.getInt( "distanceInCar_" + carName, 0 );
        currentVal += val;

        MGLocalStorage.setInt( "distanceInCar_" + carName, currentVal );

        
        currentVal = MGLocalStorage.getInt( "distanceInCarAlltime_" + carName, 0 );
        currentVal += val;

        MGLocalStorage.setInt( "distanceInCarAlltime_" + carName, currentVal );
        }


    public static int getDistanceAllTime ( string carName )
        {
        return MGLocalStorage.getInt( "distanceInCarAlltime_" + carName, 0 );
        }



    /// <summary>
    /// Returns null when the selected car is not among the loaded cars. Otherwise it starts from
    /// the selected car with a best of 0, so only a strictly larger all-time distance replaces it.
    /// If every car has 0, the selected car wins, and on a tie the first car met in the dictionary
    /// keeps the lead. The winner's ID is also saved in mostUsedCarID.
    /// </summary>
    public static GE_PlayerCar getMostUsedCar()
        {
        int highestVal = 0;

        if (GE_Assets.instance.loadedCars.ContainsKey(selectedCar))
            {
            GE_PlayerCar mostUsed = GE_Assets.instance.loadedCars[selectedCar];

            foreach (KeyValuePair<string, GE_PlayerCar> kv in GE_Assets.instance.loadedCars)
                {
                int currentVal = getDistanceAllTime(kv.Value.carDataID);
                if (currentVal > highestVal)
                    {
                    mostUsed = kv.Value;
                    highestVal = currentVal;
                    }
                }

            mostUsedCarID = mostUsed.carDataID;

            return mostUsed;
            }
        return null;
        }



    public static string mostUsedCarID
        {
        set
            {
            MGLocalStorage.setString( "mostUsedCarID", value );
            }
        get
            {
            // Falls back to a fixed car ID when getMostUsedCar has never saved one.
            return MGLocalStorage.getString( "mostUsedCarID", "TsubomashiEMO" );
            }
        }



    // ############################################################

    public static int totalDeaths
        {
        get
            {
            return MGLocalStorage.getInt( "totalDeaths", 0 );
            }
        }





    // ############################################################
    //
    // Bad Run Mechanic

    // this is how many bad runs (< 150m) until you enter newb mode
    public static int badRunCounter
        {
        // Writes are clamped to 0 through 10, so 12 stores 10 and -1 stores 0. A counter that was
        // never set reads as 10.
        set
            {
            MGLocalStorage.setInt( "badRunCounter", Mathf.Clamp( value, 0, 10 ) );
            }
        get
            {
            return MGLocalStorage.getInt( "badRunCounter", 10 );
            }
        }


    // this is the amount of near misses needed to get out of newb mode
    public static float badRunDistance
        {
        set
            {
            MGLocalStorage.setFloat( "badRunDistance", value );
            }
        get
            {
            return MGLocalStorage.getFloat( "badRunDistance", 1000 );
            }
        }


    // this is the amount of speed you should add to each distance added... super boost scaling is the answer
    public static float badRunSpeedStep
        {
        set
            {
            MGLocalStorage.setFloat( "badRunSpeedStep", value );
            }
        get
            {
            return MGLocalStorage.getFloat( "badRunSpeedStep", 0.05f );
            }
        }


    // in order to prevent infinite combos, we shouldn't be able to add more distance than this amount
    // we do not need to version control this, so prefs are lost on next update
    public static float badRunMinSpeedPercent
        {
        set
            {
            MGLocalStorage.setFloat( "badRunMinSpeedPercent", value );
            }
        get
            {
            return MGLocalStorage.getFloat( "badRunMinSpeedPercent", 0.6f );
            }
        }

    // #########################################

    public static void setDistanceRecord ( int record, DataTypes.Tracks track )
        {
        // Only a strictly higher distance replaces the per-track record and adds to
        // timesBeatRecord, which gates the first rating prompt in canAskRating. A tie, or a
        // distance of 0 when no record exists, changes nothing.
        int currentRecord = MGLocalStorage.getInt( "distanceRecord_" + track.id, 0 );


        if ( record > currentRecord )
            {
            MGLocalStorage.setInt( "distanceRecord_" + track.id, record );

            timesBeatRecord++;
            }
        }



    public static int getDistanceRecord ( Tracks track )
        {
        return MGLocalStorage.getInt( "distanceRecord_" + track.id, 0 );
        }


    //
    public static int getDistanceRecordAdjusted( Tracks track )
    {
        // Uses the same divide-by-10 display scaling as totalDistanceAdjusted.
        return divideDistanceValue( MGLocalStorage.getInt( "distanceRecord_" + track.id, 0 ) );
    }



    public static int getMissionNum()
        {
        // Missions are numbered from 1, so an unset key means the player is on mission 1.
        return MGLocalStorage.getInt( "missionNum", 1 );
        }






    public static GE_MissionItem getCurrentMission()
        {
        return _currentMission;
        }




    public static bool hasPlayedTutorial
        {
        set
            {
            MGLocalStorage.setInt( "hasPlayedTutorial", ( value == true ? 1 : 0 ) );
            }
        get
            {
            return ( MGLocalStorage.getInt( "hasPlayedTutorial", 0 ) > 0 );
            }
        }


    // ######################################################################

    public static bool hasPurchasediAP( string iAPID )
        {
        // Purchase flags are stored per item ID as 1 or 0, and any positive value counts as
        // purchased.
        return ( MGLocalStorage.getInt( "hasPurchasedIAP_" + iAPID, 0 ) > 0 );
        }

    public static void setItemPurchaseded( string iAPID )
        {
        MGLocalStorage.setInt( "hasPurchasedIAP_" + iAPID, 1 );
        }


    public static void setItemPurchasedStatus( string iAPID, bool value )
        {
        Debug.Log("Set Item status for " + iAPID + ": " + ((value == true) ? "PURCHASED" : "NOT PURCHASED") );

        MGLocalStorage.setInt( "hasPurchasedIAP_" + iAPID, ( (value == true) ? 1 : 0) );
        }








    // #######################################################################





    #region Freebie





    public static void claimFreebie ()
        {
        // Updates the in-memory anchor as well as storage, so timeTilFreebie sees the new claim
        // without parsing it again. The claim count is loaded lazily, then incremented and saved,
        // which lengthens the next wait in GetFreebieWaitPeriod.
        DateTime now = UnbiasedTime.Instance.Now();
        _cachedFreebieTime = now;
        

        if ( _numFreebies == -1 )
            {
            _numFreebies = MGLocalStorage.getInt( "numFreebies", 0 );
            }
        
        _numFreebies++;

        MGLocalStorage.setInt( "numFreebies", _numFreebies );


        MGLocalStorage.setString( "lastFreebieDate", now.ToString() );

        Debug.Log( now.ToString() );
        }




    public static void SetNotificationFreebie ()
        {
        // Schedules a reminder for when the freebie falls due. It only does so while normal locked
        // cars remain, the wait is still positive, and notifications are allowed and not denied.
        // The delay is the remaining wait in seconds.
        if (GE_Assets.instance != null && GE_Assets.instance.getNumNormalLockedCars() > 0)
            {
            if ( ( timeTilFreebie.TotalSeconds > 0 )
                && ( MGNotifications.isNotificationsAllowed && MGNotifications.deniedNotifications == false ) )
                {
                Debug.Log("[GE_GameSettings] SetNotificationFreebie - Set In: " + timeTilFreebie.TotalSeconds + " seconds" );

                MGNotifications.SetNotification( MGNotifications.GetNewCarNotificationCopy(), MGNotifications.GetNewCarNotificationCopySubtitle(),  timeTilFreebie.TotalSeconds );
                }
            }
        }



    #endregion



    #region Beta



    /// ####################################################


    public static TimeSpan betaExpiration
        {
        get
            {
            // A build whose version is not newer than or equal to prereleaseVersion gets a span of
            // minus one tick and never touches the stored anchor.
            if (!MGServerData.IsVersionNewerOrEqual(GE_Main.instance.vnum, prereleaseVersion, true))
                return new TimeSpan(-1);

            DateTime now = UnbiasedTime.Instance.Now();

            string version = GE_Main.instance != null ? GE_Main.instance.vnum.ToString() : "0";
            // The start anchor is stored per version number, so each new version starts its own
            // countdown.
            string betaStartString = MGLocalStorage.getString(version + "_betaExpiration", string.Empty);

            if (!_isBetaExpirationTimeCached)
                {
                // A missing or unparsable anchor is replaced by now, so the first read for a
                // version starts the countdown.
                DateTime.TryParse( betaStartString, out _cachedBetaExpirationTime );

                // if key doesn't exist, or if parsing key fails
                if ( betaStartString == string.Empty || _cachedBetaExpirationTime == DateTime.MinValue )
                    {
                    MGLocalStorage.setString( version + "_betaExpiration", now.ToString() );
                    _cachedBetaExpirationTime = now;
                    }

                _isBetaExpirationTimeCached = true;
                }
            
            // The time left is betaExpiryHours minus the time since the anchor, capped at the time
            // left until betaExpiryDeadlineDate. With the default 72 hours and 10 hours elapsed,
            // 62 hours remain; if the deadline is only 5 hours away, the result is 5 hours.
            TimeSpan timeSinceBetaStartTime = now - _cachedBetaExpirationTime;
            TimeSpan countDown              = new TimeSpan( betaExpiryHours, 0, 0 );
            TimeSpan unadjusted             = countDown - timeSinceBetaStartTime;

            TimeSpan hardDeadline = betaExpiryDeadlineDate - UnbiasedTime.Instance.Now();

            if (unadjusted > hardDeadline)
                return hardDeadline;

            return unadjusted;
            }
        }


    #endregion


    #region Daily Rewards

    /// ####################################################


    public static void resetDailyRewardsAnchorPoint()
        {
        // Restarts the daily streak: the anchor becomes now and the sequence 0, so giveDailyReward
        // pays from day 1 again.
        DateTime now = UnbiasedTime.Instance.Now();

        MGLocalStorage.setString("dailyRewardsAnchor", now.ToString());
        MGLocalStorage.setInt("dailyRewardSequence", 0);
        }


    /// <summary>
    /// Adds float seconds to the running total; timeSpentPlaying turns that total into a TimeSpan.
    /// </summary>
    public static void addTimeSpentPlaying ( float seconds )
        {
        float currentTime = MGLocalStorage.getFloat( "timeSpentPlaying", 0 );

        MGLocalStorage.setFloat( "timeSpentPlaying", currentTime + seconds );
        }


    public static TimeSpan timeSpentPlaying
        {
        get
            {
            float    seconds        = MGLocalStorage.getFloat( "timeSpentPlaying", 0 );

            return TimeSpan.FromSeconds( (double) seconds );
            }
        }


    public static TimeSpan timeSinceDailyRewardsAnchorPoint
        {
        get
            {
            // With no saved anchor, a new one is written and now stays at the current time, so the
            // result is about zero. Otherwise now is replaced by the parsed anchor; if parsing
            // fails, TryParse leaves DateTime.MinValue and the span is measured from that.
            DateTime now = UnbiasedTime.Instance.Now();

            string dailyRewardsAnchor = MGLocalStorage.getString("dailyRewardsAnchor", string.Empty);

            if (dailyRewardsAnchor == string.Empty)
                {
                resetDailyRewardsAnchorPoint();
                }
            else
                {
                DateTime.TryParse(dailyRewardsAnchor, out now);
                }

            TimeSpan timeSinceAnchor = UnbiasedTime.Instance.Now() - now;

            return timeSinceAnchor;
            }
        }

    public static void updateDailyRewardsCheckin()
        {
        // Records the latest check-in. GetDaysSinceLastPlayed counts days only while this check-in
        // is under 24 hours old.
        DateTime now = UnbiasedTime.Instance.Now();

        MGLocalStorage.setString("dailyRewardsCheckin", now.ToString());
        }

    public static TimeSpan timeSinceDailyLastRewardsCheckin
        {
        get
            {
            // A missing check-in resets the rewards anchor rather than writing a check-in, and the
            // result is about zero.
            DateTime now = UnbiasedTime.Instance.Now();

            string dailyRewardsCheckin = MGLocalStorage.getString("dailyRewardsCheckin", string.Empty);

            if (dailyRewardsCheckin == string.Empty)
                {
                resetDailyRewardsAnchorPoint();
                }
            else
                {
                DateTime.TryParse(dailyRewardsCheckin, out now);
                }

            TimeSpan timeSinceAnchor = UnbiasedTime.Instance.Now() - now;

            return timeSinceAnchor;
            }
        }


  

    public static void giveDailyReward( int dayNum )
        {
        int lastDayUsed = MGLocalStorage.getInt("dailyRewardSequence", 0);

        // Each day reward pays once. Days at or below the saved sequence are ignored, and any day
        // above it is accepted, so days can be skipped.
        if (dayNum > lastDayUsed)
            {
            MGLocalStorage.setInt("dailyRewardSequence", dayNum);

            // A day number above 6 still moves the sequence forward but pays nothing.
            if (dayNum == 1)
                {
                addCoins(dailyRewardDay1);
                }
            else if (dayNum == 2)
                {
                addCoins(dailyRewardDay2);
                }
            else if (dayNum == 3)
                {
                addCoins(dailyRewardDay3);
                }
            else if (dayNum == 4)
                {
                addCoins(dailyRewardDay4);
                }
            else if (dayNum == 5)
                {
                addCoins(dailyRewardDay5);
                }
            // day 6 - unlock exclusive cowboy snowboy
            else if (dayNum == 6)
                {
                // The first claim of day 6 unlocks the daily reward car instead of paying coins.
                // Once that flag is set, day 6 pays dailyRewardDay6.
                bool didUnlock = MGLocalStorage.getInt("DailyRewardCarUnlocked", 0) > 0;
                if (!didUnlock)
                    {
                    isDailyRewardCarUnlocked = true;
                    }
                else
                    {
                    addCoins(dailyRewardDay6);
                    }
                }
            }
        }

    public static bool isDailyRewardCarUnlocked
        {
        set
            {
            MGLocalStorage.setInt("DailyRewardCarUnlocked", (value == true ? 1 : 0));
            }
        get
            {
            return (MGLocalStorage.getInt("DailyRewardCarUnlocked", 0) > 0);
            }
        }


    #endregion Daily Rewards











    /// DAYTONA SECTION


    #region Daytona


    /// ######################################################################################

    /// MAGIC MATH


    /// Unlock time is fixed, unlock duration is how long the track is available to open
    public static DateTime GetDaytonaUnlockTime ()
        {
        // Returns the saved unlock time, creating one on first use. A time whose window ended more
        // than 288 seconds ago (daytonaUnlockHoursDuration is 0.08 hours) is replaced with one two
        // minutes from now. A saved string that cannot be parsed leaves DateTime.MinValue, which
        // is far enough in the past to trigger that replacement, so reading any of the properties
        // below can write storage.
        DateTime now            = UnbiasedTime.Instance.Now();
        DateTime unlockTime     = UnbiasedTime.Instance.Now();

        string   unlockTimeSave = MGLocalStorage.getString( "daytonaUnlockTime", string.Empty );
        
        if ( unlockTimeSave == string.Empty )
            {
                unlockTime = UpdateDaytonaUnlockTime( true );
            }
        else
            {
            DateTime.TryParse( unlockTimeSave, out unlockTime );
            if ( ( unlockTime - now ).TotalSeconds < ( -60f * daytonaUnlockHoursDuration * 60f ) )
                {
                Debug.Log( "Track isn't available anymore" );
                unlockTime = UpdateDaytonaUnlockTime( false );
                }
            }

        return unlockTime;
        }


    public static DateTime UpdateDaytonaUnlockTime( bool isFirst )
        {
        DateTime now = UnbiasedTime.Instance.Now();
        DateTime unlockTime = now;

        // The first schedule picks a whole hour today, from the later of the next hour and 8 up to
        // 21, because Random.Range with ints excludes 22; at 14:20 the choice is 15 to 21. From
        // 21:00 on, no hour is left, so it falls back, like every later schedule, to now plus two
        // minutes.
        int dawn = 8;
        int duskBuffer = 22;

        bool firstFailed = false;

        if ( isFirst )
            {
            int currentHour = now.Hour;

            // earliest you can put down
            if ( currentHour + 1 < duskBuffer )
                {
                int minHour = Mathf.Max( ( currentHour + 1 ), dawn );

                unlockTime = new DateTime( now.Year, now.Month, now.Day, UnityEngine.Random.Range( minHour, duskBuffer ), 0, 0 );
                MGLocalStorage.setString( "daytonaUnlockTime", unlockTime.ToString() );
                }
            else
                {
                firstFailed = true;
                }
            }

        if ( !isFirst || firstFailed )
            {
            // Every later schedule, and a first schedule made after 21:00, opens two minutes from
            // now, so a new window soon follows an expired one.
            unlockTime = now.AddMinutes( 2 );
            MGLocalStorage.setString( "daytonaUnlockTime", unlockTime.ToString() );
            }


        return unlockTime;
        }



    /// <summary>
    /// 0.08 hours is 288 seconds; the window checks compare against -60 × 0.08 × 60 = -288 seconds.
    /// </summary>
    public static float daytonaUnlockHoursDuration
        {
        get { return 0.08f; }
        }



    // isDaytonaAvailable - this is called every time a car is selected, so everything behind this can be cached
    public static bool isDaytonaAvailable
        {
        get
            {
            bool retVal = false;

            // True only while the unlock time lies between 0 and 288 seconds in the past; before
            // the unlock and after the window it is false. Reading it calls GetDaytonaUnlockTime,
            // which may reschedule.
            TimeSpan timeToUnlock = daytonaTimeToUnlock;

            // unlock time is in the past
            if ( timeToUnlock.TotalSeconds < 0 )
                {
                // unlock time is still within the duration
                if ( timeToUnlock.TotalSeconds > ( -60f * daytonaUnlockHoursDuration * 60f ) )
                    {
                    retVal = true;
                    }
                }


            return retVal;
            }
        }




    public static TimeSpan daytonaTimeToUnlock
        {
        get
            {
            DateTime     now         = UnbiasedTime.Instance.Now();
            DateTime     unlockDate  = GetDaytonaUnlockTime();

            return unlockDate - now;
            }
        }



    public static string daytonaTimeToUnlockFormatted
        {
        get
            {
            string retVal = string.Empty;

            TimeSpan timeToUnlock = daytonaTimeToUnlock;

            // Empty when the unlock is now or already past. Hours are floored from TotalHours, so
            // waits over a day stay in the hours field: 1 h 5 min 3 s gives 01:05:03, and 26 h
            // gives 26:00:00.
            if (timeToUnlock.Ticks > 0)
                {
                int hourVal = Mathf.FloorToInt((float)timeToUnlock.TotalHours);

                string hours   = hourVal < 10 ? "0" + hourVal.ToString() : hourVal.ToString();
                string mins    = timeToUnlock.Minutes < 10 ? "0" + timeToUnlock.Minutes.ToString() : timeToUnlock.Minutes.ToString();
                string seconds = timeToUnlock.Seconds < 10 ? "0" + timeToUnlock.Seconds.ToString() : timeToUnlock.Seconds.ToString();

                retVal = hours + ":" + mins + ":" + seconds;
                }
            

            return retVal;
            }
        }


    public static TimeSpan daytonaTimeRemaining
        {
        get
            {
            DateTime     unlockDate         = GetDaytonaUnlockTime();
            // Measured to the unlock time plus the window. Once the saved window has ended, the
            // GetDaytonaUnlockTime call reschedules, so the result jumps to about two minutes plus
            // 288 seconds.
            DateTime     unlockDateWithDuration = unlockDate.AddHours( daytonaUnlockHoursDuration );

            DateTime     now         = UnbiasedTime.Instance.Now();

            return unlockDateWithDuration - now;
            }
        }




    public static string daytonaTimeRemainingFormatted
        {
        get
            {
            string retVal = string.Empty;

            // Empty unless the window is open, so the text shows at most about 288 seconds, for
            // example 00:03:12.
            if ( isDaytonaAvailable )
                {
                DateTime unlockDate             = GetDaytonaUnlockTime();
                DateTime unlockDateWithDuration = unlockDate.AddHours( daytonaUnlockHoursDuration );

                DateTime     now         = UnbiasedTime.Instance.Now();

                TimeSpan remainingTime =  unlockDateWithDuration - now;


                int hourVal = Mathf.FloorToInt((float)remainingTime.TotalHours);

                string hours   = hourVal < 10 ? "0" + hourVal.ToString() : hourVal.ToString();
                string mins    = remainingTime.Minutes < 10 ? "0" + remainingTime.Minutes.ToString() : remainingTime.Minutes.ToString();
                string seconds = remainingTime.Seconds < 10 ? "0" + remainingTime.Seconds.ToString() : remainingTime.Seconds.ToString();

                retVal = hours + ":" + mins + ":" + seconds;
                }

            return retVal;
            }
        }


    #endregion daytona




    public static void SetNotificationDaytona ()
        {
        if (GE_Assets.instance != null)
            {
            // Schedules a reminder only while the window is closed and the unlock still lies
            // ahead. The delay is the number of seconds until unlock.
            if ( ( isDaytonaAvailable == false )
                && ( daytonaTimeToUnlock.TotalSeconds > 0 )
                && ( MGNotifications.isNotificationsAllowed && MGNotifications.deniedNotifications == false ) )
                {
                MGNotifications.SetNotification( MGNotifications.GetDaytonaNotificationCopy(), MGNotifications.GetDaytonaNotificationCopySubtitle(),  daytonaTimeToUnlock.TotalSeconds );
                }
            }
        }



    #region Freebie cont



    public static bool freebieAvailable
        {
        get{
            
            // Due once the remaining wait reaches zero or goes negative.
            return ( timeTilFreebie.TotalSeconds <= 0 );
           
            }
        }


    public static TimeSpan timeTilFreebie
        {
        get
            {
            // The first read of the session loads the anchor from storage; a missing or unparsable
            // value is replaced by now, which starts the wait from this read. The time left is the
            // wait for the current claim count minus the time since the anchor: after one claim
            // the wait is 30 minutes, so 10 minutes after claiming, 20 minutes remain.
            DateTime now = UnbiasedTime.Instance.Now();
            string lastFreebieDate = MGLocalStorage.getString("lastFreebieDate", string.Empty);

            if ( !_isFreebieTimeCached )
                {
                DateTime.TryParse( lastFreebieDate, out _cachedFreebieTime );

                // if key doesn't exist, or if parsing key fails
                if ( lastFreebieDate == string.Empty || _cachedFreebieTime == DateTime.MinValue )
                    {
                    MGLocalStorage.setString( "lastFreebieDate", now.ToString() );
                    _cachedFreebieTime = now;
                    }

                _isFreebieTimeCached = true;
                }

            TimeSpan timeSinceFreebieTime = now - _cachedFreebieTime;
            TimeSpan countDown = GetFreebieWaitPeriod();

            TimeSpan retVal = countDown - timeSinceFreebieTime;
            // A wait of more than 22 hours still to go is treated as a clock set back. The anchor
            // is reset to now and the wait is clamped to 22 hours, so a device clock set back
            // cannot leave the freebie locked for days. A wait that ended long ago leaves the
            // freebie due.
            if ( retVal > new TimeSpan( 22, 0, 0 ) )
                {
                Debug.LogWarning( "CLAMP TIMER, time duration was " + retVal.Duration() );

                MGLocalStorage.setString( "lastFreebieDate", now.ToString() );
                _cachedFreebieTime = now;

                _isFreebieTimeCached = true;

                retVal = new TimeSpan( 22, 0, 0 );
                }
            

            return retVal;
            }
        }



    static TimeSpan GetFreebieWaitPeriod()
        {
        int   hours    = 0;
        int   minutes  = 0;
 

        // The switch reads how many freebies have been claimed so far, loading the count on first
        // use.
        if ( _numFreebies == -1 )
            {
            _numFreebies = MGLocalStorage.getInt( "numFreebies", 0 );
            }

        switch ( _numFreebies )
            {
            // 5 minutes for the first claim
            case 0:
                minutes = 5;
                break;


            // 30 minutes for the second claim
            case 1:
                minutes = 30;
                break;


            // 1 hour for the 3rd
            case 2:
                hours = 1;
                break;


            // 4 hours for the 4th
            case 3:
                hours = 4;
                break;


            // 8 hours for the 5th
            case 4:
                hours = 8;
                break;


            // then it's only available once every 22 hours
            default:
                hours = 22;
                break;

            }


        return new TimeSpan( hours, minutes, 0 ) ;
        }



    #endregion








    #region Maintenance


    #region Beta


    // *******************************************************************
    //
    // BETA RELATED
    //
    // *******************************************************************



    public static int betaExpiryHours
        {
        // Length of the per-version beta countdown used by betaExpiration: 72 hours when unset.
        set
            {
            MGLocalStorage.setInt("betaExpiryHours", value);
            }
        get
            {
            return MGLocalStorage.getInt("betaExpiryHours", 72);
            }
        }


    public static DateTime betaExpiryDeadlineDate
        {
        set
            {
            MGLocalStorage.setString("betaExpiryDeadlineDate", value.ToShortDateString());
            }
        get
            {
            // Stored as a short date string and parsed back with DateTime.Parse, so only the day
            // survives and the hard deadline falls at midnight at the start of that day.
            return DateTime.Parse(MGLocalStorage.getString("betaExpiryDeadlineDate", new DateTime(2016, 2, 12).ToShortDateString()));
            }
        }


    /// ####################################################

    public static string prereleaseVersion
        {
        set
            {
            MGLocalStorage.setString("prereleaseVersion", value);
            }
        get
            {
            // Defaults to the running version number when no value is saved.
            return MGLocalStorage.getString("prereleaseVersion", GE_Main.instance.vnum);
            }
        }

    /// ####################################################
    
    /// ####################################################

    public static string tutorialVideoURL
        {
        set
            {
            MGLocalStorage.setString("tutorialVideoURL", value);
            }
        get
            {
            return MGLocalStorage.getString("tutorialVideoURL", "http://www.youtube.com/watch?v=LSiDIJWcFE0" );
            }
        }

    /// ####################################################

    public static bool doesBetaExpire
        {
        set
            {
            MGLocalStorage.setString("doesBetaExpire", value.ToString());
            }
        get
            {
            // Stored as the bool's string form and parsed back; true when unset.
            return bool.Parse( MGLocalStorage.getString("doesBetaExpire", true.ToString()) );
            }
        }

    #endregion Beta



    #region Misc


    // *******************************************************************
    //
    // MISC settings
    //
    // *******************************************************************


    public static int showCrossPromoEvery
        {
        set
            {
            MGLocalStorage.setInt("showCrossPromoEvery", value );
            }
        get
            {
            return MGLocalStorage.getInt("showCrossPromoEvery", 3);
            }
        }
    

    public static int timesOpenedGame
        {
        set
            {
            MGLocalStorage.setInt("timesOpenedGame", value);
            }
        get
            {
            return MGLocalStorage.getInt("timesOpenedGame", 0);
            }
        }




    public static bool allowedToAskRating
        {
        set
            {
            MGLocalStorage.setInt( "allowedToAskRating", value ? 1 : 0 );
            }

        get
            {
            // Asking is allowed until the flag is set to false.
            return MGLocalStorage.getInt( "allowedToAskRating", 1 ) > 0;
            }
        }



    public static bool canAskRating
        {
        get
            {
            Debug.Log("[DEBUG] canAskRating: " + allowedToAskRating  + " & "
                        + timesAskedRating  + " & "
                        + timesBeatRecord + " / " + howManyTimesBeatRecordBeforeRate + " & "
                        + MGNotifications.timeSinceLastAsked + " / " + (new TimeSpan( howManyHoursBeforeSecondRate, 0, 0 ).ToString())  + " & "
                        + totalDeaths + " / " + howManyDeathsBeforeSecondRate

                        );

           


            // Allows at most two prompts. The first needs timesBeatRecord at or above
            // howManyTimesBeatRecordBeforeRate (5 by default). The second needs at least
            // howManyHoursBeforeSecondRate hours (24) since the last ask and totalDeaths of at
            // least howManyDeathsBeforeSecondRate (50). Once timesAskedRating reaches 2, or
            // allowedToAskRating is false, the result is false.
            return allowedToAskRating && ( 
                                        ( timesAskedRating == 0 && 
                                            timesBeatRecord >= howManyTimesBeatRecordBeforeRate )
                                        
                                        ||
                                        
                                        ( timesAskedRating == 1 &&
                                            MGNotifications.timeSinceLastAsked >= new TimeSpan( howManyHoursBeforeSecondRate, 0, 0 ) &&
                                            !(totalDeaths < howManyDeathsBeforeSecondRate )
                                            )
                                        );
            }
        }



    public static int timesAskedRating
        {
        set
            {
            MGLocalStorage.setInt( "timesAskedRating", value );
            }

        get
            {
            return MGLocalStorage.getInt( "timesAskedRating", 0 );
            }
        }



    public static bool autoLoginGooglePlay
        {
        set
            {
            MGLocalStorage.setInt("autoLoginGooglePlay", value ? 1 : 0 );
            }
        get
            {
                // The getter does not read the saved value and always returns false.
                return false;
            }
        }



    public static float boomGateChance
        {
        set
            {
            MGLocalStorage.setFloat( "boomGateChance", value );
            }
        get
            {
            return MGLocalStorage.getFloat( "boomGateChance", 1f );
            }
        }




    public static string shareTextString
        {
        set
            {
            MGLocalStorage.setString("shareTextString", value);
            }
        get
            {
            return MGLocalStorage.getString("shareTextString", string.Empty);
            }
        }



    public static bool offlineCoinsAllowed
        {
        set
            {
            MGLocalStorage.setInt( "offlineCoinsAllowed", value ? 1 : 0 );
            }
        get
            {
            return MGLocalStorage.getInt( "offlineCoinsAllowed", 0 ) > 0;
            }
        }





    public static string overrideIntroCarUnlock
        {
        set
            {
            MGLocalStorage.setString( "overrideIntroCarUnlock", value );
            }
        get
            {
            return MGLocalStorage.getString( "overrideIntroCarUnlock", string.Empty );
            }
        }





    // #########################################################################

    public static bool showFailyBrakesButton
        {
        set
            {
            MGLocalStorage.setInt( "showFailyBrakesButton", value ? 1 : 0 );
            }
        get
            {
            return MGLocalStorage.getInt( "showFailyBrakesButton", 0 ) > 0;
            }
        }


    public static string failyBrakesURLiOS
        {
        set
            {
            MGLocalStorage.setString( "failyBrakesURLiOS", value );
            }
        get
            {
            return MGLocalStorage.getString( "failyBrakesURLiOS", "geo.itunes.apple.com/us/app/faily-brakes/id1063191689?mt=8" );
            }
        }


    public static string failyBrakesURLAndroid
        {
        set
            {
            MGLocalStorage.setString( "failyBrakesURLAndroid", value );
            }
        get
            {
            return MGLocalStorage.getString( "failyBrakesURLAndroid", "play.google.com/store/apps/details?id=com.melrerix.failybrakes" );
            }
        }





    // #########################################################################
    //

    public static int performanceLevel
        {
        set
            {
            // The setter keeps lowPerformanceMode true only for PERFORMANCE_LOW, and the getter
            // takes its default for an unset level from that flag, so the two stay consistent.
            MGLocalStorage.setInt( "performanceLevel", value );

            lowPerformanceMode = value == PERFORMANCE_LOW;
            }
        get
            {
            return MGLocalStorage.getInt( "performanceLevel", lowPerformanceMode ? PERFORMANCE_LOW : PERFORMANCE_HIGH );
            }
        }


    public static void SetPerformanceLevel(int value)
        {
        // The manual choice is remembered, so later AutoSwitchPerformance calls leave it alone.
        performanceLevel = value;
        hasManuallySetPerformance = true;
        }



    public static bool AutoSwitchPerformance( int value )
        {
        // Returns true when the switch was applied and false when a manual setting blocked it.
        if (hasManuallySetPerformance == false)
            {
            performanceLevel = value;
            }
        else
            {
            Debug.Log( "Tried to autoswitch performance, but user has manually set it.");
            }

        return hasManuallySetPerformance == false;
        }


    public static bool hasManuallySetPerformance
        {
        set
            {
            MGLocalStorage.setInt("hasManuallySetPerformance", value ? 1 : 0 );
            }
        get
            {
            return MGLocalStorage.getInt( "hasManuallySetPerformance", 0 ) > 0;
            }
        }



    public static bool lowPerformanceMode
        {
        set
            {
            MGLocalStorage.setInt( "lowPerformance", value ? 1 : 0 );
            }
        get
            {
            return MGLocalStorage.getInt( "lowPerformance", 0 ) > 0;
            }
        }


    public static int runsSinceAutoSwitch
        {
        set
            {
            MGLocalStorage.setInt( "runsSinceAutoSwitch", value );
            }
        get
            {
            return MGLocalStorage.getInt( "runsSinceAutoSwitch", 0 );
            }
        }


    public static int timesBeatRecord
        {
        set
            {
            MGLocalStorage.setInt( "timesBeatRecord", value );
            }
        get
            {
            return MGLocalStorage.getInt( "timesBeatRecord", 0 );
            }
        }

    public static int howManyTimesBeatRecordBeforeRate
        {
        set
            {
            MGLocalStorage.setInt( "howManyTimesBeatRecordBeforeRate", value );
            }
        get
            {
            return MGLocalStorage.getInt( "howManyTimesBeatRecordBeforeRate", 5 );
            }
        }



    public static int howManyHoursBeforeSecondRate
        {
        set
            {
            MGLocalStorage.setInt( "howManyHoursBeforeSecondRate", value );
            }
        get
            {
            return MGLocalStorage.getInt( "howManyHoursBeforeSecondRate", 24 );
            }
        }


    public static int howManyDeathsBeforeSecondRate
        {
        set
            {
            MGLocalStorage.setInt( "howManyDeathsBeforeSecondRate", value );
            }
        get
            {
            return MGLocalStorage.getInt( "howManyDeathsBeforeSecondRate", 50 );
            }
        }




    #endregion Misc

    #endregion Maintenance




    // ######################################################

    public static void unlockCar( string inCarDataID )
        {
        Debug.Log("unlockCar: "  + inCarDataID);

        // Flags a cloud save and marks the car owned. lockCar clears the same key without flagging
        // a save.
        GE_Main.instance.flagCloudSaveRequired();

        MGLocalStorage.setInt( "carOwned_" + inCarDataID, 1 );
        }


    public static void lockCar( string inCarDataID  )
        {
        Debug.Log("lockCar: "  + inCarDataID);

        MGLocalStorage.setInt( "carOwned_" + inCarDataID, 0 );
        }


    public static bool isCarOwned( string inCarName )
        {
            // The Random entry counts as owned without any saved flag.
            if (inCarName == "Random")
                return true;

        return MGLocalStorage.getInt( "carOwned_" + inCarName, 0 ) > 0;
        }
    

    /// <summary>
    /// Used by carCost in pricing. It is kept up to date by callers, not by unlockCar or lockCar.
    /// </summary>
    public static int numCarsOwned
        {
        set
            {
            MGLocalStorage.setInt( "numCarsOwned", value );
            }
        get
            {
            return MGLocalStorage.getInt( "numCarsOwned", 0 );
            }

        }








    // ##########################################
    
    // currency

    public static void addCoins( int inCoins)
        {
        // Coins earned go into numCoins and totalCoinsAllTime, while spending is tracked
        // separately in spentCoins, so the balance is earned minus spent and the lifetime total
        // never drops. The thresholds are checked against the lifetime total, and every threshold
        // already reached is set again on each call.
        GE_Main.instance.flagCloudSaveRequired();

        int currentNumCoins = MGLocalStorage.getInt( "numCoins", 0 );
        currentNumCoins += inCoins;
        totalCoinsAllTime += inCoins;

        MGLocalStorage.setInt( "numCoins", currentNumCoins );


        if ( totalCoinsAllTime >= 100000 )
            {
            MGGameServices.SetAchievement( Data.achievement.coin_tot_100000, true );
            }


        if ( totalCoinsAllTime >= 50000 )
            {
            MGGameServices.SetAchievement( Data.achievement.coin_tot_50000, true );
            }


        if ( totalCoinsAllTime >= 10000 )
            {
            MGGameServices.SetAchievement( Data.achievement.coin_tot_10000, true );
            }


        if ( totalCoinsAllTime >= 1000 )
            {
            MGGameServices.SetAchievement( Data.achievement.coin_tot_1000, true );
            }
        }


    public static void spendCoins( int inCoins)
        {
        // Only raises spentCoins. The numCoins getter subtracts it, so 500 earned and 300 spent
        // reads as 200.
        int currentSpentCoins = MGLocalStorage.getInt( "spentCoins", 0 );
        currentSpentCoins += inCoins;

        MGLocalStorage.setInt( "spentCoins", currentSpentCoins  );
        }

    public static int numCoins
        {

        get
            {
            int currentNumCoins = MGLocalStorage.getInt( "numCoins", 0 );
            int spentCoins      = MGLocalStorage.getInt( "spentCoins", 0 );

            return currentNumCoins - spentCoins;
            }
        }



    // #######################################################
    //
    // game stats

    public static int totalCoinsAllTime
        {
        set
            {
            MGLocalStorage.setInt("totalCoinsAllTime", value);
            }
        get
            {
            return MGLocalStorage.getInt("totalCoinsAllTime", 0);
            }
        }
    

    /// <summary>
    /// An int total kept apart from the float totalDriftingTime that addToTotalDriftingTime
    /// updates.
    /// </summary>
    public static int timeDriftingAllTime
        {
        set
            {
            MGLocalStorage.setInt("timeDriftingAllTime", value);
            }
        get
            {
            return MGLocalStorage.getInt("timeDriftingAllTime", 0);
            }
        }






    public static string selectedCar
        {
        set
            {
            // Empty names are refused and logged. The getter returns empty when no car has been
            // chosen.
            if ( value != string.Empty)
                {
                MGLocalStorage.setString( "selectedCar", value );
                }
            else
                {
                Debug.LogError( "### attempted to set selectedCar to an empty string" );
                }
            }
        get
            {
            return MGLocalStorage.getString( "selectedCar", string.Empty );
            }

        }





    public static int selectedCarColor
        {
        set
            {
            MGLocalStorage.setInt( "selectedCarColor", value );
            }
        get
            {
            return MGLocalStorage.getInt( "selectedCarColor", 0 );
            }
        }




    public static int lastUnlockedColor
        {
        set
            {
            MGLocalStorage.setInt( "lastUnlockedColor", value );
            }
        get
            {
            // Reads as -1 until a color index has been stored.
            return MGLocalStorage.getInt( "lastUnlockedColor", -1 );
            }
        }





    public static bool hasHitSnowman
        {
        set
            {
            // When the saved flag is not yet set, the flag's own key name is recorded in
            // hiddenCarJustUnlocked before the flag is written. The setters below repeat this for
            // the other hidden-car flags, and each getter needs the saved value to be exactly 1.
            if ( !hasHitSnowman )
                {
                hiddenCarJustUnlocked = "hasHitSnowman";
                }

            MGLocalStorage.setInt( "hasHitSnowman", ( value == true ? 1 : 0 ) );
            }

        get
            {
            return ( MGLocalStorage.getInt( "hasHitSnowman", 0 ) == 1 );
            }
        }


    public static bool hasHitCowboySnowman
        {
        set
            {
            if ( !hasHitCowboySnowman )
                {
                hiddenCarJustUnlocked = "hasHitCowboySnowman";
                }

            MGLocalStorage.setInt( "hasHitCowboySnowman", ( value == true ? 1 : 0 ) );
            }

        get
            {
            return ( MGLocalStorage.getInt( "hasHitCowboySnowman", 0 ) == 1 );
            }
        }


    public static bool hasHitBoulder
        {
        set
            {
            if ( !hasHitBoulder )
                {
                hiddenCarJustUnlocked = "hasHitBoulder";
                }

            MGLocalStorage.setInt( "hasHitBoulder", ( value == true ? 1 : 0 ) );
            }

        get
            {
            return ( MGLocalStorage.getInt( "hasHitBoulder", 0 ) == 1 );
            }
        }



    public static bool hasHitCow
        {
        set
            {
            if ( !hasHitCow )
                {
                hiddenCarJustUnlocked = "hasHitCow";
                }

            MGLocalStorage.setInt( "hasHitCow", ( value == true ? 1 : 0 ) );
            }

        get
            {
            return ( MGLocalStorage.getInt( "hasHitCow", 0 ) == 1 );
            }
        }



    public static bool hasHitPurpleCow
        {
        set
            {
            if ( !hasHitPurpleCow )
                {
                hiddenCarJustUnlocked = "hasHitPurpleCow";
                }

            MGLocalStorage.setInt( "hasHitPurpleCow", ( value == true ? 1 : 0 ) );
            }

        get
            {
            return ( MGLocalStorage.getInt( "hasHitPurpleCow", 0 ) == 1 );
            }
        }

        
    public static bool hasHitBoomgate
        {
        set 
            {
            if ( !hasHitBoomgate )
                {
                hiddenCarJustUnlocked = "hasHitBoomgate";
                }

            MGLocalStorage.setInt( "hasHitBoomgate", ( value == true ? 1 : 0 ) );
            }

        get
            {

            return ( MGLocalStorage.getInt( "hasHitBoomgate", 0 ) == 1 );
            }
        }





    public static bool hasHitCactus
        {
        set
            {

            if ( !hasHitCactus )
                {
                hiddenCarJustUnlocked = "hasHitCactus";
                }

            MGLocalStorage.setInt( "hasHitCactus", ( value == true ? 1 : 0 ) );
            }

        get
            {

            return ( MGLocalStorage.getInt( "hasHitCactus", 0 ) == 1 );
            }
        }



    public static string hiddenCarJustUnlocked
        {
        set
            {
            // Holds the key name of the most recent hidden-car flag that was newly set, or empty.
            MGLocalStorage.setString( "hiddenCarJustUnlocked", value );
            }
        get
            {
            return MGLocalStorage.getString( "hiddenCarJustUnlocked", string.Empty );
            }
        }





    public static bool specialCarUnlocked ( string specialUnlockID )
        {
        // The ID is used directly as the storage key, so passing a hasHit key name such as
        // hasHitCow reads the same flag that its setter writes. An empty ID returns false.
        if (specialUnlockID == string.Empty)
            {
            return false;
            }

        return ( MGLocalStorage.getInt( specialUnlockID, 0 ) == 1 );
        }

	public static string TryUnlockCar(string code)
		{
		// Compares the code with each car's secret code, ignoring case, and skips cars with no
		// code or not available in this version. It returns the first matching car's DataID, or
		// null when nothing matches or the code is null. It only looks the car up and does not
		// unlock it.
		if (code==null)
            {
			return null;
            }

		for(int i = 0; i < Data.Cars.Length; i++)
            {
			if (!GE_PlayerCar.IsAvailableInVersion( Data.Cars[ i ] )
				|| string.IsNullOrEmpty(Data.Cars[i].secretUnlockCode))
				{
				continue;
				}

			if (code.ToLower().Equals(Data.Cars[i].secretUnlockCode.ToLower()))
				{
				return Data.Cars[i].DataID;
				}
			}

		return null;
		}








    public static int missionsSkipped
        {
        set
            {
            MGLocalStorage.setInt("missionsSkipped", value);
            }
        get
            {
            return MGLocalStorage.getInt("missionsSkipped", 0);
            }
        }




    public static int GetDaysSinceLastPlayed()
        {

        // this tells you the time since anchor
        int hoursSinceAnchor = ( (int)Math.Floor( timeSinceDailyRewardsAnchorPoint.TotalHours ) );

        // this tells you how long it's been since they last checked in
        int timeSinceCheckin = (int)Math.Floor( timeSinceDailyLastRewardsCheckin.TotalHours );


        // Counts whole days since the anchor only while the last check-in is under 24 hours old; a
        // longer gap gives 0. An anchor 50 hours ago with a check-in 3 hours ago gives 50 / 24 =
        // 2, and a check-in 30 hours ago gives 0.
        int dayCount = timeSinceCheckin < 24 ? hoursSinceAnchor / 24 : 0;

        Debug.LogWarning("daily reward days: " + dayCount + ", since anchor: " + timeSinceDailyRewardsAnchorPoint.ToString() + ", since checkin: " + timeSinceDailyLastRewardsCheckin.ToString() );

        return dayCount;
        }







    #region Coin Unlock

    // we use this so we can prevent clock setting cheats by:
    // 1) when this is true, only accepting clock setting into the future
    // 2) when this is false, we know they've cheated, so we can lock the system down
    public static bool canGetCoins
        {
        // Returns true unconditionally.
        get { return true; }
        }


    #endregion








    #region Levels


    public static bool CheckIsLevelUnlocked()
        {
        for ( int i = 0; i < Data.Tracks.Length; i++ )
            {
            // Track unlockDistance is in the divided-by-10 display units, so it is multiplied by
            // 10 to compare with the raw total; an unlockDistance of 500 needs a raw 5,000. Tracks
            // with 0 are never announced, and each track's didNotifyTrackAvailable_ flag is set so
            // that it is announced only once.
            if ( Data.Tracks[i].unlockDistance > 0 
                && MGLocalStorage.getInt( "didNotifyTrackAvailable_" + Data.Tracks[i].id, 0 ) == 0
                && totalDistance >= ( Data.Tracks[i].unlockDistance * 10f ) )
                {
                    
                MGLocalStorage.setInt( "didNotifyTrackAvailable_" + Data.Tracks[i].id, 1 );

            if ( hasLoadedLevelSelectBefore )
                {
                UI_Screen_LevelSelect.lastLevelPlayed = Data.Tracks[i];
                }
            else
                {
                hasLoadedLevelSelectBefore = true;
                }

                // Opens the notification screen before filling it, because createLevelNotification
                // is reached through UI_Screen_Notification.instance.
                MGMenuSystem.instance.openUIScreen<UI_Screen_Notification>(string.Empty);

                UI_Screen_Notification.instance.createLevelNotification( 
                                                                        GE_CopyDeck.NewTrackUnlocked, 
                                                                        Data.copy[ Data.Tracks[i].levelNameCopy ].copy,
                                                                        Data.Tracks[i].bannerName );

                GE_Analytics.UnlockedLevel( Data.copy[ Data.Tracks[i].levelNameCopy ].copy );


                // Only the first newly reached track is announced per call; any others are picked
                // up on later calls.
                return true;
                }
            }

        return false;
        }




    #endregion Levels
   }
