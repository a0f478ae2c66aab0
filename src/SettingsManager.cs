/*
 * Reads and writes the player's settings in Unity's PlayerPrefs through typed get and set pairs
 * keyed by string, with the known key names kept as constants. Each getter passes an explicit
 * default, so a key that was never set reads as 0, 0f or an empty string.
 */
using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs; a boolean is stored as the int 1 or 0.
/// </summary>
public static class SettingsManager
{
    public const string lastUsedMode = "lastUsedMode";
    public const string SoundVolume = "SoundVolume";
    public const string isSoundEnabled = "isSoundEnabled";

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    /// <summary>
    /// A missing key reads as false.
    /// </summary>
    public static bool GetBoolean(string key)
    {
        // Only a stored 1 reads as true; any other stored int, such as 2, reads as false.
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    public static void SetBoolean(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key, 0);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static float GetFloat(string key)
    {
        return PlayerPrefs.GetFloat(key, 0f);
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key, string.Empty);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }
}
