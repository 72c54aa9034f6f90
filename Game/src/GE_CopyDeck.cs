using UnityEngine;
//============================================================
// GAME ENGINE : GE_CopyDeck
//
// all human readable language stored in here
//
//============================================================
public class GE_CopyDeck
{
    //////////////////////////////////////////
    // TRANSLATED COPY

    public static string MainTitle
    {
        // Always returns an empty string, so whatever shows the main title displays no text.
        get { return string.Empty; } //end of get
    }

    //////////////////////////////////////////
    public static string ScreenTitle_About
    {
        // Each property below reads the loaded translation table at call time, so the text follows
        // the current language and Data.copy must be loaded before first use.
        get { return Data.copy.screen_about; } //end of get
    }
    //////////////////////////////////////////
    public static string ScreenTitle_Credits
    {
        // Reads the same entry as Credits, so both places change together.
        get { return Data.copy.info_credits; } //end of get
    }

    //////////////////////////////////////////
    public static string ScreenTitle_Everyplay
    {
        get { return Data.copy.screen_everyplay; } //end of get
    }
    //////////////////////////////////////////
    public static string ScreenTitle_SelectYourCar
    {
        get { return Data.copy.screen_selectcar; } //end of get
    }
    public static string ScreenTitle_DailyRewards
    {
        get { return Data.copy.screen_rewards; } //end of get
    }
    public static string ScreenTitle_FullScreenAd
    {
        get { return Data.copy.screen_fullscreenad; } //end of get
    }
    public static string ScreenTitle_Achievements
    {
        get { return Data.copy.screen_achievements; } //end of get
    }
    public static string ScreenTitle_Leaderboards
    {
        get { return Data.copy.screen_leaderboards; } //end of get
    }
    public static string ScreenTitle_SelectEvent
    {
        get { return Data.copy.screen_selectevent; } //end of get
    }
    public static string ScreenTitle_Missions
    {
        get { return Data.copy.screen_missions; } //end of get
    }
    public static string ScreenTitle_OtherGames
    {
        get { return Data.copy.screen_othergames; } //end of get
    }
    //////////////////////////////////////////
    public static string ScreenTitle_Share
    {
        get { return Data.copy.screen_share; } //end of get
    }
    //////////////////////////////////////////
    public static string ScreenTitle_Settings
    {
        get { return Data.copy.screen_settings; } //end of get
    }

    //////////////////////////////////////////
    public static string Hamburgini
    {
        // Reads the same entry as HamburginiDescription, so editing that translation changes both.
        get { return Data.copy.message_HamburginiDesc; } //end of get
    }
    //////////////////////////////////////////
    public static string CrossPromoMain
    {
        get { return Data.copy.crosspromo_text; } //end of get
    }
    public static string CrossPromoYes
    {
        get { return Data.copy.crosspromo_yes; } //end of get
    }
    public static string CrossPromoNo
    {
        get { return Data.copy.crosspromo_no; } //end of get
    }
    public static string CrossPromoGame
    {
        get { return Data.copy.crosspromo_gamename; } //end of get
    }

    //////////////////////////////////////////
    public static string SoundFX
    {
        get { return Data.copy.setting_soundFX; } //end of get
    }
    //////////////////////////////////////////
    public static string Music
    {
        get { return Data.copy.setting_music; } //end of get
    }
    //////////////////////////////////////////
    public static string SteerSensitivity
    {
        get { return Data.copy.setting_sensitivity; } //end of get
    }
    //////////////////////////////////////////
    public static string Notifications
    {
        get { return Data.copy.setting_notif; } //end of get
    }
    //////////////////////////////////////////
    public static string FlipControls
    {
        get { return Data.copy.setting_flip; } //end of get
    }
    //////////////////////////////////////////
    public static string On
    {
        get { return Data.copy.setting_on; } //end of get
    }
    //////////////////////////////////////////
    public static string Off
    {
        get { return Data.copy.setting_off; } //end of get
    }
    //////////////////////////////////////////
    public static string Language
    {
        get { return Data.copy.setting_language; } //end of get
    }
    //////////////////////////////////////////
    public static string LanguageTranslated
    {
        get { return Data.copy.setting_languagetranslated; } //end of get
    }
    //////////////////////////////////////////
    public static string EnterCode
    {
        // Reads the code-entry label from the car group of entries, not the settings group.
        get { return Data.copy.car_entercode; } } //end of get
    //////////////////////////////////////////
    public static string Support
    {
        get { return Data.copy.settings_support; } //end of get
    }
    //////////////////////////////////////////
    public static string LowPerformanceMode
    {
        get { return Data.copy.setting_lowPerformance; } //end of get
    }
    //////////////////////////////////////////
    public static string GraphicsQuality
    {
        get { return Data.copy.setting_quality; } //end of get
    }
    //////////////////////////////////////////
    public static string GraphicsQualityLow
    {
        get { return Data.copy.setting_quality_low; } //end of get
    }
    //////////////////////////////////////////
    public static string GraphicsQualityMed
    {
        get { return Data.copy.setting_quality_medium; } //end of get
    }
    //////////////////////////////////////////
    public static string GraphicsQualityHigh
    {
        get { return Data.copy.setting_quality_high; } //end of get
    }

