// A plain stand-in for Unity (not Unity): a small 2D physics of axis-aligned boxes, written from what the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float gravityScale = 1f;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;

        // The body on its own object or on a parent
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        // The axis-aligned box around its shape as the transform places, turns and scales it
        public Bounds bounds
        {
            get
            {
                Vector3[] points = Shape().Select(p => transform.TransformPoint(p)).ToArray();
                return new Bounds
                {
                    min = new Vector3(points.Min(p => p.x), points.Min(p => p.y), 0),
                    max = new Vector3(points.Max(p => p.x), points.Max(p => p.y), 0)
                };
            }
        }

        internal virtual IEnumerable<Vector2> Shape() => new[] { Vector2.zero };
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal override IEnumerable<Vector2> Shape() => new[]
        {
            offset + new Vector2(-size.x, -size.y) / 2, offset + new Vector2(size.x, -size.y) / 2,
            offset + new Vector2(-size.x, size.y) / 2, offset + new Vector2(size.x, size.y) / 2
        };
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        internal override IEnumerable<Vector2> Shape() => points;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public static class Physics2D
    {
        static readonly Vector2 gravity = new Vector2(0, -9.81f);
        const float contactMargin = 0.01f;
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static bool OnMask(Collider2D c, int layerMask) => (1 << c.gameObject.layer & layerMask) != 0;

        /// <summary>
        /// The distance is measured to the collider's axis-aligned bounds, not its true outline as
        /// in Unity, so a turned box reaches further here.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) =>
            Host.Components<Collider2D>().Where(c => OnMask(c, layerMask) && Distance(c.bounds, point) <= radius).ToArray();

        static float Distance(Bounds b, Vector2 point) =>
            Vector2.Distance(point, new Vector2(Mathf.Clamp(point.x, b.min.x, b.max.x), Mathf.Clamp(point.y, b.min.y, b.max.y)));

        // The nearest collider on the mask whose box the ray meets within distance; one it starts inside is met at the start
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // Rays here test each collider's axis-aligned bounds, not its shape as Unity does.
            Vector2 d = direction.normalized;
            RaycastHit2D hit = new RaycastHit2D();
            foreach (Collider2D c in Host.Components<Collider2D>().Where(c => OnMask(c, layerMask)))
            {
                float near = Enter(c.bounds, origin, d);
                if (near <= distance)
                {
                    hit = new RaycastHit2D { collider = c, point = origin + d * near };
                    distance = near;
                }
            }
            return hit;
        }

        // How far along the ray it enters the box, or infinity when it misses
        static float Enter(Bounds b, Vector2 origin, Vector2 d)
        {
            float near = 0, far = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? origin.x : origin.y, step = axis == 0 ? d.x : d.y;
                float min = axis == 0 ? b.min.x : b.min.y, max = axis == 0 ? b.max.x : b.max.y;
                if (Math.Abs(step) < 1e-8f)
                {
                    if (o < min || o > max)
                    {
                        return float.PositiveInfinity;
                    }
                    continue;
                }
                float t1 = (min - o) / step, t2 = (max - o) / step;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : float.PositiveInfinity;
        }

        static bool Touch(Bounds a, Bounds b, float margin) =>
            a.min.x <= b.max.x + margin && b.min.x <= a.max.x + margin && a.min.y <= b.max.y + margin && b.min.y <= a.max.y + margin;

        // One fixed step: gravity and motion, solid bodies pushed out of solid colliders without a body, then contact messages
        internal static void Simulate(float step)
        {
            List<Collider2D> colliders = Host.Components<Collider2D>();
            foreach (Rigidbody2D body in Host.Components<Rigidbody2D>())
            {
                body.linearVelocity += gravity * body.gravityScale * step;
                body.transform.position += (Vector3)(body.linearVelocity * step);
                // Only the first collider on the body's own object is pushed out. Unity also moves
                // colliders on child objects with the body.
                Collider2D own = body.GetComponent<Collider2D>();
                if (own == null || own.isTrigger)
                {
                    continue;
                }
                // Only colliders with no body push a body out, so two bodies pass through each
                // other here, unlike Unity's solver.
                foreach (Collider2D other in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == null))
                {
                    PushOut(body, own.bounds, other.bounds);
                }
            }

            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (a.attachedRigidbody == b.attachedRigidbody || !Touch(a.bounds, b.bounds, trigger ? 0 : contactMargin))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (!contacts.Contains((a, b)))
                    {
                        Send(a, b, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in contacts.Where(p => !now.Contains(p) && p.Item1 != null && p.Item2 != null))
            {
                // Only collisions hear an exit here; Unity also sends OnTriggerExit2D, and the
                // stay messages, neither of which is sent.
                if (!a.isTrigger && !b.isTrigger)
                {
                    Send(a, b, "OnCollisionExit2D");
                }
            }
            contacts = now;
        }

        // Moves the body out along the axis of least overlap and drops its velocity into the collider
        static void PushOut(Rigidbody2D body, Bounds a, Bounds b)
        {
            float[] push = { b.max.x - a.min.x, a.max.x - b.min.x, b.max.y - a.min.y, a.max.y - b.min.y };
            float least = push.Min();
            if (least <= 0)
            {
                return;
            }
            int axis = Array.IndexOf(push, least);
            float sign = axis % 2 == 0 ? 1 : -1;
            Vector2 v = body.linearVelocity;
            if (axis < 2)
            {
                body.transform.position += new Vector3(sign * least, 0, 0);
                v.x = v.x * sign < 0 ? 0 : v.x;
            }
            else
            {
                body.transform.position += new Vector3(0, sign * least, 0);
                v.y = v.y * sign < 0 ? 0 : v.y;
            }
            body.linearVelocity = v;
        }

        // Each side's behaviours hear of the other: a trigger hears the collider, a collision a Collision2D
        static void Send(Collider2D a, Collider2D b, string message)
        {
            foreach ((Collider2D self, Collider2D other) in new[] { (a, b), (b, a) })
            {
                self.gameObject.Send(message, message == "OnTriggerEnter2D" ? other : new Collision2D { collider = other });
            }
        }
    }
}
