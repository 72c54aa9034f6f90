/*
 * Wraps Unity PlayerPrefs; the getters return the given default when a key is absent. Only
 * deleteAll calls Save, so other writes stay pending until PlayerPrefs next saves.
 */
using UnityEngine;

public static class MGLocalStorage
{
	public static int getInt(string key, int def = 0)
	{
		return PlayerPrefs.GetInt(key, def);
	}

	public static void setInt(string key, int val)
	{
		PlayerPrefs.SetInt(key, val);
	}

	public static float getFloat(string key, float def = 0)
	{
		return PlayerPrefs.GetFloat(key, def);
	}

	public static void setFloat(string key, float val)
	{
		PlayerPrefs.SetFloat(key, val);
	}

	public static string getString(string key, string def = "")
	{
		return PlayerPrefs.GetString(key, def);
	}

	public static void setString(string key, string val)
	{
		PlayerPrefs.SetString(key, val);
	}

	public static void deleteAll()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}
}
