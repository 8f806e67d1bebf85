// Stand-in for PlayerPrefsX (community array-prefs helper): string and int arrays kept in PlayerPrefs under exactly
// their key, encoded as a JSON array string; a missing or unreadable key gives an empty array.
using Newtonsoft.Json;
using UnityEngine;

public static class PlayerPrefsX
{
    public static void SetStringArray(string key, string[] value)
    {
        PlayerPrefs.SetString(key, JsonConvert.SerializeObject(value ?? new string[0]));
    }

    public static string[] GetStringArray(string key)
    {
        return Read<string[]>(key) ?? new string[0];
    }

    public static void SetIntArray(string key, int[] value)
    {
        PlayerPrefs.SetString(key, JsonConvert.SerializeObject(value ?? new int[0]));
    }

    public static int[] GetIntArray(string key)
    {
        return Read<int[]>(key) ?? new int[0];
    }

    static T Read<T>(string key) where T : class
    {
        if (!PlayerPrefs.HasKey(key)) return null;
        try { return JsonConvert.DeserializeObject<T>(PlayerPrefs.GetString(key, "")); }
        catch (JsonException) { return null; }
    }
}
