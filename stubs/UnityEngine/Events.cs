// Stand-in for Unity's UnityEvent (UnityEngine.Events): the persistent calls a scene or prefab would hold, a list of
// (target object, method name, optional argument) invoked by reflection.
// The host and prefab loader add persistent calls with the stand-in call AddPersistentCall.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    [Serializable]
    public class UnityEvent
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();

        // Stand-in only: what the Inspector would serialize.
        public void AddPersistentCall(Object target, string methodName, object argument = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        public int GetPersistentEventCount() { return persistentCalls.Count; }
        public Object GetPersistentTarget(int index) { return persistentCalls[index].target; }
        public string GetPersistentMethodName(int index) { return persistentCalls[index].methodName; }

        public void Invoke()
        {
            foreach (var call in persistentCalls.ToArray())
            {
                if (call.target == null || string.IsNullOrEmpty(call.methodName)) continue;
                var m = Find(call.target.GetType(), call.methodName, call.argument != null);
                if (m == null) { Debug.LogError("UnityEvent: no method " + call.methodName + " on " + call.target.GetType().Name); continue; }
                try { m.Invoke(call.target, m.GetParameters().Length == 0 ? null : new[] { call.argument }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }

        static MethodInfo Find(Type type, string name, bool withArgument)
        {
            for (var t = type; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == (withArgument ? 1 : 0)) return m;
            return null;
        }
    }
}
