// Stand-in for MiniJSON (the small community JSON helper): Serialize/Deserialize hand on to Newtonsoft.Json and give
// MiniJSON's shapes: Dictionary<string,object>, List<object>, long, double, string, bool, null (null on bad input).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
                {
                    JToken token = JToken.ReadFrom(reader);
                    // Any text after the first value other than comments makes this return null,
                    // whereas MiniJSON itself parses the first value and ignores whatever follows
                    // it.
                    while (reader.Read()) { if (reader.TokenType != JsonToken.Comment) return null; }
                    return ToPlain(token);
                }
            }
            catch (JsonException) { return null; }
        }

        static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JProperty p in ((JObject)token).Properties()) dict[p.Name] = ToPlain(p.Value);
                    return dict;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (JToken t in (JArray)token) list.Add(ToPlain(t));
                    return list;
                case JTokenType.Integer:
                    object v = ((JValue)token).Value;
                    if (v is System.Numerics.BigInteger) return (double)(System.Numerics.BigInteger)v;
                    return Convert.ToInt64(v, CultureInfo.InvariantCulture);
                case JTokenType.Float: return Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);
                case JTokenType.String: return (string)token;
                case JTokenType.Boolean: return (bool)token;
                case JTokenType.Null:
                case JTokenType.Undefined: return null;
                default: return token.ToString();
            }
        }

        public static string Serialize(object obj)
        {
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(sw) { Formatting = Formatting.None })
                Write(writer, obj);
            return sw.ToString();
        }

        static void Write(JsonWriter w, object value)
        {
            if (value == null) { w.WriteNull(); return; }
            if (value is string) { w.WriteValue((string)value); return; }
            if (value is bool) { w.WriteValue((bool)value); return; }
            if (value is char) { w.WriteValue(value.ToString()); return; }
            if (value is float) { w.WriteValue(double.Parse(((float)value).ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)); return; }
            if (value is double || value is decimal) { w.WriteValue(Convert.ToDouble(value, CultureInfo.InvariantCulture)); return; }
            if (value is ulong) { w.WriteValue((ulong)value); return; }
            if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
            { w.WriteValue(Convert.ToInt64(value, CultureInfo.InvariantCulture)); return; }
            var dict = value as IDictionary;
            if (dict != null)
            {
                w.WriteStartObject();
                foreach (DictionaryEntry e in dict) { w.WritePropertyName(e.Key.ToString()); Write(w, e.Value); }
                w.WriteEndObject();
                return;
            }
            var list = value as IEnumerable;
            if (list != null)
            {
                w.WriteStartArray();
                foreach (object o in list) Write(w, o);
                w.WriteEndArray();
                return;
            }
            w.WriteValue(value.ToString());
        }
    }
}
