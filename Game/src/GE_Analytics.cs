/*
 * Static facade that turns game moments into Google Analytics events through a GoogleAnalyticsV4
 * object handed in by init. Each public method maps a game action to a fixed category, action and
 * label. Some send several events for one action, with the label naming the metric and the number
 * in the value slot. All of them funnel into the private Log wrappers, which check _enabled. Calls
 * routed through the value-taking LogEvent overload or LogScreen are dropped while _analytics is
 * null, while the other wrappers check only _enabled.
 */
using UnityEngine;

public class GE_Analytics
{
	/// <summary>
	/// Stays null until init is called.
	/// </summary>
	private static GoogleAnalyticsV4 _analytics;
	
	/// <summary>
	/// Starts true; disable is the only writer and sets it false, and nothing in this class turns
	/// reporting back on.
	/// </summary>
	private static bool _enabled = true;

	public static void disable()
	{
		_enabled = false;
	}

	private static void GABizEvent(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
	{
		if (_enabled)
		{
		}
	}

	public static void init(GoogleAnalyticsV4 analyticsObject)
	{
		_analytics = analyticsObject;
	}

	private static void LogEvent(string eventCategory, string eventAction, string label)
	{
		if(_enabled)
			_analytics.LogEvent(eventCategory, eventAction, label);
	}

	/// <summary>
	/// Most public methods go through this overload, which also skips the call when init has not
	/// run.
	/// </summary>
	private static void LogEvent(string eventCategory, string eventAction, string label, int value)
	{
		if(_enabled && _analytics != null)
			_analytics.LogEvent(eventCategory, eventAction, label, value);
	}

	private static void LogException(string desc, bool isFatal)
	{
		if(_enabled)
			_analytics.LogException(desc, isFatal);
	}

	private static void LogItem(string itemID, string name, string sku, string category, double price, long quantity)
	{
		if(_enabled)
			_analytics.LogItem(itemID, name, sku, category, price, quantity);
	}

	private static void LogScreen(string title)
	{
		if(_enabled && _analytics != null)
			_analytics.LogScreen(title);
	}

	private static void LogSocial(string socialNetwork, string socialAction, string socialTarget)
	{
		if(_enabled)
			_analytics.LogSocial(socialNetwork, socialAction, socialTarget);
	}

	private static void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel)
	{
		if(_enabled)
			_analytics.LogTiming(timingCategory, timingInterval, timingName, timingLabel);
	}

