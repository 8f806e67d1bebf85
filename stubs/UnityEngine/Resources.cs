// Stand-in for Unity's Resources, TextAsset and ScriptableObject (UnityEngine): assets read from the Resources/ folder (text files, JSON assets and prefabs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Invoke(so, "Awake");
            Messages.Invoke(so, "OnEnable");
            return so;
        }

        /// <summary>
        /// A class name with no matching type throws TypeLoadException here, through FindType,
        /// unlike Unity, which logs an error and returns null.
        /// </summary>
        public static ScriptableObject CreateInstance(string className) { return CreateInstance(Resources.FindType(className)); }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public class TextAsset : Object
    {
        byte[] m_Bytes = new byte[0];

        public TextAsset() { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        public byte[] bytes { get { return m_Bytes; } }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly string[] TextExtensions = { ".txt", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new StringEnumConverter() } });

        internal static void ClearCache() { lock (cache) cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(EngineHost.ResourcesRoot ?? ".", path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir))
            {
                if (file.EndsWith(".meta") || Path.GetFileNameWithoutExtension(file) != name) continue;
                var asset = Filter(LoadFile(file), systemTypeInstance);
                if (asset != null) return asset;
            }
            return null;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            foreach (var o in LoadAll(path, typeof(T))) list.Add((T)o);
            return list.ToArray();
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var list = new List<Object>();
            string dir = Path.Combine(EngineHost.ResourcesRoot ?? ".", path.Replace('\\', '/'));
            // A path that names one asset rather than a folder gives an empty array here, unlike
            // Unity, which returns that asset.
            if (!Directory.Exists(dir)) return list.ToArray();
            var files = Directory.GetFiles(dir);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (var file in files)
            {
                if (file.EndsWith(".meta")) continue;
                var asset = Filter(LoadFile(file), systemTypeInstance);
                if (asset != null) list.Add(asset);
            }
            return list.ToArray();
        }

        static Object Filter(Object asset, Type type)
        {
            if (asset == null || type.IsInstanceOfType(asset)) return asset;
            var go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        static Object LoadFile(string file)
        {
            file = Path.GetFullPath(file);
            lock (cache)
            {
                Object asset;
                if (cache.TryGetValue(file, out asset) && asset != null) return asset;
                string ext = Path.GetExtension(file).ToLowerInvariant();
                // Only .json files and the listed text extensions load. Any other file, such as an
                // image or a sound, gives null here, while Unity loads it as a texture or audio
                // clip. A .json file with a "prefab" object or a "type" name becomes a GameObject
                // or ScriptableObject, where Unity would return it as a TextAsset.
                if (ext == ".json") asset = LoadJsonAsset(file);
                else if (Array.IndexOf(TextExtensions, ext) >= 0) asset = new TextAsset(File.ReadAllBytes(file));
                else return null;
                if (asset is TextAsset) asset.name = Path.GetFileNameWithoutExtension(file);
                cache[file] = asset;
                return asset;
            }
        }

        static bool assembliesLoaded;

        internal static Type FindType(string name) { lock (types) return FindTypeUnlocked(name); }

        // Looks in every loaded assembly; the first miss loads the assemblies next to the exe (the game's may not be loaded yet).
        static Type FindTypeUnlocked(string name)
        {
            Type t;
            if (types.TryGetValue(name, out t)) return t;
            t = Type.GetType(name);
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var a in assemblies) { if (t != null) break; t = a.GetType(name); }
            if (t == null)
                foreach (var a in assemblies)
                {
                    Type[] all;
                    try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
                    foreach (var k in all) if (k != null && (k.Name == name || k.FullName == name)) { t = k; break; }
                    if (t != null) break;
                }
            if (t == null && !assembliesLoaded)
            {
                assembliesLoaded = true;
                foreach (var dll in Directory.GetFiles(EngineHost.ExeFolder, "*.dll"))
                    try { Assembly.Load(AssemblyName.GetAssemblyName(dll)); } catch (Exception) { }
                return FindTypeUnlocked(name);
            }
            if (t == null) throw new TypeLoadException("Resources: no type named " + name);
            types[name] = t;
            return t;
        }

        static Object LoadJsonAsset(string file)
        {
            var json = JObject.Parse(File.ReadAllText(file));
            var prefab = json["prefab"] as JObject;
            if (prefab != null) return BuildPrefab(prefab, Path.GetFileNameWithoutExtension(file));
            var typeName = (string)json["type"];
            if (typeName == null) return new TextAsset(File.ReadAllBytes(file));
            var so = (ScriptableObject)Activator.CreateInstance(FindType(typeName), true);
            so.name = Path.GetFileNameWithoutExtension(file);
            SetFields(so, json, null, "type");
            Messages.Invoke(so, "Awake");
            Messages.Invoke(so, "OnEnable");
            return so;
        }

        // ---- prefabs: {"name", "active", "tag", "layer", "position", "components":[{"type","fields"}], "children":[...]} ----

        static GameObject BuildPrefab(JObject spec, string fileName)
        {
            var built = new List<KeyValuePair<Component, JObject>>();
            GameObject root;
            EngineHost.assetMode++;
            try
            {
                root = BuildObject(spec, null, built);
                if (spec["name"] == null) root.name = fileName;
                foreach (var pair in built)
                    if (pair.Value != null) SetFields(pair.Key, pair.Value, root);
                foreach (var pair in built) Cloner.FillSceneReferences(pair.Key, 0);
            }
            finally { EngineHost.assetMode--; }
            return root;
        }

        static GameObject BuildObject(JObject spec, Transform parent, List<KeyValuePair<Component, JObject>> built)
        {
            var go = new GameObject((string)spec["name"] ?? "GameObject");
            if (parent != null) go.transform.SetParent(parent, false);
            if (spec["active"] != null) go.SetActiveQuiet((bool)spec["active"]);
            if (spec["tag"] != null) go.tag = (string)spec["tag"];
            if (spec["layer"] != null) go.layer = (int)spec["layer"];
            if (spec["position"] != null) go.transform.localPosition = spec["position"].ToObject<Vector3>(serializer);
            if (spec["scale"] != null) go.transform.localScale = spec["scale"].ToObject<Vector3>(serializer);
            var comps = spec["components"] as JArray;
            if (comps != null)
                foreach (JObject c in comps)
                {
                    var comp = EngineHost.AddComponent(go, FindType((string)c["type"]), 0, false);
                    if (c["enabled"] != null && comp is Behaviour) ((Behaviour)comp).SetEnabledQuiet((bool)c["enabled"]);
                    built.Add(new KeyValuePair<Component, JObject>(comp, c["fields"] as JObject));
                }
            var children = spec["children"] as JArray;
            if (children != null)
                foreach (JObject child in children) BuildObject(child, go.transform, built);
            return go;
        }

        // ---- field values ----

        static void SetFields(object target, JObject values, GameObject prefabRoot, string skip = null)
        {
            foreach (var prop in values.Properties())
            {
                if (prop.Name == skip) continue;
                var f = FindField(target.GetType(), prop.Name);
                if (f == null && prop.Name == "name" && target is Object) { ((Object)target).name = (string)prop.Value; continue; }
                if (f == null) { Debug.LogWarning("Resources: " + target.GetType().Name + " has no field " + prop.Name); continue; }
                f.SetValue(target, Convert(prop.Value, f.FieldType, prefabRoot));
            }
        }

        static FieldInfo FindField(Type t, string name)
        {
            for (var k = t; k != null && k != typeof(object); k = k.BaseType)
            {
                var f = k.GetField(name, Flags);
                if (f != null && !f.IsStatic) return f;
            }
            return null;
        }

        static object Convert(JToken token, Type type, GameObject prefabRoot)
        {
            if (token.Type == JTokenType.Null) return null;
            if (token.Type == JTokenType.String && typeof(Object).IsAssignableFrom(type))
            {
                var s = (string)token;
                // The "res:" and "path:" prefixes belong to this stub's JSON format only. "res:"
                // loads another asset by Resources path. "path:" finds a transform under the
                // prefab root, and an empty path or "." means the root itself.
                if (s.StartsWith("res:")) return Load(s.Substring(4), type);
                if (s.StartsWith("path:") && prefabRoot != null)
                {
                    var p = s.Substring(5);
                    var t = p.Length == 0 || p == "." ? prefabRoot.transform : prefabRoot.transform.Find(p);
                    if (t == null) return null;
                    if (type == typeof(GameObject)) return t.gameObject;
                    return t.GetComponent(type);
                }
            }
            if (token is JArray && type.IsArray)
            {
                var arr = (JArray)token;
                var a = Array.CreateInstance(type.GetElementType(), arr.Count);
                for (int i = 0; i < arr.Count; i++) a.SetValue(Convert(arr[i], type.GetElementType(), prefabRoot), i);
                return a;
            }
            if (token is JArray && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (var e in (JArray)token) list.Add(Convert(e, type.GetGenericArguments()[0], prefabRoot));
                return list;
            }
            if (token is JObject && type.IsClass && type != typeof(string) && !typeof(Object).IsAssignableFrom(type)
                && !typeof(System.Collections.IDictionary).IsAssignableFrom(type) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var obj = Activator.CreateInstance(type, true);
                SetFields(obj, (JObject)token, prefabRoot);
                return obj;
            }
            return token.ToObject(type, serializer);
        }
    }
}
