/*
 * Stores booleans in PlayerPrefs as the integers 1 and 0, and reads them back with an optional
 * fallback.
 */
using UnityEngine;

public class PlayerPrefsX
{
	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, (!value) ? 0 : 1);
	}

	public static bool GetBool(string key)
	{   
		// Any stored value other than 1 reads as false, and so does a missing key, which GetInt
		// returns as 0.
		return PlayerPrefs.GetInt(key) == 1;
	}
	
	public static bool GetBool(string key, bool defaultValue)
	{
		if (PlayerPrefs.HasKey(key)) {
			return GetBool(key);
		}
		return defaultValue;
	}
}