	private static void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping)
	{
		if(_enabled)
			_analytics.LogTransaction(transID, affiliation, revenue, tax, shipping);
	}

	private static void GACurrencySource(string currency, int amount, string itemType, string itemId)
	{
		if (_enabled)
		{
		}
	}

	private static void GACurrencySink(string currency, int amount, string itemType, string itemId)
	{
		if (_enabled)
		{
		}
	}

	private static void trackEvent(string eventName, float eventValue = -1)
	{
		if (_enabled)
		{
		}
	}

	public static void trackError(string message)
	{
		if (_enabled)
		{
		}
	}


	/// <summary>
	/// The load time goes in the numeric value slot under the fixed label "TimeTaken".
	/// </summary>
	public static void MainStart(int loadedSeconds)
	{
		LogEvent("Menu", "MainStart", "TimeTaken", loadedSeconds);
	}

	public static void MenuNav(string screeName)
	{
		LogEvent("Menu", "Navigate", screeName, 1);
	}

	public static void Linkout(string linkID)
	{
		LogEvent("Menu", "Linkout", linkID, 1);
	}

	public static void BeatTutorial(int numSeconds)
	{
		LogEvent("Tutorial", "Beat", "TimeTaken", numSeconds);
	}

	public static void QuitTutorial(int numSeconds)
	{
		LogEvent("Tutorial", "Quit", "TimeTaken", numSeconds);
	}

	public static void QuitLevel(string levelName, int numSeconds)
	{
		LogEvent("Level", "Quit", levelName, numSeconds);
	}

	public static void LevelStart(string levelname)
	{
		LogEvent("Level", "Start", levelname, 1);
	}

	public static void UnlockedLevel(string levelName)
	{
		LogEvent("Level", "Unlock", levelName);
	}

	/// <summary>
	/// Sends two events with the same category and action, using suffixed labels: for level
	/// "Desert" the labels are "Desert-dist" carrying dist and "Desert-coins" carrying coins.
	/// </summary>
	public static void CrashCar(string levelname, int dist, int coins)
	{
		
		LogEvent("Level", "CarCrash", levelname + "-dist", dist);
		LogEvent("Level", "CarCrash", levelname + "-coins", coins);
		
	}

	/// <summary>
	/// Each metric becomes its own event, named by the label, so a report must filter on label to
	/// separate them.
	/// </summary>
	public static void SeeAdInvoluntary(int secondsSinceLastAd, int lifetimeTotalAdsSeen)
	{
		LogEvent("Ads", "WatchInvoluntary", "SecondsSinceLastAd", secondsSinceLastAd);
		LogEvent("Ads", "WatchInvoluntary", "LifetimeTotalAdsSeen", lifetimeTotalAdsSeen);
	}

	/// <summary>
	/// Sends three events per use, with the race coins, total coins and owned-car count each
	/// carried in the value of a separately labelled event.
	/// </summary>
	public static void DoubleCoins(int numCoinsFromRace, int numCoinsTotal, int carsOwned)
	{
		LogEvent("Coins", "UseDoubler", "NumCoinsFromRace", numCoinsFromRace);
		LogEvent("Coins", "UseDoubler", "NumCoinsTotal", numCoinsTotal);
		LogEvent("Coins", "UseDoubler", "NumCarsOwned", carsOwned);
	}

	public static void SkipCoinDoubler(int numCoinsFromRace, int numCoinsTotal, int carsOwned)
	{
		LogEvent("Coins", "SkipDoubler", "NumCoinsFromRace", numCoinsFromRace);
		LogEvent("Coins", "SkipDoubler", "NumCoinsTotal", numCoinsTotal);
		LogEvent("Coins", "SkipDoubler", "NumCarsOwned", carsOwned);
	}

	public static void PurchaseCarWithCoins(int numCarsOwned)
	{
		LogEvent("Car", "PurchaseWithCoins", "NumCarsOwned", numCarsOwned);
	}

	/// <summary>
	/// Reported under the "Coins" category, not "Car" like the other car methods.
	/// </summary>
	public static void ClaimFreeCar(int numCarsOwned)
	{
		LogEvent("Coins", "ClaimFree", "NumCarsOwned", numCarsOwned);
	}

	/// <summary>
	/// The IAP name is folded into the action text, for example "Purchase - Gold", with "Begin" as
	/// the label.
	/// </summary>
	public static void PurchaseBegin(string iAP_name)
	{
		LogEvent("iAP","Purchase - " + iAP_name, "Begin");
	}
	/// <summary>
	/// Numbers transactions with a counter in PlayerPrefs key "transactionID", which reads 0 if
	/// absent. The incremented value is saved only on success. For example, with 4 stored, a
	/// success reports transaction and item "5" and saves 5. A failure sends only the status event
	/// and leaves 4, so the next attempt reuses 5.
	/// </summary>
	public static void PurchaseEnd(string status, string iAP_name, string iAP_type, float price, string sku)
	{
		int transInt = PlayerPrefs.GetInt("transactionID");
		transInt++;
		// The match is exact and case-sensitive; any other status text is treated as a
		// non-success.
		if (status == "succeeded")
		{
			// Unlike PurchaseBegin, the action here is built from the SKU, not the IAP name.
			LogEvent("iAP", "Purchase - " + sku, status);


			// Revenue is the price widened to double; tax and shipping are sent as zero.
			LogTransaction(transInt.ToString(), "Thumbdrift", price, 0, 0);
			LogItem(transInt.ToString(), iAP_name, sku, iAP_type, price, 1);
			PlayerPrefs.SetInt("transactionID", transInt);
		}
		else
		{
			LogEvent("iAP", "Purchase - " + sku, status);
		}
		
	}
	public static void PurchaseCarWithIAP(string carName, int numCarsOwned)
	{
		LogEvent("Car", "PurchaseWithIAP", carName, numCarsOwned);
	}

	/// <summary>
	/// Overloads the int-only PurchaseCarWithCoins, putting the car name in the label instead of
	/// "NumCarsOwned".
	/// </summary>
	public static void PurchaseCarWithCoins(string carName, int numCarsOwned)
	{
		LogEvent("Car", "PurchaseWithCoins", carName, numCarsOwned);
	}

	/// <summary>
	/// The mission number is sent as label text with no numeric value.
	/// </summary>
	public static void PassMission(int missionNum)
	{
		LogEvent("Mission", "Pass", missionNum.ToString());
	}

	public static void SkipMission(int missionNum)
	{
		LogEvent("Mission", "Skip", missionNum.ToString());
	}

	public static void AcquireCoins(int amount, string itemID)
	{
		LogEvent("Coins", "Acquire", itemID, amount);
	}

	public static void SpendCoins(int amount, string itemID)
	{
		LogEvent("Coins", "Spend", itemID, amount);
	}

	public static void ShareImage(string carID, int distance)
	{
		LogEvent("Share", "Image", carID, distance);
	}

	public static void ShareVideo()
	{
		LogEvent("Share", "Video", string.Empty, 1);
	}

	public static void ChangeLanguage(string lang)
	{
		LogEvent("Language", "Switch", lang, 1);
	}

	public static void RestorePurchasesCallback(string p)
	{
		LogEvent("RestorePurchases", "Callback", p, 1);
	}
	public static void RestorePurchasesBegin()
	{
		LogEvent("RestorePurchases", "Begin", "Begin", 1);
	}

	public static void CloudRestore(string status)
	{
		LogEvent("Load From Cloud", "Started", status);
	}

	/// <summary>
	/// The error text becomes the event action, with an empty label.
	/// </summary>
	public static void LogError(string inError)
	{
		LogEvent("ERROR", inError, string.Empty);
	}

	public static void Screen(string screenName)
	{
		LogScreen(screenName);
	}

	/// <summary>
	/// This method and the two after it mark the attempted, authorized and successful steps of the
	/// Twitter unlock, each with value 1.
	/// </summary>
	public static void StartTwitterCar()
	{
		LogEvent("TwitterUnlock", "Attempted", string.Empty, 1);
	}

	public static void AuthorizedWithTwitter()
	{
		LogEvent("TwitterUnlock", "Authorized", string.Empty, 1);
	}

	public static void TwitterCarSuccessful()
	{
		LogEvent("TwitterUnlock", "Success", string.Empty, 1);
	}
}