    //////////////////////////////////////////
    public static string SliderMin
    {
        get { return Data.copy.slider_min; } //end of get
    }
    //////////////////////////////////////////
    public static string SliderLow
    {
        get { return Data.copy.slider_low; } //end of get
    }
    //////////////////////////////////////////
    public static string SliderNormal
    {
        get { return Data.copy.slider_normal; } //end of get
    }
    //////////////////////////////////////////
    public static string SliderHigh
    {
        get { return Data.copy.slider_high; } //end of get
    }
    //////////////////////////////////////////
    public static string SliderMax
    {
        get { return Data.copy.slider_max; } //end of get
    }
    //////////////////////////////////////////
    public static string NotificationTitle
    {
        get { return Data.copy.notification_title; } //end of get
    }
    //////////////////////////////////////////
    public static string NotificationMessage
    {
        get { return Data.copy.notification_message; } //end of get
    }
    //////////////////////////////////////////
    public static string NotificationYes
    {
        get { return Data.copy.notification_positive; } //end of get
    }
    //////////////////////////////////////////
    public static string NotificationNo
    {
        get { return Data.copy.notification_negative; } //end of get
    }

    //////////////////////////////////////////
    public static string RateTitle
    {
        get { return Data.copy.rating_title; } //end of get
    }
    //////////////////////////////////////////
    public static string RateMessage
    {
        get { return Data.copy.rating_message; } //end of get
    }
    //////////////////////////////////////////
    public static string RateYes
    {
        get { return Data.copy.rating_positive; } //end of get
    }
    //////////////////////////////////////////
    public static string RateNo
    {
        get { return Data.copy.rating_negative; } //end of get
    }
    //////////////////////////////////////////
    public static string RateRemind
    {
        get { return Data.copy.rating_remind; } //end of get
    }


    //////////////////////////////////////////
    // Missions related copy
    public static string MissionsComplete
    {
        get { return Data.copy.mission_complete; } //end of get
    }
    public static string MissionsSkipped
    {
        get { return Data.copy.mission_skipped; } //end of get
    }
    ///////////////////////////////////////
    public static string MissionTypeCoinsCollected
    {
        get { return Data.copy.mission_coins; } //end of get
    }
    public static string MissionTypeCoinCombo
    {
        get { return Data.copy.mission_coin_streak; } //end of get
    }
    public static string MissionTypeDistance
    {
        get { return Data.copy.mission_distance; } //end of get
    }
    public static string MissionTypeTimeDrifting
    {
        get { return Data.copy.mission_drift_seconds; } //end of get
    }
    public static string MissionTypeCumulativeDistance
    {
        get { return Data.copy.mission_distance_combined; } //end of get
    }
    public static string MissionTypeCumulativeCoins
    {
        get { return Data.copy.mission_coins_total; } //end of get
    }
    public static string MissionTypeCumulateDrift
    {
        get { return Data.copy.mission_drift_combined; } //end of get
    }

    /// <summary>
    /// The daily reward wording from here on is fixed English and does not follow the language
    /// setting.
    /// </summary>
    public static string DailyRewardsTitle
    {
        get { return "DAILY REWARDS"; } //end of get
    }
    public static string DailyRewardsSubheading
    {
        get { return "Come back each day for rewards!"; } //end of get
    }

