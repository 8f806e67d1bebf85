// Stand-in for Unity's message dispatch, coroutine scheduler and Invoke timers (UnityEngine internals): methods found by name with reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly object[] NoArgs = new object[0];
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsEngineBase(Type k)
        {
            return k == typeof(MonoBehaviour) || k == typeof(Behaviour) || k == typeof(Component) || k == typeof(Object)
                || k == typeof(ScriptableObject) || k == typeof(object);
        }

        // paramCount < 0: any.
        internal static MethodInfo Find(Type t, string name, int paramCount)
        {
            var key = (t, name, paramCount);
            lock (cache)
            {
                MethodInfo found;
                if (cache.TryGetValue(key, out found)) return found;
                for (var k = t; k != null && !IsEngineBase(k) && found == null; k = k.BaseType)
                    foreach (var m in k.GetMethods(Flags))
                        if (m.Name == name && !m.IsGenericMethodDefinition && (paramCount < 0 || m.GetParameters().Length == paramCount)) { found = m; break; }
                cache[key] = found;
                return found;
            }
        }

        internal static void Invoke(object target, string name)
        {
            var m = Find(target.GetType(), name, 0);
            if (m != null) Call(target, m, NoArgs);
        }

        internal static void Invoke(object target, string name, object arg)
        {
            var m = Find(target.GetType(), name, 1);
            if (m != null) Call(target, m, new[] { arg });
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                var r = m.Invoke(target, args);
                var mb = target as MonoBehaviour;
                if (mb != null && r is IEnumerator && typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) Coroutines.Start(mb, (IEnumerator)r, m.Name);
                return r;
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        internal static bool Send(MonoBehaviour mb, string name, object value)
        {
            var t = mb.GetType();
            var m = value != null ? (Find(t, name, 1) ?? Find(t, name, 0)) : (Find(t, name, 0) ?? Find(t, name, 1));
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = NoArgs;
            if (ps.Length == 1)
            {
                var pt = ps[0].ParameterType;
                args = new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            Call(mb, m, args);
            return true;
        }

        internal static bool Send(MonoBehaviour mb, string name, object[] args)
        {
            var m = Find(mb.GetType(), name, args.Length);
            if (m == null) return false;
            Call(mb, m, args);
            return true;
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> all = new List<Coroutine>();
        internal static int fixedCount;
        internal static bool inEndOfFrame;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = name };
            all.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || co.done) { co.done = true; return; }
            var y = co.routine.Current;
            co.ready = null;
            co.kind = 5;
            if (y == null) { co.kind = 0; co.waitFrame = Time.frameCount; }
            else if (y is WaitForSeconds) { co.kind = 1; co.waitUntil = Time.m_Time + ((WaitForSeconds)y).seconds; }
            else if (y is WaitForEndOfFrame) { co.kind = 3; co.waitFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount; }
            else if (y is WaitForFixedUpdate) { co.kind = 4; co.waitFixed = fixedCount; }
            else if (y is Coroutine) { var c = (Coroutine)y; co.ready = () => c.done; }
            else if (y is AsyncOperation) { var a = (AsyncOperation)y; co.ready = () => a.isDone; }
            else if (y is CustomYieldInstruction) { var w = (CustomYieldInstruction)y; co.ready = () => !w.keepWaiting; }
            else if (y is IEnumerator)
            {
                var c = Start(co.owner, (IEnumerator)y, null);
                if (c == null) { co.kind = 0; co.waitFrame = Time.frameCount; }
                else co.ready = () => c.done;
            }
            else { co.kind = 0; co.waitFrame = Time.frameCount; }
        }

        // phase: 0 after Update, 3 end of frame, 4 after a fixed step.
        internal static void Run(int phase)
        {
            foreach (var co in all.ToArray())
            {
                if (co.done) continue;
                if (co.owner.m_Destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                bool go;
                switch (co.kind)
                {
                    case 0: go = phase == 0 && Time.frameCount > co.waitFrame; break;
                    case 1: go = phase == 0 && Time.m_Time + 1e-6 >= co.waitUntil; break;
                    case 3: go = phase == 3 && Time.frameCount >= co.waitFrame; break;
                    case 4: go = phase == 4 && fixedCount > co.waitFixed; break;
                    default: go = phase == 0 && co.ready(); break;
                }
                if (go) Step(co);
            }
            all.RemoveAll(c => c.done);
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var co in all) if ((owner == null || co.owner == owner) && match(co)) co.done = true;
        }

        internal static void StopAll(MonoBehaviour owner) { Stop(owner, c => true); }

        internal static void Clear() { foreach (var co in all) co.done = true; all.Clear(); fixedCount = 0; inEndOfFrame = false; }
    }

    internal static class Invokes
    {
        sealed class Entry { public MonoBehaviour owner; public string name; public double time; public float rate; public bool cancelled; }
        static readonly List<Entry> list = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string name, float time, float rate)
        {
            list.Add(new Entry { owner = owner, name = name, time = Time.m_Time + time, rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner)
        {
            foreach (var e in list) if (e.owner == owner) e.cancelled = true;
        }

        internal static void Run()
        {
            foreach (var e in list.ToArray())
            {
                if (e.cancelled) continue;
                if (e.owner.m_Destroyed) { e.cancelled = true; continue; }
                if (Time.m_Time + 1e-6 < e.time) continue;
                if (e.rate > 0f) e.time += e.rate; else e.cancelled = true;
                var m = Messages.Find(e.owner.GetType(), e.name, 0);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called."); continue; }
                Messages.Call(e.owner, m, new object[0]);
            }
            list.RemoveAll(e => e.cancelled);
        }

        internal static void Clear() { list.Clear(); }
    }
}
