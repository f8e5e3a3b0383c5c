// Stand-in for Unity's 2D physics: Collider2D (box and circle), Rigidbody2D, Physics2D, RaycastHit2D
// and LayerMask. Nothing moves by itself. After each fixed step every enabled collider on an active
// object is tested against the others, from its transform's world position, rotation and scale, and
// OnTriggerEnter2D/Stay2D/Exit2D go to both objects, as in Unity: a pair needs a trigger and a
// simulated Rigidbody2D on one side. No solid contacts are simulated, so colliders are triggers unless
// set otherwise. The queries answer from the same shapes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        protected Collider2D()
        {
            Physics2D.Hook();
        }

        public bool isTrigger { get; set; } = true;

        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        internal bool Simulated
        {
            get
            {
                if (destroyed || !enabled || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                Rigidbody2D body = attachedRigidbody;
                return body == null || body.simulated;
            }
        }

        internal abstract Shape2D GetShape();

        internal Vector2 Center
        {
            get { return transform.TransformPoint(offset); }
        }

        internal Vector2 Scale
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Shape2D GetShape()
        {
            return Shape2D.Box(Center, transform.rotation * Vector3.right, Vector2.Scale(size, Scale) * 0.5f);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape2D GetShape()
        {
            Vector2 s = Scale;
            return Shape2D.Circle(Center, radius * Mathf.Max(s.x, s.y));
        }
    }

    public sealed class Rigidbody2D : Component
    {
        public bool simulated { get; set; } = true;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public Vector2 point { get; internal set; }

        public float distance { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names are fixed in this table, unlike Unity, which reads them from the project's
        /// tag and layer settings.
        /// </summary>
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Enemy", "Ship", "PlayerBullet", "EnemyBullet" };

        int mask;

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int(LayerMask m)
        {
            return m.mask;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { mask = value };
        }

        public static int NameToLayer(string layerName)
        {
            return layerName == null ? -1 : Array.IndexOf(layers, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static float lastStep = -1f;

        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                ignored.Add((layer1, layer2));
                ignored.Add((layer2, layer1));
            }
            else
            {
                ignored.Remove((layer1, layer2));
                ignored.Remove((layer2, layer1));
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignored.Contains((layer1, layer2));
        }

        internal static void Hook()
        {
            Engine.AfterFixedUpdate -= Step;
            Engine.AfterFixedUpdate += Step;
        }

        static List<Collider2D> Colliders()
        {
            return Engine.LiveObjects().SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.Simulated).ToList();
        }

        static void Step()
        {
            if (Time.fixedTime <= lastStep)
            {
                touching.Clear();
            }
            lastStep = Time.fixedTime;
            List<Collider2D> all = Colliders();
            Shape2D[] shapes = all.Select(c => c.GetShape()).ToArray();
            Rigidbody2D[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(string, Collider2D, Collider2D)> events = new List<(string, Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    if ((!all[i].isTrigger && !all[j].isTrigger) || (bodies[i] == null && bodies[j] == null)
                        || ReferenceEquals(bodies[i], bodies[j]) || GetIgnoreLayerCollision(all[i].gameObject.layer, all[j].gameObject.layer)
                        || !Shape2D.Overlaps(shapes[i], shapes[j]))
                    {
                        continue;
                    }
                    (Collider2D, Collider2D) pair = all[i].GetInstanceID() < all[j].GetInstanceID() ? (all[i], all[j]) : (all[j], all[i]);
                    now.Add(pair);
                    events.Add((touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D", pair.Item1, pair.Item2));
                }
            }
            foreach ((Collider2D, Collider2D) pair in touching.Where(p => !now.Contains(p)))
            {
                events.Add(("OnTriggerExit2D", pair.Item1, pair.Item2));
            }
            touching = now;
            foreach ((string message, Collider2D a, Collider2D b) in events)
            {
                Send(a, message, b);
                Send(b, message, a);
            }
        }

        static void Send(Collider2D c, string message, Collider2D other)
        {
            if (c.destroyed)
            {
                return;
            }
            Engine.SendToObject(c.gameObject, message, other);
            Rigidbody2D body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject)
            {
                Engine.SendToObject(body.gameObject, message, other);
            }
        }

        static Collider2D[] Overlapping(Shape2D shape, int layerMask)
        {
            return Colliders().Where(c => InMask(c, layerMask) && Shape2D.Overlaps(shape, c.GetShape())).ToArray();
        }

        static bool InMask(Collider2D c, int layerMask)
        {
            return (layerMask & (1 << c.gameObject.layer)) != 0;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Overlapping(Shape2D.Circle(point, radius), layerMask);
        }

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            return Overlapping(Shape2D.Box(point, Quaternion.Euler(0f, 0f, angle) * Vector3.right, size * 0.5f), layerMask);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D best = new RaycastHit2D();
            foreach (Collider2D c in Colliders().Where(c => InMask(c, layerMask)))
            {
                float t = c.GetShape().Raycast(origin, dir);
                if (t >= 0f && t <= distance && (best.collider == null || t < best.distance))
                {
                    best = new RaycastHit2D { collider = c, point = origin + dir * t, distance = t };
                }
            }
            return best;
        }
    }

    /// <summary>A collider's world shape: an oriented box or a circle.</summary>
    internal struct Shape2D
    {
        Vector2 center;
        Vector2 axisX;
        Vector2 axisY;
        Vector2 half;
        float radius;
        bool box;

        internal static Shape2D Box(Vector2 center, Vector2 right, Vector2 half)
        {
            Vector2 x = right.sqrMagnitude > 0f ? right.normalized : Vector2.right;
            return new Shape2D { center = center, axisX = x, axisY = new Vector2(-x.y, x.x), half = half, box = true };
        }

        internal static Shape2D Circle(Vector2 center, float radius)
        {
            return new Shape2D { center = center, radius = radius };
        }

        Vector2 Local(Vector2 p)
        {
            Vector2 d = p - center;
            return new Vector2(Vector2.Dot(d, axisX), Vector2.Dot(d, axisY));
        }

        Vector2 Closest(Vector2 p)
        {
            if (box)
            {
                Vector2 l = Local(p);
                return center + axisX * Mathf.Clamp(l.x, -half.x, half.x) + axisY * Mathf.Clamp(l.y, -half.y, half.y);
            }
            Vector2 d = p - center;
            return d.magnitude <= radius ? p : center + d.normalized * radius;
        }

        float Extent(Vector2 axis)
        {
            return half.x * Mathf.Abs(Vector2.Dot(axisX, axis)) + half.y * Mathf.Abs(Vector2.Dot(axisY, axis));
        }

        internal static bool Overlaps(Shape2D a, Shape2D b)
        {
            if (a.box && b.box)
            {
                Vector2 d = b.center - a.center;
                foreach (Vector2 axis in new[] { a.axisX, a.axisY, b.axisX, b.axisY })
                {
                    if (Mathf.Abs(Vector2.Dot(d, axis)) > a.Extent(axis) + b.Extent(axis))
                    {
                        return false;
                    }
                }
                return true;
            }
            Shape2D circle = a.box ? b : a;
            Shape2D other = a.box ? a : b;
            return (other.Closest(circle.center) - circle.center).magnitude <= circle.radius;
        }

        /// <summary>Distance along the unit direction to where the ray enters the shape, or -1.</summary>
        internal float Raycast(Vector2 origin, Vector2 dir)
        {
            if ((Closest(origin) - origin).sqrMagnitude <= 1e-10f)
            {
                return 0f;
            }
            if (!box)
            {
                Vector2 m = origin - center;
                float b = Vector2.Dot(m, dir);
                float disc = b * b - (m.sqrMagnitude - radius * radius);
                return b > 0f || disc < 0f ? -1f : -b - Mathf.Sqrt(disc);
            }
            Vector2 o = Local(origin);
            Vector2 d = new Vector2(Vector2.Dot(dir, axisX), Vector2.Dot(dir, axisY));
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (Mathf.Abs(o[i]) > half[i])
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = (-half[i] - o[i]) / d[i];
                float t2 = (half[i] - o[i]) / d[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            return near > far || far < 0f ? -1f : near;
        }
    }
}
