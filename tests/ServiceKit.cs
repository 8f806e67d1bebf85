using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Tests {
    // Base of the service tests: a search of the game's log lines, and private fields by name.
    public abstract class ServiceTest : GameTest {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        protected bool Logged(string part) { return Log.Any(l => l.Contains(part)); }

        // an instance field, or a static one when the object is a Type
        protected static object Get(object o, string name) { return Field(o, name).GetValue(o is Type ? null : o); }
        protected static void Set(object o, string name, object v) { Field(o, name).SetValue(o is Type ? null : o, v); }

        static FieldInfo Field(object o, string name) {
            for (var t = o as Type ?? o.GetType(); t != null; t = t.BaseType) {
                var f = t.GetField(name, All | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(name);
        }
    }
}
