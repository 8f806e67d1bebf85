// Stand-in for Unity's 2D colliders (UnityEngine.Collider2D, BoxCollider2D, CircleCollider2D): values only; the bounds
// are computed from the transform's position and scale and the collider's offset and size or radius.
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        public Bounds bounds
        {
            get
            {
                var b = Box();
                return new Bounds(new Vector3((b.xMin + b.xMax) / 2f, (b.yMin + b.yMax) / 2f, transform.position.z),
                    new Vector3(b.xMax - b.xMin, b.yMax - b.yMin, 0f));
            }
        }

        internal virtual Vector2 LocalSize { get { return new Vector2(1f, 1f); } }

        /// <summary>
        /// Rotation is ignored and a circle scales per axis here; Unity rotates offset and shape
        /// and scales a circle's radius by the larger scale axis.
        /// </summary>
        internal Rect2 Box()
        {
            var p = transform.position;
            var s = transform.lossyScale;
            float sx = Math.Abs(s.x), sy = Math.Abs(s.y);
            float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
            var size = LocalSize;
            float hx = size.x * sx / 2f, hy = size.y * sy / 2f;
            return new Rect2 { xMin = cx - hx, xMax = cx + hx, yMin = cy - hy, yMax = cy + hy };
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        internal override Vector2 LocalSize { get { return size; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 LocalSize { get { return new Vector2(radius * 2f, radius * 2f); } }
    }
}
