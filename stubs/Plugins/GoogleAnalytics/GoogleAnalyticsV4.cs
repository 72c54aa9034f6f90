// Stand-in for the Google Analytics V4 plugin: every hit is printed instead of sent.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public void LogEvent(string eventCategory, string eventAction, string eventLabel)
	{
		LogEvent(eventCategory, eventAction, eventLabel, 0);
	}

	/// <summary>
	/// Writes each hit to the log with Debug.Log, where the Google Analytics plugin sends it to the
	/// service.
	/// </summary>
	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("Analytics: event " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value);
	}

	public void LogException(string exceptionDescription, bool isFatal)
	{
		Debug.Log("Analytics: exception " + exceptionDescription + (isFatal ? " (fatal)" : ""));
	}

	public void LogItem(string transID, string name, string sku, string category, double price, long quantity)
	{
		Debug.Log("Analytics: item " + transID + "/" + name + "/" + sku + "/" + category + "/" + price + "/" + quantity);
	}

	public void LogScreen(string title)
	{
		Debug.Log("Analytics: screen " + title);
	}

	public void LogSocial(string socialNetwork, string socialAction, string socialTarget)
	{
		Debug.Log("Analytics: social " + socialNetwork + "/" + socialAction + "/" + socialTarget);
	}

	public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel)
	{
		Debug.Log("Analytics: timing " + timingCategory + "/" + timingInterval + "/" + timingName + "/" + timingLabel);
	}

	public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping)
	{
		Debug.Log("Analytics: transaction " + transID + "/" + affiliation + "/" + revenue + "/" + tax + "/" + shipping);
	}
}
