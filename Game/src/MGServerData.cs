/*
 * Downloads a JSON object of settings, flattens it into one string per key, and answers typed
 * getters from it with MGLocalStorage as the fallback. A getter that finds a usable server value
 * also writes it locally unless the key is listed in omitKeysFromLocalStorage, or keep is false
 * for strings. The singleton builds its own GameObject on first access, and loadData runs the
 * download as a coroutine that raises LoadFinished whether the request and parsing worked or not.
 * A static helper compares dotted version strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

// Remote settings: one JSON object of setting names to values. Values read from the server are
// kept in MGLocalStorage, so a start without the server still gets the last known values.
public class MGServerData : MonoBehaviour
{
	private static MGServerData _instance;
	/// <summary>
	/// Keys listed here are still answered from server data but are never written to local storage.
	/// </summary>
	public static List<string> omitKeysFromLocalStorage = new List<string>();
	/// <summary>
	/// Raised with the request after every load, failed or not, so listeners can read its error.
	/// </summary>
	public static event Action<WWW> LoadFinished;

	/// <summary>
	/// Null until a parse succeeds, and while null every getter reads local storage; a failed later
	/// load leaves the previous data in place.
	/// </summary>
	private Dictionary<string, string> _data;

	public static MGServerData instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("MGServerData").AddComponent<MGServerData>();
			}
			return _instance;
		}
	}

	public void loadData(string url)
	{
		StartCoroutine(load(url));
	}

	private IEnumerator load(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		// A network error skips parsing, keeping whatever _data held before.
		if (string.IsNullOrEmpty(www.error))
		{
			try
			{
				_data = parse(www.text);
			}
			catch (Exception e)
			{
				Debug.LogError("MGServerData > could not read server data from " + url + ": " + e.Message);
			}
		}
		if (LoadFinished != null)
		{
			LoadFinished(www);
		}
	}

	private static Dictionary<string, string> parse(string json)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		// Invalid JSON or a root that is not an object throws here, and load catches and logs it.
		using (JsonDocument doc = JsonDocument.Parse(json))
		{
			foreach (JsonProperty p in doc.RootElement.EnumerateObject())
			{
				switch (p.Value.ValueKind)
				{
					case JsonValueKind.String: data[p.Name] = p.Value.GetString(); break;
					case JsonValueKind.True: data[p.Name] = "true"; break;
					case JsonValueKind.False: data[p.Name] = "false"; break;
					case JsonValueKind.Null: break;
					// Numbers, arrays and objects keep their raw JSON text, so 2.50 stays "2.50"
					// for getFloat to parse; null values leave the key out so the local fallback
					// applies, and a repeated key keeps its last value.
					default: data[p.Name] = p.Value.GetRawText(); break;
				}
			}
		}
		return data;
	}

	private bool tryServerValue(string key, out string val)
	{
		val = null;
		// The null check on key avoids the exception TryGetValue throws for a null key.
		return _data != null && key != null && _data.TryGetValue(key, out val);
	}

	private static bool keepLocally(string key, bool keep)
	{
		return keep && !omitKeysFromLocalStorage.Contains(key);
	}

	public string getString(string key, string def, bool keep = true)
	{
		string val;
		if (tryServerValue(key, out val))
		{
			if (keepLocally(key, keep))
			{
				MGLocalStorage.setString(key, val);
			}
			return val;
		}
		return MGLocalStorage.getString(key, def);
	}

	public int getInt(string key, int def)
	{
		string val;
		float f;
		// Parsed as a float and truncated, so "2.9" gives 2 and "-2.9" gives -2; text that does
		// not parse falls back to local storage without overwriting it.
		if (tryServerValue(key, out val) && float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
		{
			int i = (int)f;
			if (keepLocally(key, true))
			{
				MGLocalStorage.setInt(key, i);
			}
			return i;
		}
		return MGLocalStorage.getInt(key, def);
	}

	public float getFloat(string key, float def)
	{
		string val;
		float f;
		if (tryServerValue(key, out val) && float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
		{
			if (keepLocally(key, true))
			{
				MGLocalStorage.setFloat(key, f);
			}
			return f;
		}
		return MGLocalStorage.getFloat(key, def);
	}

	// True when version a is the same as or newer than version b, compared numerically part by part
	// ("1.10" is newer than "1.9"; missing or non-numeric parts count as 0).
	public static bool IsVersionNewerOrEqual(string a, string b, bool logResult = false)
	{
		string[] pa = (a ?? string.Empty).Split('.');
		string[] pb = (b ?? string.Empty).Split('.');
		int result = 0;
		// Stops at the first differing part: "1.10" against "1.9" compares 1 with 1, then 10 with
		// 9, giving true; "1.0" against "1" pads the missing part with 0 and is equal.
		for (int i = 0; i < Math.Max(pa.Length, pb.Length) && result == 0; i++)
		{
			result = versionPart(pa, i).CompareTo(versionPart(pb, i));
		}
		if (logResult)
		{
			Debug.Log("IsVersionNewerOrEqual(" + a + ", " + b + "): " + (result >= 0));
		}
		return result >= 0;
	}

	private static int versionPart(string[] parts, int i)
	{
		int n;
		// A part such as "2b" fails to parse and counts as 0.
		return i < parts.Length && int.TryParse(parts[i].Trim(), out n) ? n : 0;
	}
}
