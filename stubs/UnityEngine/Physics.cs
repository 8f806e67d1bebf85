// Stand-in for Unity's 3D physics queries (UnityEngine.Physics, Collider, BoxCollider, MeshCollider, Rigidbody, Ray,
// RaycastHit): values only; OverlapSphere and Raycast test the colliders' world-space boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;

        /// <summary>
        /// Changes velocity at once by force × fixedDeltaTime / mass; Unity's AddForce leaves
        /// velocity unchanged until the next physics step.
        /// </summary>
        public void AddForce(Vector3 force)
        {
            velocity += force * (Time.fixedDeltaTime / mass);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        public Bounds bounds
        {
            get
            {
                // Rotation is ignored, so a rotated collider keeps an unrotated box; Unity's
                // bounds enclose the rotated shape.
                var s = transform.lossyScale;
                var c = LocalCenter; var z = LocalSize;
                var center = transform.position + new Vector3(c.x * s.x, c.y * s.y, c.z * s.z);
                return new Bounds(center, new Vector3(Math.Abs(z.x * s.x), Math.Abs(z.y * s.y), Math.Abs(z.z * s.z)));
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    /// <summary>
    /// Uses the base unit box scaled by the transform, not the mesh; Unity's MeshCollider takes the
    /// mesh's shape.
    /// </summary>
    public class MeshCollider : Collider
    {
        public bool convex;
    }

    public static class Physics
    {
        static IEnumerable<Collider> Active()
        {
            foreach (var go in EngineHost.AllObjects)
            {
                if (go == null || !go.activeInHierarchy) continue;
                foreach (var c in go.GetComponents<Collider>())
                    if (c != null && c.enabled) yield return c;
            }
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var result = new List<Collider>();
            foreach (var c in Active())
            {
                var b = c.bounds;
                Vector3 min = b.center - b.extents, max = b.center + b.extents;
                float dx = Math.Max(min.x - position.x, Math.Max(0f, position.x - max.x));
                float dy = Math.Max(min.y - position.y, Math.Max(0f, position.y - max.y));
                float dz = Math.Max(min.z - position.z, Math.Max(0f, position.z - max.z));
                if (dx * dx + dy * dy + dz * dz <= radius * radius) result.Add(c);
            }
            return result.ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (var c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var b = c.bounds;
                float t;
                if (Slab(ray, b.center - b.extents, b.center + b.extents, out t) && t <= best)
                {
                    best = t; found = true;
                    hitInfo = new RaycastHit { collider = c, distance = t, point = ray.origin + ray.direction * t };
                }
            }
            return found;
        }

        static bool Slab(Ray r, Vector3 min, Vector3 max, out float t)
        {
            // With tMin starting at 0, a ray starting inside a box hits it at distance 0; Unity's
            // Raycast misses a collider that contains the ray's origin.
            float tMin = 0f, tMax = float.PositiveInfinity;
            t = 0f;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? r.origin.x : i == 1 ? r.origin.y : r.origin.z;
                float d = i == 0 ? r.direction.x : i == 1 ? r.direction.y : r.direction.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Math.Abs(d) < 1e-9f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { var x = t1; t1 = t2; t2 = x; }
                tMin = Math.Max(tMin, t1); tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            t = tMin;
            return true;
        }
    }
}