    /// <summary>
    /// The DayN titles are offset by one, so DailyRewardsDay1Title reads "DAY 2:" and Day5 reads
    /// "PAYDAY!".
    /// </summary>
    public static string DailyRewardsDay1Title
    {
        get { return "DAY 2:"; } //end of get
    }
    public static string DailyRewardsDay2Title
    {
        get { return "DAY 3:"; } //end of get
    }
    public static string DailyRewardsDay3Title
    {
        get { return "DAY 4:"; } //end of get
    }
    public static string DailyRewardsDay4Title
    {
        get { return "DAY 5:"; } //end of get
    }
    public static string DailyRewardsDay5Title
    {
        get { return "PAYDAY!"; } //end of get
    }
    public static string DailyRewardsDay6Title
    {
        get { return "DAY 7:"; } //end of get
    }
    /// <summary>
    /// Each DayNCopy line pairs with the DayNTitle of the same N, not with the day number printed
    /// in that title.
    /// </summary>
    public static string DailyRewardsDay1Copy
    {
        get { return "A little extra loot, cause we care."; } //end of get
    }
    public static string DailyRewardsDay2Copy
    {
        get { return "Enough for some new wheels."; } //end of get
    }
    public static string DailyRewardsDay3Copy
    {
        get { return "Go nuts at the car store."; } //end of get
    }
    public static string DailyRewardsDay4Copy
    {
        get { return "VROOOOM!"; } //end of get
    }
    public static string DailyRewardsDay5Copy
    {
        // Contains a trademark sign, so the font used must include that glyph.
        get { return "Super Awesome Car™!"; } //end of get
    }
    public static string DailyRewardsDay6Copy
    {
        get { return "Keep the coins rolling in."; } //end of get
    }

