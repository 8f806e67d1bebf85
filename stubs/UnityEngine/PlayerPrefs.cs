// Stand-in for Unity's PlayerPrefs (UnityEngine): values kept in memory, loaded from and saved to playerprefs.txt in Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    // File format: one entry a line, "int|float|string <TAB> key <TAB> value", every character outside printable
    // ASCII written as \uXXXX, so that lone surrogates (the game XORs some keys and values) survive the file.
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, object> values;

        /// <summary>
        /// Unity keeps PlayerPrefs in the registry on Windows and in a plist on macOS; this stub
        /// always uses this text file, which is read on the first access to Values.
        /// </summary>
        static string FilePath { get { return Path.Combine(EngineHost.DataFolder, "playerprefs.txt"); } }

        internal static void Unload() { lock (gate) values = null; }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                var path = FilePath;
                if (File.Exists(path))
                    foreach (var line in File.ReadAllLines(path, Encoding.ASCII))
                    {
                        var parts = line.Split('\t');
                        if (parts.Length != 3) continue;
                        string key = Unescape(parts[1]), v = Unescape(parts[2]);
                        if (parts[0] == "int") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
                        else if (parts[0] == "float") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
                        else values[key] = v;
                    }
                return values;
            }
        }

        static string Escape(string s)
        {
            var sb = new StringBuilder();
            foreach (char c in s)
            {
                if (c == '\\') sb.Append("\\\\");
                else if (c < 0x20 || c > 0x7e) sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.ToString();
        }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\') { sb.Append(s[i]); continue; }
                if (s[i + 1] == 'u') { sb.Append((char)int.Parse(s.Substring(i + 2, 4), NumberStyles.HexNumber)); i += 5; }
                else { sb.Append(s[i + 1]); i++; }
            }
            return sb.ToString();
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                object v;
                return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
            }
        }

        static void Set(string key, object value) { lock (gate) Values[key] = value; }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static bool HasKey(string key) { lock (gate) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (gate) Values.Remove(key); }

        public static void Save()
        {
            lock (gate)
            {
                var sb = new StringBuilder();
                foreach (var kv in Values)
                {
                    string kind = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                    string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                    sb.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
                }
                var path = FilePath;
                File.WriteAllText(path + ".tmp", sb.ToString(), Encoding.ASCII);
                if (File.Exists(path)) File.Delete(path);
                File.Move(path + ".tmp", path);
            }
        }
    }
}
