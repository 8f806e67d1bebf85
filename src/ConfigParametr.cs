/*
 * Holds one parsed config entry: a key plus a map from sub-keys to raw string values, built by
 * ConfigParser from a line such as "speed: base=5; max=10". Typed getters convert the stored
 * strings on every call. The overloads that take a default check that the sub-key exists first and
 * fall back instead of throwing on a missing sub-key. The parameterless getters read the single
 * value of a Simple entry and throw for Composite ones. ToString writes the values back through
 * ConfigParser, so the output uses the same separators the text was parsed with.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ConfigParametr
{
    public ConfigParametrType Type;
    public string Key;
    private Dictionary<string, string> values;

    public ConfigParametr(string key, Dictionary<string,string> values)
    {
        Key = key;
        this.values = values;
        // Composite means two or more sub-keys, and one counts as Simple, so "hp: value=3" is
        // Simple and the parameterless getters can read it.
        Type = values.Count > 1 ? ConfigParametrType.Composite : ConfigParametrType.Simple;
    }

    public List<string> GetAllSubKeys()
    {
        return values.Keys.ToList();
    }

    public bool HasSubKey(string subKey)
    {
        return values.ContainsKey(subKey);
    }

    public string GetStringValue(string subKey)
    {
        // The indexer throws KeyNotFoundException for an absent sub-key, so use the overload with
        // a default when the sub-key is optional.
        return values[subKey];
    }

    public string GetStringValue(string subKey, string defaultValue)
    {
        if (HasSubKey(subKey))
            return GetStringValue(subKey);
        else
            return defaultValue;
    }

    /// <summary>
    /// Negative results are special markers rather than prices: "iAP" gives -10, while "trophy" and
    /// "candy" give -1.
    /// </summary>
    public int GetPriceValue(string subKey)
    {
        int result;
        // если передано целое число, вернуть его
        if (Int32.TryParse(values[subKey], out result))
        {
            return result;
        }
        // в противном случае вернуть спец. значения
        else
            if (values[subKey].Equals("iAP"))
            return -10;
        else
            if (values[subKey].Equals("trophy"))
            return -1;
        else
            if (values[subKey].Equals("candy"))
            return -1;
        else
            return GetIntValue(subKey);
    }

    /// <summary>
    /// "iAP", "trophy" and "candy" are mapped as above; unparseable text returns defaultValue
    /// instead of throwing.
    /// </summary>
    public int GetPriceValue(string subKey, int defaultValue)
    {
        if (HasSubKey(subKey))
        {
            string stringValue = GetStringValue(subKey);
            // если передано целое число, вернуть его
            int result;
            if (Int32.TryParse(stringValue, out result))
            {
                return result;
            }
            // в противном случае вернуть спец. значения
            else if (stringValue.Equals("iAP"))
                return -10;
            else if (stringValue.Equals("trophy"))
                return -1;
            else if (values[subKey].Equals("candy"))
                return -1;
        }

        // Reached both when the sub-key is missing and when its text is neither an integer nor a
        // known marker, so "free" returns defaultValue.
        return defaultValue;
    }


    public int GetIntValue(string subKey)
    {
        return Convert.ToInt32(values[subKey]);
    }

    public int GetIntValue(string subKey, int defaultValue)
    {
        if (HasSubKey(subKey))
        {
            string stringValue = GetStringValue(subKey);
            int value;
            // TryParse makes text like "1.5" return the default instead of throwing, unlike
            // GetIntValue(subKey).
            if (Int32.TryParse(stringValue,out value))
                return value;
        }
        return defaultValue;
    }

    public float GetFloatValue(string subKey)
    {
        return TextFormatter.ConvertStringToFloat(values[subKey]);
    }

    public float GetFloatValue(string subKey, float defaultValue)
    {
        if (HasSubKey(subKey))
        {
            // Only a missing sub-key yields the default, because present text goes straight to the
            // converter with no check first.
            return TextFormatter.ConvertStringToFloat(values[subKey]);
        }
        return defaultValue;
    }

    public int GetIntValue()
    {
        if (Type == ConfigParametrType.Composite)
            throw new Exception("Attempt to get single value of composite parameter");
        // First() reads the only value of a Simple entry, and an entry with no values would make
        // First() throw InvalidOperationException.
        return Convert.ToInt32(values.First().Value);
    }

    public float GetFloatValue()
    {
        if (Type == ConfigParametrType.Composite)
            throw new Exception("Attempt to get single value of composite parameter");
        return TextFormatter.ConvertStringToFloat(values.First().Value);


    }
    public string GetStringValue()
    {
        if (Type == ConfigParametrType.Composite)
            throw new Exception("Attempt to get single value of composite parameter");
        return values.First().Value;
    }

    public override string ToString()
    {
        // Produces text like "speed: base=5;max=10", and the spacing of the source line is lost
        // because cells were trimmed during parsing.
        return string.Format("{0}: {1}", Key, ParametrsToString());
    }

    public string ParametrsToString()
    {
        return ConfigParser.DictionaryToString(values);
    }
}