    //////////////////////////////////////////
    public static string CoinsPickups
    {
        get { return Data.copy.mission_pickups; } //end of get
    }
    //////////////////////////////////////////
    public static string MissionBonus
    {
        get { return Data.copy.mission_missionbonus; } //end of get
    }
    //////////////////////////////////////////
    public static string DoubleCoinsSubline
    {
        get { return Data.copy.mission_double; } //end of get
    }
    //////////////////////////////////////////
    public static string DoubleCoinsButtonLabel
    {
        get { return Data.copy.mission_doublecoins; } //end of get
    }
    //////////////////////////////////////////
    public static string Collected
    {
        get { return Data.copy.end_collected; } //end of get
    }
    //////////////////////////////////////////
    public static string CarEarn2X
    {
        get { return Data.copy.car_earn2x; } //end of get
    }
    //////////////////////////////////////////
    public static string HamburginiDescription
    {
        get { return Data.copy.message_HamburginiDesc; } //end of get
    }
    //////////////////////////////////////////
    public static string Distance
    {
        get { return Data.copy.end_distance; } //end of get
    }
    //////////////////////////////////////////
    public static string Best
    {
        get { return Data.copy.end_best; } //end of get
    }
    //////////////////////////////////////////
    public static string Coins
    {
        get { return Data.copy.end_coins; } //end of get
    }
    public static string TotalCoins
    {
        get { return Data.copy.end_totalcoins; } } //end of get
    //////////////////////////////////////////
    public static string TotalDist
    {
        get { return Data.copy.end_total_dist; } //end of get
    }
    //////////////////////////////////////////
    public static string TotalCrashes
    {
        get { return Data.copy.end_totalcrashes; } //end of get
    }
    //////////////////////////////////////////
    public static string Average
    {
        get { return Data.copy.end_average; } //end of get
    }
    //////////////////////////////////////////
    public static string DistanceBonus
    {
        get { return Data.copy.end_distancebonus; } //end of get
    }
    //////////////////////////////////////////
    public static string Mission
    {
        get { return Data.copy.mission_num; } //end of get
    }
    //////////////////////////////////////////
    public static string Reward
    {
        get { return Data.copy.mission_reward; } //end of get
    }
    //////////////////////////////////////////
    public static string SkipMission
    {
        get { return Data.copy.mission_skip; } //end of get
    }
    //////////////////////////////////////////
    public static string NewRecord
    {
        get { return Data.copy.game_newrecord; } //end of get
    }
    //////////////////////////////////////////
    public static string Complete
    {
        get { return Data.copy.mission_completed; } //end of get
    }
    //////////////////////////////////////////
    public static string UnlockCar
    {
        get { return Data.copy.car_unlock; } //end of get
    }
    //////////////////////////////////////////
    public static string DistanceRequired
    {
        get { return Data.copy.levelselect_distancereq; } //end of get
    }
    //////////////////////////////////////////
    public static string Practice
    {
        get { return Data.copy.levelselect_taptostart; } //end of get
    }
    //////////////////////////////////////////
    public static string InsaneMode
    {
        get { return Data.copy.levelselect_insane; } //end of get
    }
    //////////////////////////////////////////
    public static string NewTrackUnlocked
    {
        get { return Data.copy.track_newtrackunlocked; } //end of get
    }
    //////////////////////////////////////////
    public static string NewCarUnlocked
    {
        // Reads an entry whose key names a platform and subtitle, and is used as the new-car
        // message on every platform.
        get { return Data.copy.newcar_Android_Subtitle3; } //end of get
    }
    //////////////////////////////////////////
    public static string Today
    {
        get { return Data.copy.leaderboard_today; } //end of get
    }
    //////////////////////////////////////////
    public static string AllTime
    {
        get { return Data.copy.leaderboard_allTime; } //end of get
    }
    //////////////////////////////////////////
    public static string Unlock
    {
        get { return Data.copy.carSelect_Unlock; } //end of get
    }
    //////////////////////////////////////////
    public static string NextUnlock
    {
        get { return Data.copy.carSelect_NextUnlock; } //end of get
    }
    //////////////////////////////////////////
    public static string TrackTitleForestRoad
    {
        get { return Data.copy.level_forest; } //end of get
    }
    //////////////////////////////////////////
    public static string TrackTitleGymkhana
    {
        get { return Data.copy.level_gymkhana; } //end of get
    }
    //////////////////////////////////////////
    public static string TrackTitleCity
    {
        get { return Data.copy.level_city; } //end of get
    }
    //////////////////////////////////////////
    public static string TrackTitleIce
    {
        get { return Data.copy.level_iceroad; } //end of get
    }
    //////////////////////////////////////////
    public static string TrainingStage
    {
        get { return Data.copy.training_title; } //end of get
    }
    //////////////////////////////////////////
    public static string TrainingComplete
    {
        get { return Data.copy.training_complete; } //end of get
    }
    //////////////////////////////////////////
    public static string DragOrSwipe
    {
        get { return Data.copy.training_drag; } //end of get
    }
    //////////////////////////////////////////
    public static string TutorialHint
    {
        get { return Data.copy.training_instructions; } //end of get
    }
    //////////////////////////////////////////
    public static string Success
    {
        get { return Data.copy.training_success; } //end of get
    }
    //////////////////////////////////////////
    public static string ViewMoreCALVAVEXGames
    {
        get { return Data.copy.home_more; } //end of get
    }
    //////////////////////////////////////////
    public static string FollowUs
    {
        get { return Data.copy.info_follow; } //end of get
    }
    //////////////////////////////////////////
    public static string Credits
    {
        get { return Data.copy.info_credits; } //end of get
    }
    //////////////////////////////////////////
    public static string BatterieText
    {
        get { return Data.copy.about_batterietext; } //end of get
    }
    //////////////////////////////////////////
    public static string CustomiseTitle
    {
        get { return Data.copy.car_customise; } //end of get
    }
    //////////////////////////////////////////
    public static string FreeCar
    {
        get { return Data.copy.home_free_car; } //end of get
    }
    //////////////////////////////////////////
    public static string FreeCarExclamation
    {
        get { return Data.copy.car_freecarexclamation; } //end of get
    }
    //////////////////////////////////////////
    public static string Available
    {
        // Same pattern as the other properties, with the closing brace placed on the get line.
        get { return Data.copy.home_available; } } //end of get

