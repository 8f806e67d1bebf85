// Stand-in for Unity's 2D physics world (UnityEngine.Physics2D, Collision2D, ContactPoint2D, ForceMode2D): gravity is a
// value; there are no dynamics. Each fixed step an overlap check of collider bounds sends OnTriggerEnter2D/Stay2D/Exit2D
// and OnCollisionEnter2D/Stay2D/Exit2D to the scripts of both objects (and of their bodies' objects), as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Rigidbody2D otherRigidbody { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static partial class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        sealed class Pair
        {
            public Collider2D A, B;
            public bool Trigger;
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(A) * 31 + RuntimeHelpers.GetHashCode(B); }
            public override bool Equals(object o) { var p = o as Pair; return p != null && ReferenceEquals(p.A, A) && ReferenceEquals(p.B, B); }
        }

        static Dictionary<Pair, Pair> contacts = new Dictionary<Pair, Pair>();

        static partial void StepOverlaps()
        {
            var colliders = new List<Collider2D>();
            foreach (var go in EngineHost.AllObjects)
            {
                if (go == null || !go.activeInHierarchy) continue;
                foreach (var c in go.GetComponents<Collider2D>())
                    if (c != null && c.enabled) colliders.Add(c);
            }
            var boxes = new Rect2[colliders.Count];
            for (int i = 0; i < colliders.Count; i++) boxes[i] = colliders[i].Box();

            var now = new Dictionary<Pair, Pair>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (!boxes[i].Overlaps(boxes[j])) continue;
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((object)ra == null && (object)rb == null) continue;          // static against static: no contact
                    if ((object)ra != null && ReferenceEquals(ra, rb)) continue;     // same body
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && Jointed(ra, rb)) continue;                       // connected bodies do not collide
                    var p = new Pair { A = a, B = b, Trigger = trigger };
                    now[p] = p;
                }

            foreach (var p in now.Keys)
            {
                Pair old;
                bool stay = contacts.TryGetValue(p, out old) && old.Trigger == p.Trigger;
                if (!stay && old != null) Send(old, "Exit");
                Send(p, stay ? "Stay" : "Enter");
            }
            foreach (var p in contacts.Keys)
                if (!now.ContainsKey(p)) Send(p, "Exit");
            contacts = now;
        }

        static bool Jointed(Rigidbody2D a, Rigidbody2D b)
        {
            if ((object)a == null || (object)b == null) return false;
            foreach (var j in a.GetComponents<Joint2D>()) if (j != null && !j.enableCollision && ReferenceEquals(j.connectedBody, b)) return true;
            foreach (var j in b.GetComponents<Joint2D>()) if (j != null && !j.enableCollision && ReferenceEquals(j.connectedBody, a)) return true;
            return false;
        }

        static void Send(Pair p, string phase)
        {
            if (p.Trigger)
            {
                if (p.A != null) Deliver(p.A, "OnTrigger" + phase + "2D", p.B);
                if (p.B != null) Deliver(p.B, "OnTrigger" + phase + "2D", p.A);
            }
            else
            {
                if (p.A != null) Deliver(p.A, "OnCollision" + phase + "2D", MakeCollision(p.A, p.B));
                if (p.B != null) Deliver(p.B, "OnCollision" + phase + "2D", MakeCollision(p.B, p.A));
            }
        }

        // The collision as seen by 'self': collider is the other one, as in Unity.
        static Collision2D MakeCollision(Collider2D self, Collider2D other)
        {
            Rigidbody2D rs = self.attachedRigidbody, ro = other != null ? other.attachedRigidbody : null;
            Vector2 vs = rs != null ? rs.velocity : Vector2.zero, vo = ro != null ? ro.velocity : Vector2.zero;
            var point = Vector2.zero;
            var normal = Vector2.up;
            if (other != null)
            {
                Rect2 a = self.Box(), b = other.Box();
                // Gives one contact at the centre of the boxes' overlap, with the normal along the
                // line between the box centres; Unity reports the actual contact points on the
                // collider shapes, often more than one.
                point = new Vector2((Math.Max(a.xMin, b.xMin) + Math.Min(a.xMax, b.xMax)) / 2f, (Math.Max(a.yMin, b.yMin) + Math.Min(a.yMax, b.yMax)) / 2f);
                float dx = (a.xMin + a.xMax - b.xMin - b.xMax) / 2f, dy = (a.yMin + a.yMax - b.yMin - b.yMax) / 2f;
                float len = (float)Math.Sqrt(dx * dx + dy * dy);
                if (len > 0f) normal = new Vector2(dx / len, dy / len);
            }
            return new Collision2D
            {
                collider = other, otherCollider = self, rigidbody = ro, otherRigidbody = rs,
                relativeVelocity = new Vector2(vo.x - vs.x, vo.y - vs.y),
                contacts = new[] { new ContactPoint2D { point = point, normal = normal, collider = other, otherCollider = self } }
            };
        }

        // Messages go to every script of the collider's object and, when the body sits on another object, of that one too.
        // Unity delivers physics messages to disabled scripts as well; a handler without parameters is called without one.
        static void Deliver(Collider2D self, string message, object arg)
        {
            if (self == null || self.gameObject == null) return;
            SendTo(self.gameObject, message, arg);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) SendTo(body.gameObject, message, arg);
        }

        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static void SendTo(GameObject go, string message, object arg)
        {
            foreach (var mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb == null) continue;
                var m = FindMethod(mb.GetType(), message);
                if (m == null) continue;
                try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                foreach (var c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (c.Name == name && c.GetParameters().Length <= 1) { m = c; break; }
            methods[key] = m;
            return m;
        }
    }

    // Axis-aligned box in world space used by the overlap check.
    internal struct Rect2
    {
        public float xMin, yMin, xMax, yMax;
        public bool Overlaps(Rect2 o) { return xMin < o.xMax && o.xMin < xMax && yMin < o.yMax && o.yMin < yMax; }
    }
}
