// Stand-in for the little of Unity's 2D physics the game uses: Physics2D.Raycast tests a point
// against the active BoxCollider2D rectangles placed by their transforms; a Rigidbody2D turns by
// its angular velocity each frame and slows by its angular drag until it stops;
// PolygonCollider2D.IsTouching tests two polygons as their transforms place them (the parents'
// turns included).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal virtual bool ContainsPoint(Vector2 p) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override bool ContainsPoint(Vector2 p)
        {
            var scale = transform.lossyScale;
            var center = (Vector2)transform.position + offset;
            // Only the transform's scale is applied, not its rotation, so this box stays
            // axis-aligned, unlike Unity, where a BoxCollider2D turns with its transform.
            float w = size.x * Mathf.Abs(scale.x), h = size.y * Mathf.Abs(scale.y);
            return Mathf.Abs(p.x - center.x) <= w / 2 && Mathf.Abs(p.y - center.y) <= h / 2;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        // The points as the hierarchy places them: each transform up to the root scales them,
        // turns them about z and moves them, so a collider turns with the parents it sits on.
        internal Vector2[] WorldPoints()
        {
            return points.Select(p =>
            {
                var q = p + offset;
                for (var t = transform; t != null; t = t.parent)
                {
                    float a = t.localEulerAngles.z * Mathf.Deg2Rad;
                    float c = Mathf.Cos(a), s = Mathf.Sin(a);
                    q = new Vector2(q.x * t.localScale.x, q.y * t.localScale.y);
                    q = (Vector2)t.localPosition + new Vector2(q.x * c - q.y * s, q.x * s + q.y * c);
                }
                return q;
            }).ToArray();
        }

        internal override bool ContainsPoint(Vector2 p) { return Inside(WorldPoints(), p); }

        static bool Inside(Vector2[] poly, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                if ((poly[i].y > p.y) != (poly[j].y > p.y)
                    && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                    inside = !inside;
            return inside;
        }

        static bool Cross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float d1 = Orient(c, d, a), d2 = Orient(c, d, b), d3 = Orient(a, b, c), d4 = Orient(a, b, d);
            return d1 * d2 < 0 && d3 * d4 < 0;
        }

        static float Orient(Vector2 a, Vector2 b, Vector2 c) { return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x); }

        /// <summary>
        /// Overlap is worked out from the polygons at the moment of the call, unlike Unity, whose
        /// IsTouching reports the contacts found by the last physics update.
        /// </summary>
        public bool IsTouching(Collider2D other)
        {
            if (!isActiveAndEnabled || other == null || !other.isActiveAndEnabled) return false;
            var mine = WorldPoints();
            if (!(other is PolygonCollider2D poly)) return mine.Any(other.ContainsPoint);
            var theirs = poly.WorldPoints();
            if (mine.Any(p => Inside(theirs, p)) || theirs.Any(p => Inside(mine, p))) return true;
            for (int i = 0; i < mine.Length; i++)
                for (int j = 0; j < theirs.Length; j++)
                    if (Cross(mine[i], mine[(i + 1) % mine.Length], theirs[j], theirs[(j + 1) % theirs.Length])) return true;
            return false;
        }
    }

    public class Rigidbody2D : Component
    {
        public float angularVelocity;
        public float angularDrag = 0.05f;
        public float inertia = 1f;
        /// <summary>
        /// Velocity is stored, but nothing moves the body by it and no gravity acts, unlike Unity,
        /// where a dynamic Rigidbody2D moves by its velocity and falls under gravity.
        /// </summary>
        public Vector2 velocity;

        public Rigidbody2D() { PhysicsStep.bodies.Add(this); }

        public void AddTorque(float torque) { AddTorque(torque, ForceMode2D.Force); }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            // Degrees per second, as Unity reports angularVelocity.
            float dv = torque / inertia * Mathf.Rad2Deg;
            angularVelocity += mode == ForceMode2D.Impulse ? dv : dv * Time.deltaTime;
        }

        internal void Step(float dt)
        {
            if (angularVelocity == 0f || !gameObject.activeInHierarchy) return;
            transform.Rotate(0, 0, angularVelocity * dt);
            angularVelocity *= 1f / (1f + dt * angularDrag);
            if (Mathf.Abs(angularVelocity) < 1f) angularVelocity = 0f;
        }
    }

    static class PhysicsStep
    {
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();

        internal static void Run(float dt)
        {
            bodies.RemoveAll(b => b.destroyed);
            foreach (var b in bodies.ToArray()) if (b.gameObject != null) b.Step(dt);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, -1); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, -1); }

        // The ray runs along z through the screen plane: it hits what holds the point.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // Direction and distance are ignored, and only box colliders that hold the origin
            // count, unlike Unity, which casts from the origin along the direction in the XY plane
            // and returns the first collider of any type that the ray crosses.
            foreach (var c in Object.FindObjectsOfType<BoxCollider2D>().Reverse())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.ContainsPoint(origin))
                    return new RaycastHit2D { collider = c, point = origin };
            return new RaycastHit2D();
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts = new ContactPoint[0];
    }
}
