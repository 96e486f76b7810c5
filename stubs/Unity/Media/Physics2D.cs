// Stand-in for Unity's 2D physics: box and circle colliders in world space, overlap queries and OnTriggerEnter2D.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        /// <summary>World centre: position plus the offset scaled by the transform (rotation ignored).</summary>
        internal Vector2 Center
        {
            get
            {
                var p = transform.position;
                var s = transform.lossyScale;
                return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            }
        }

        /// <summary>Distance from point to the collider's shape (0 inside), in world units.</summary>
        internal abstract float Distance(Vector2 point);

        internal abstract bool Overlaps(Collider2D other);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal Vector2 HalfSize
        {
            get
            {
                var s = transform.lossyScale;
                return new Vector2(Mathf.Abs(size.x * s.x) / 2f, Mathf.Abs(size.y * s.y) / 2f);
            }
        }

        internal override float Distance(Vector2 point)
        {
            var c = Center;
            var e = HalfSize;
            float dx = Mathf.Max(Mathf.Abs(point.x - c.x) - e.x, 0f);
            float dy = Mathf.Max(Mathf.Abs(point.y - c.y) - e.y, 0f);
            return Mathf.Sqrt(dx * dx + dy * dy);
        }

        internal override bool Overlaps(Collider2D other)
        {
            if (other is BoxCollider2D box)
            {
                Vector2 a = Center, b = box.Center, ea = HalfSize, eb = box.HalfSize;
                return Mathf.Abs(a.x - b.x) < ea.x + eb.x && Mathf.Abs(a.y - b.y) < ea.y + eb.y;
            }
            return other.Overlaps(this);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal float WorldRadius
        {
            get
            {
                var s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        internal override float Distance(Vector2 point)
        {
            return Mathf.Max((point - Center).magnitude - WorldRadius, 0f);
        }

        internal override bool Overlaps(Collider2D other)
        {
            var box = other as BoxCollider2D;
            return box != null ? box.Distance(Center) < WorldRadius : (other.Center - Center).magnitude < WorldRadius + ((CircleCollider2D)other).WorldRadius;
        }
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        private static List<Collider2D> Live()
        {
            return new List<Collider2D>(Object.FindObjectsOfType<Collider2D>()).FindAll(c => c.enabled);
        }

        /// <summary>Every enabled collider (triggers included) within radius of point.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Live().FindAll(c => c.Distance(point) is float d && (d < radius || d == 0f)).ToArray();
        }

        /// <summary>
        /// One physics step: for each enabled trigger, a collider that starts overlapping it sends
        /// OnTriggerEnter2D(other) to the scripts on both objects (disabled scripts too, as Unity).
        /// </summary>
        internal static void Step()
        {
            var live = Live();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            foreach (var trigger in live)
            {
                // Any two overlapping colliders count here, unlike Unity, which sends trigger
                // messages only when one of the objects has a Rigidbody2D; no OnTriggerStay2D or
                // OnTriggerExit2D is sent either.
                if (!trigger.isTrigger)
                {
                    continue;
                }
                foreach (var other in live)
                {
                    if (other == trigger || now.Contains((other, trigger)) || !trigger.Overlaps(other))
                    {
                        continue;
                    }
                    now.Add((trigger, other));
                    if (!touching.Contains((trigger, other)))
                    {
                        entered.Add((trigger, other));
                    }
                }
            }
            touching = now;
            foreach (var (trigger, other) in entered)
            {
                if (trigger != null && other != null && trigger.isActiveAndEnabled && other.isActiveAndEnabled)
                {
                    Lifecycle.SendMessage(trigger.gameObject, "OnTriggerEnter2D", other);
                    Lifecycle.SendMessage(other.gameObject, "OnTriggerEnter2D", trigger);
                }
            }
        }
    }
}
