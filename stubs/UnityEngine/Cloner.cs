// Stand-in for Unity's serialization-based copying (UnityEngine internals): Instantiate's deep copy and the scene file's filling of references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxFillDepth = 3;

        static bool IsEngineBase(Type k)
        {
            return k == null || k == typeof(object) || k == typeof(Object) || k == typeof(Component) || k == typeof(Behaviour)
                || k == typeof(MonoBehaviour) || k == typeof(ScriptableObject) || k == typeof(Transform);
        }

        static bool IsStandIn(Type t) { return t.Assembly == typeof(Object).Assembly; }

        // Fields Unity would serialize: for the game's types public or [SerializeField], not [NonSerialized], of a type
        // Unity can serialize; for the stand-in's own types every field (they hold what Unity keeps natively).
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var k = type; !IsEngineBase(k); k = k.BaseType)
                foreach (var f in DeclaredSerialized(k)) yield return f;
        }

        static IEnumerable<FieldInfo> DeclaredSerialized(Type k)
        {
            bool standIn = IsStandIn(k);
            foreach (var f in k.GetFields(Flags))
            {
                if (f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                if (standIn) { yield return f; continue; }
                if (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                if (UnitySerializable(f.FieldType)) yield return f;
            }
        }

        static bool IsBcl(Type t)
        {
            return t.Assembly == typeof(object).Assembly || t.Assembly.GetName().Name.StartsWith("System");
        }

        static bool UnitySerializable(Type t)
        {
            if (typeof(Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && UnitySerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return UnitySerializable(t.GetGenericArguments()[0]);
            if (t.IsInterface || IsBcl(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
            return IsStandIn(t) || t.IsSerializable;
        }

        // ---- scene references ----

        internal static void FillSceneReferences(Component c, int depth)
        {
            // Unity leaves a GameObject or component reference that nothing was assigned to as
            // null. This stub instead gives each such null field a new child object named after
            // the field: the child itself, its Transform, or a component of the field's concrete
            // type. That component goes through EngineHost.AddComponent with depth + 1, and this
            // method does nothing once depth reaches MaxFillDepth (3).
            if (depth >= MaxFillDepth || !(c is MonoBehaviour)) return;
            for (var k = c.GetType(); !IsEngineBase(k); k = k.BaseType)
            {
                if (IsStandIn(k)) continue;
                foreach (var f in k.GetFields(Flags))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    var ft = f.FieldType;
                    // Unity's serializer never leaves arrays, lists and serializable classes (UnityEvent, AnimationCurve...) null
                    if (f.GetValue(c) == null && !typeof(Object).IsAssignableFrom(ft) && ft != typeof(string) && !typeof(Delegate).IsAssignableFrom(ft) && UnitySerializable(ft))
                    {
                        if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                        else if (ft.IsClass && !ft.IsAbstract && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                            f.SetValue(c, Activator.CreateInstance(ft, true));
                        continue;
                    }
                    bool isGo = ft == typeof(GameObject);
                    if (!isGo && (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract
                        || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour))) continue;
                    if (f.GetValue(c) != null) continue;
                    var child = new GameObject(f.Name);
                    child.transform.SetParent(c.transform, false);
                    object value;
                    if (isGo) value = child;
                    else if (ft == typeof(Transform)) value = child.transform;
                    else value = EngineHost.AddComponent(child, ft, depth + 1, true);
                    f.SetValue(c, value);
                }
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject;
            var comp = original as Component;
            if (go == null && comp == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                var map0 = new Dictionary<object, object>();
                CopyFields(original, copy, map0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) { Messages.Invoke(copy, "Awake"); Messages.Invoke(copy, "OnEnable"); }
                return copy;
            }
            var src = go ?? comp.gameObject;
            var map = new Dictionary<object, object>();
            EngineHost.suspend++;
            GameObject clone;
            try
            {
                clone = CloneTree(src, null, map);
                clone.name = src.name + "(Clone)";
                clone.transform.localPosition = src.transform.position;
                clone.transform.localRotation = src.transform.rotation;
                foreach (var pair in map)
                {
                    var from = pair.Key as Component;
                    if (from != null && !(from is Transform)) CopyFields(from, pair.Value, map);
                }
            }
            finally { EngineHost.suspend--; }
            EngineHost.Activate(clone);
            return go != null ? (Object)clone : (Object)map[comp];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name);
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.SetActiveQuiet(src.activeSelf);
            dst.tag = src.tag;
            dst.layer = src.layer;
            if (parent != null) dst.transform.SetParent(parent, false);
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.Attach(dst);
                dst.components.Add(nc);
                var b = c as Behaviour;
                if (b != null) ((Behaviour)nc).SetEnabledQuiet(b.enabled);
                var mb = nc as MonoBehaviour;
                if (mb != null) EngineHost.RegisterClonedBehaviour(mb);
                map[c] = nc;
            }
            foreach (var t in src.transform.children) CloneTree(t.gameObject, dst.transform, map);
            return dst;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, CloneValue(f.GetValue(from), map, 0));
        }

        static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            var uo = v as Object;
            if (uo != null) { object m; return map.TryGetValue(uo, out m) ? m : uo; }
            var t = v.GetType();
            // a serializable struct of the game's (a card's sides...) is copied with its references remapped, as Unity does
            if (t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.IsSerializable && !IsBcl(t) && !IsStandIn(t) && depth <= 8)
            { var box = System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(v); foreach (var f in PlainSerializedFields(t)) f.SetValue(box, CloneValue(f.GetValue(v), map, depth + 1)); return box; }
            if (t.IsValueType || v is string || v is Delegate || v is Type || depth > 8) return v;
            if (t.IsArray)
            {
                var a = (Array)v;
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IList && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CloneValue(e, map, depth + 1));
                return nl;
            }
            if (v is IDictionary)
            {
                IDictionary nd;
                try { nd = (IDictionary)Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { return v; }
                foreach (DictionaryEntry e in (IDictionary)v) nd[e.Key] = CloneValue(e.Value, map, depth + 1);
                return nd;
            }
            if (t.IsSerializable && t.IsClass && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var copy = Activator.CreateInstance(t, true);
                foreach (var f in PlainSerializedFields(t)) f.SetValue(copy, CloneValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            return v;
        }

        static IEnumerable<FieldInfo> PlainSerializedFields(Type type)
        {
            for (var k = type; k != null && k != typeof(object) && !IsBcl(k); k = k.BaseType)
                foreach (var f in DeclaredSerialized(k)) yield return f;
        }
    }
}
