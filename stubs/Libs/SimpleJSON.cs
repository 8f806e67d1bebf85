// Stand-in for SimpleJSON (community JSON node library): JSON.Parse and a JSONNode over Newtonsoft's JToken with
// indexers, Value, AsInt/AsFloat/AsBool, AsArray and Count. The code only imports the namespace.
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JToken token;
        public JSONNode(JToken token) { this.token = token; }

        public JSONNode this[string key] { get { var o = token as JObject; return o != null && o[key] != null ? new JSONNode(o[key]) : null; } }
        public JSONNode this[int index] { get { var a = token as JArray; return a != null && index >= 0 && index < a.Count ? new JSONNode(a[index]) : null; } }
        public string Value { get { var v = token as JValue; return v == null ? token.ToString() : System.Convert.ToString(v.Value, CultureInfo.InvariantCulture); } }
        public int AsInt { get { int r; int.TryParse(Value, NumberStyles.Any, CultureInfo.InvariantCulture, out r); return r; } }
        public float AsFloat { get { float r; float.TryParse(Value, NumberStyles.Any, CultureInfo.InvariantCulture, out r); return r; } }
        public bool AsBool { get { bool r; return bool.TryParse(Value, out r) ? r : AsInt != 0; } }
        public JSONNode AsArray { get { return token is JArray ? this : null; } }
        public int Count { get { var c = token as JContainer; return c == null ? 0 : c.Count; } }
        public override string ToString() { return token.ToString(Newtonsoft.Json.Formatting.None); }
    }

    public static class JSON
    {
        public static JSONNode Parse(string json)
        {
            try { return new JSONNode(JToken.Parse(json)); } catch (Newtonsoft.Json.JsonException) { return null; }
        }
    }
}