    //////////////////////////////////////////
    public static string RemoveAds
    {
        get { return Data.copy.game_removeads; } //end of get
    }
    //////////////////////////////////////////
    public static string Share
    {
        get { return Data.copy.game_share; } //end of get
    }
    //////////////////////////////////////////
    public static string YouReceived
    {
        get { return Data.copy.update_youreceive; } //end of get
    }
    //////////////////////////////////////////
    public static string ReceiveBonus
    {
        get { return Data.copy.update_update_to_receive; } //end of get
    }
    //////////////////////////////////////////
    public static string Loading
    {
        get { return Data.copy.home_loading_1; } //end of get
    }
    //////////////////////////////////////////
    public static string Locked
    {
        get { return Data.copy.car_locked; } //end of get
    }
    //////////////////////////////////////////
    public static string NotOwned
    {
        get { return Data.copy.car_notowned; } //end of get
    }
    //////////////////////////////////////////
    public static string RequiresMission
    {
        get { return Data.copy.car_unlockat; } //end of get
    }
    //////////////////////////////////////////
    public static string UpdateReminder
    {
        get { return Data.copy.update_newversion; } //end of get
    }
    //////////////////////////////////////////
    public static string OK
    {
        get { return Data.copy.setting_ok; } //end of get
    }
    //////////////////////////////////////////
    public static string UpdateNotes
    {
        get { return Data.copy.update_notes; } //end of get
    }
    //////////////////////////////////////////
    public static string UpdateReward
    {
        get { return Data.copy.update_reward; } //end of get
    }
    //////////////////////////////////////////
    public static string NoThanks
    {
        get { return Data.copy.update_nothanks; } //end of get
    }
    //////////////////////////////////////////
    public static string Version
    {
        get { return Data.copy.update_version; } //end of get
    }
    //////////////////////////////////////////
    public static string GameUpdated
    {
        get { return Data.copy.update_gameupdated; } //end of get
    }
    //////////////////////////////////////////
    public static string RandomCar
    {
        get { return Data.copy.car_randomcar; } //end of get
    }
    //////////////////////////////////////////
    public static DataTypes.Quote randomCarQuote
    {
        get
        {
            // Random.Range with int bounds excludes the maximum, so any index is valid, but an
            // empty quote array throws here.
            return Data.quote[Random.Range(0, Data.quote.Length)];
        } //end of get
    }
    //////////////////////////////////////////
    public static string ReplayTutorial
    {
        get { return Data.copy.training_replaytutorial; } //end of get
    }

    //////////////////////////////////////////
    public static string ResetData
    {
        get { return Data.copy.game_resetdata; } //end of get
    }

    //////////////////////////////////////////
    public static string RestorePurchases
    {
        get { return Data.copy.setting_restore; } //end of get
    }
    
    //////////////////////////////////////////
    public static string LoadCloudSave
    {
        get { return Data.copy.settings_loadCloudData; } //end of get
    }

    //////////////////////////////////////////
    public static string StartPurchaseFailTitle
    {
        get { return Data.copy.message_PurchaseStartFailTitle; } //end of get
    }
    //////////////////////////////////////////
    public static string StartPurchaseFailSubtitle
    {
        get { return Data.copy.message_PurchaseStartFailSubtitle; } //end of get
    }
    //////////////////////////////////////////
    public static string CompletePurchaseFailTitle
    {
        get { return Data.copy.message_PurchaseCompleteFailTitle; } //end of get
    }
    //////////////////////////////////////////
    public static string CompletePurchaseFailSubtitle
    {
        get { return Data.copy.message_PurchaseCompleteFailSubtitle; } //end of get
    }
    //////////////////////////////////////////
    public static string PurchaseApprovedTitle
    {
        get { return Data.copy.message_PurchaseApprovedTitle; } //end of get
    }
    //////////////////////////////////////////
    public static string PurchaseApprovedSubtitle
    {
        get { return Data.copy.message_PurchaseApprovedSubtitle; } //end of get
    }
    //////////////////////////////////////////
    public static string FinishRestoreTitle
    {
        get { return Data.copy.message_FinishRestoreTitle; } //end of get
    }
    //////////////////////////////////////////
    public static string FinishRestoreSubtitle
    {
        get { return Data.copy.message_FinishRestoreSubtitle; } //end of get
    }
    //////////////////////////////////////////
    public static string OfflineMode
    {
        get { return Data.copy.game_offlineMode; } //end of get
    }
    //////////////////////////////////////////
    public static string Purchase
    {
        get { return Data.copy.game_purchase; } //end of get
    }
    //////////////////////////////////////////
    public static string Everyplay
    {
        get { return Data.copy.game_everyplay; } //end of get
    }
    //////////////////////////////////////////
    public static string CarCodeFail
    {
        get { return Data.copy.message_CarCodeFail; } //end of get
    }
    //////////////////////////////////////////
    public static string Login
    {
        get { return Data.copy.game_login; } //end of get
    }
    //////////////////////////////////////////
    public static string Logout
    {
        get { return Data.copy.game_logout; } //end of get
    }

    public static string AndroidRobotLicense
    {
        get
        {
            // Fixed attribution text; it is not translated.
            return "The Android robot is reproduced or modified from work created and shared by Google and used according to terms described in the Creative Commons 3.0 Attribution License.";
        } //end of get
    }
}
