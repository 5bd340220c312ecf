using UnityEngine;

/// <summary>
/// The player's saved values, kept in PlayerPrefs. Unset keys read as 0, "", false or a zero vector.
/// </summary>
public static class UserData
{
	public static int GetInt(string key) { return PlayerPrefs.GetInt(key, 0); }
	public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }

	// Adds amount to the stored value, stores it and returns the new total.
	public static int AddToInt(string key, int amount)
	{
		int total = GetInt(key) + amount;
		SetInt(key, total);
		return total;
	}

	public static string GetString(string key) { return PlayerPrefs.GetString(key, string.Empty); }
	public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }

	public static float GetFloat(string key) { return PlayerPrefs.GetFloat(key, 0f); }
	public static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }

	public static bool GetBoolean(string key) { return GetInt(key) != 0; }
	public static void SetBoolean(string key, bool value) { SetInt(key, value ? 1 : 0); }

	// A vector is kept as three floats under key_x, key_y and key_z.
	public static Vector3 GetVector3(string key)
	{
		return new Vector3(GetFloat(key + "_x"), GetFloat(key + "_y"), GetFloat(key + "_z"));
	}

	public static void SetVector3(string key, Vector3 value)
	{
		SetFloat(key + "_x", value.x);
		SetFloat(key + "_y", value.y);
		SetFloat(key + "_z", value.z);
	}

	public static void Flush() { PlayerPrefs.Save(); }
}
