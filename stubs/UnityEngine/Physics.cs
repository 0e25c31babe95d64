// Stand-in of the Unity engine (not Unity): 2D bodies, box colliders, a distance joint, queries and
// a plain physics step (gravity, motion, rope joints, push-out from static colliders, triggers).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public float mass = 1;

        /// <summary>The transform's z angle in degrees.</summary>
        public float rotation { get => transform.angle; set => transform.angle = value; }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
            => velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Host.Step);
        /// <summary>
        /// Does nothing, since bodies here never sleep; in Unity it wakes a sleeping body.
        /// </summary>
        public void WakeUp() { }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal abstract Vector2 Min { get; }
        internal abstract Vector2 Max { get; }

        public Vector2 ClosestPoint(Vector2 position)
            => new Vector2(Math.Clamp(position.x, Min.x, Max.x), Math.Clamp(position.y, Min.y, Max.y));
    }

    /// <summary>Axis-aligned: neither the transform's turn nor its scale change it.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal override Vector2 Min => (Vector2)transform.position + offset - size / 2;
        internal override Vector2 Max => (Vector2)transform.position + offset + size / 2;
    }

    /// <summary>A rope: keeps its body at most distance from connectedAnchor.</summary>
    public class DistanceJoint2D : Behaviour
    {
        public Vector2 connectedAnchor;
        public float distance;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        /// <summary>The first made of the colliders that OverlapCircleAll finds, or null.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
            => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
            => Colliders(layerMask).Where(c => Vector2.Distance(c.ClosestPoint(point), point) <= radius).ToArray();

        /// <summary>The nearest hit; a ray that starts inside a collider hits it at distance 0; a miss
        /// has a null collider.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
            => CircleCast(origin, 0, direction, distance, layerMask);

        /// <summary>Sweeps the circle as a ray against each box grown by the radius, with round corners.</summary>
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            var best = new RaycastHit2D();
            foreach (var c in Colliders(layerMask))
            {
                float near = 0, far = distance;
                if (Slab(origin.x, d.x, c.Min.x - radius, c.Max.x + radius, ref near, ref far)
                    && Slab(origin.y, d.y, c.Min.y - radius, c.Max.y + radius, ref near, ref far)
                    && Corner(origin, d, radius, c, ref near, far)
                    && (best.collider == null || near < best.distance))
                {
                    best = new RaycastHit2D { collider = c, distance = near, point = origin + d * near };
                }
            }
            return best;
        }

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-6f)
            {
                return o >= min && o <= max;
            }
            float a = (min - o) / d, b = (max - o) / d;
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
            return near <= far;
        }

        /// <summary>Where the entry lies beyond a corner of the box, moves it onto the circle about that corner.</summary>
        static bool Corner(Vector2 o, Vector2 d, float radius, Collider2D c, ref float near, float far)
        {
            Vector2 p = o + d * near;
            if ((p.x >= c.Min.x && p.x <= c.Max.x) || (p.y >= c.Min.y && p.y <= c.Max.y))
            {
                return true;
            }
            Vector2 m = o - new Vector2(p.x < c.Min.x ? c.Min.x : c.Max.x, p.y < c.Min.y ? c.Min.y : c.Max.y);
            float b = Vector2.Dot(m, d), k = Vector2.Dot(m, m) - radius * radius;
            if (b * b < k || (k > 0 && b > 0))
            {
                return false;
            }
            near = Math.Max(0, -b - (float)Math.Sqrt(b * b - k));
            return near <= far;
        }

        static IEnumerable<Collider2D> Colliders(int layerMask)
            => Host.FindAll<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);

        static bool Overlap(Collider2D a, Collider2D b)
            => a.Min.x < b.Max.x && b.Min.x < a.Max.x && a.Min.y < b.Max.y && b.Min.y < a.Max.y;

        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => touching.Clear();

        internal static void Step(float dt)
        {
            var colliders = Host.FindAll<Collider2D>().Where(c => c.enabled).ToList();
            // Only enabled non-trigger colliders without a Rigidbody2D block bodies, so two bodies
            // pass through each other, unlike Unity, where dynamic bodies collide.
            var walls = colliders.Where(c => !c.isTrigger && c.GetComponent<Rigidbody2D>() == null).ToList();
            foreach (var rb in Host.FindAll<Rigidbody2D>())
            {
                rb.velocity += gravity * rb.gravityScale * dt;
                rb.transform.position += (Vector3)(rb.velocity * dt);
                var joint = rb.GetComponent<DistanceJoint2D>();
                // Acts only when the body is too far away, as Unity does with maxDistanceOnly set;
                // by default Unity holds the distance fixed both ways.
                if (joint != null && joint.enabled && Vector2.Distance(rb.transform.position, joint.connectedAnchor) > joint.distance)
                {
                    Vector2 n = ((Vector2)rb.transform.position - joint.connectedAnchor).normalized;
                    rb.transform.position = joint.connectedAnchor + n * joint.distance;
                    rb.velocity -= n * Math.Max(0, Vector2.Dot(rb.velocity, n));
                }
                foreach (var own in rb.gameObject.components.OfType<Collider2D>().Where(c => c.enabled && !c.isTrigger))
                {
                    foreach (var wall in walls.Where(w => Overlap(own, w)))
                    {
                        PushOut(rb, own, wall);
                    }
                }
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a, b)
                        && (a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null))
                    {
                        now.Add((a, b));
                        string message = touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                        Host.Send(a.gameObject, message, b);
                        Host.Send(b.gameObject, message, a);
                    }
                }
            }
            // A pair that stops overlapping simply drops out of the set; no OnTriggerExit2D is
            // sent, unlike Unity.
            touching.Clear();
            touching.UnionWith(now);
        }

        /// <summary>Moves the body out along the shallowest side and drops its velocity into it.</summary>
        static void PushOut(Rigidbody2D rb, Collider2D own, Collider2D wall)
        {
            float right = wall.Max.x - own.Min.x, left = own.Max.x - wall.Min.x;
            float up = wall.Max.y - own.Min.y, down = own.Max.y - wall.Min.y;
            float least = Math.Min(Math.Min(right, left), Math.Min(up, down));
            Vector2 push = least == up ? new Vector2(0, up) : least == down ? new Vector2(0, -down)
                : least == right ? new Vector2(right, 0) : new Vector2(-left, 0);
            // No OnCollisionEnter2D or OnCollisionStay2D is sent for this contact, unlike Unity.
            rb.transform.position += (Vector3)push;
            Vector2 n = push.normalized;
            rb.velocity -= n * Math.Min(0, Vector2.Dot(rb.velocity, n));
        }
    }
}
