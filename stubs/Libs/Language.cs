// Stand-in for the localisation asset's Language/LanguageCode: Get(key) returns the text of a key from the strings
// file Resources/Languages/<CODE>.txt (lines "key=value", "\n" for a line break, '#' comments; or one JSON object),
// else the key itself. The chosen language is kept in PlayerPrefs "Language" (default EN).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public enum LanguageCode
{
    EN, RU, DE, FR, ES, IT, PT, JA, KO, ZH, TR
}

public static class Language
{
    static Dictionary<string, string> strings;
    static LanguageCode current;

    public static string Get(string key)
    {
        if (strings == null) Load(CurrentLanguage());
        string text;
        return key != null && strings.TryGetValue(key, out text) ? text : key;
    }

    public static LanguageCode CurrentLanguage()
    {
        if (strings == null)
        {
            LanguageCode code;
            current = Enum.TryParse(PlayerPrefs.GetString("Language", "EN"), out code) ? code : LanguageCode.EN;
        }
        return current;
    }

    public static void SwitchLanguage(LanguageCode code)
    {
        PlayerPrefs.SetString("Language", code.ToString());
        Load(code);
    }

    static void Load(LanguageCode code)
    {
        current = code;
        strings = new Dictionary<string, string>();
        TextAsset asset = Resources.Load<TextAsset>("Languages/" + code);
        if (asset == null || string.IsNullOrEmpty(asset.text)) return;
        string text = asset.text.Trim();
        if (text.StartsWith("{"))
        {
            try { strings = JsonConvert.DeserializeObject<Dictionary<string, string>>(text) ?? strings; } catch (JsonException) { }
            return;
        }
        foreach (string raw in text.Split('\n'))
        {
            string line = raw.TrimEnd('\r');
            int eq = line.IndexOf('=');
            if (line.StartsWith("#") || eq <= 0) continue;
            strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
        }
    }
}
