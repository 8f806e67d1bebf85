/*
 * Turns multi-line config text into ConfigParametr objects: each line is split on ':' into a key
 * and a cell list, the list on ';' into cells, and each cell on '=' into a sub-key and a value. A
 * line with the wrong number of ':' parts, an empty key or no valid cells is logged through Unity
 * and skipped, so one bad line doesn't stop the rest. DictionaryToString writes the same
 * separators back for display.
 */
using System.Collections.Generic;
using System.Linq;

public class ConfigParser
{
    static char[] paramKeySeparators = { ':' };
    static char[] cellSeparators = { ';' };
    static char[] keyValueSeparators = { '=' };
    public static List<ConfigParametr> ParseStringToParametrs(string source)
    {
        List<ConfigParametr> resultList = new List<ConfigParametr>();

        string[] lines = source.Split('\n');

        foreach (string line in lines)
        {
            // Only truly empty lines are skipped silently, while a whitespace-only line trims to
            // nothing, splits into zero parts and is logged as an error.
            if (string.IsNullOrEmpty(line)) continue;

            // Trim also removes the '\r' that Windows line endings leave after splitting on '\n'.
            string cleanLine = line.Trim();

            string[] parametrKeyAndValues = cleanLine.Split(paramKeySeparators, System.StringSplitOptions.RemoveEmptyEntries);

            // Requiring exactly two parts rejects any second ':', so values cannot contain colons.
            if (parametrKeyAndValues.Length != 2)
            {
                UnityEngine.Debug.LogError("ConfigParser: Error when parsing line (" + cleanLine + ") ; Key or parametrs list empty");
                continue;
            }
            string key = parametrKeyAndValues[0];
            Dictionary<string,string> parametrs = StringToDictionary(parametrKeyAndValues[1].Trim());
            if (!string.IsNullOrEmpty(key) && parametrs.Count > 0)
                resultList.Add(new ConfigParametr(key.Trim(), parametrs));
            else
                UnityEngine.Debug.LogError("ConfigParser: Error when parsing line (" + cleanLine + ") ; Key or parametrs list empty");
        }
        return resultList;
    }
    
    public static Dictionary<string,string> StringToDictionary(string source)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        string[] cells = source.Split(cellSeparators, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < cells.Length; i++)
        {
            string[] cellKeyAndValues = cells[i].Split(keyValueSeparators, System.StringSplitOptions.RemoveEmptyEntries);
            if (cellKeyAndValues.Length != 2)
            {
                UnityEngine.Debug.LogWarning("ConfigParser: StringToDictionary (" + source + ") ; Key or parametrs list empty");
                // Using break rather than continue drops every cell after a malformed one, so
                // "a=1;b;c=3" yields only {a=1} and the line is still accepted.
                break;
            }
            // Assigning through the indexer lets a repeated sub-key overwrite the earlier one
            // instead of throwing.
            result[cellKeyAndValues[0].Trim()] = cellKeyAndValues[1].Trim();
        }
        return result;
    }

    public static string DictionaryToString(Dictionary<string,string> source)
    {
        return string.Join(cellSeparators[0].ToString(), source.Select((pair) => pair.Key + keyValueSeparators[0] + pair.Value).ToArray());
    }
}
