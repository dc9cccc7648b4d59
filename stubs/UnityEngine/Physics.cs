// Stand-in for the engine's 2D physics, plain: bodies move by their velocity, colliders have world
// bounds, triggers get enter and exit messages, and the three queries find the colliders in an area.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual Vector2 Size => Vector2.zero;
        /// <summary>
        /// This is an axis-aligned box sized by the collider size times the absolute scale and
        /// centred on the position. Rotation is ignored, unlike Unity.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.localScale;
                return new Bounds(transform.position, new Vector3(Size.x * Mathf.Abs(s.x), Size.y * Mathf.Abs(s.y), 0));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Size => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 Size => new Vector2(radius * 2, radius * 2);
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0, 0.5f) };
        internal override Vector2 Size => new Vector2(points.Max(p => p.x) - points.Min(p => p.x), points.Max(p => p.y) - points.Min(p => p.y));
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        /// <summary>
        /// Mass is ignored: the force times 1/60 is added straight to velocity, where Unity divides
        /// by mass.
        /// </summary>
        public void AddRelativeForce(Vector2 force) => velocity += (Vector2)(transform.rotation * force) * Time.fixedDeltaTime;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider.transform;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Active() =>
            Engine.Components.OfType<Collider2D>().Where(c => !c.destroyed && c.isEnabled && c.owner.InHierarchy).ToList();

        internal static void Step()
        {
            foreach (Rigidbody2D body in Engine.Components.OfType<Rigidbody2D>().Where(b => !b.destroyed && b.owner.InHierarchy && !b.isKinematic).ToList())
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);

            List<Collider2D> all = Active();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].owner != all[j].owner && all[i].bounds.Overlaps(all[j].bounds))
                        now.Add((all[i], all[j]));
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Message(pair, "OnTriggerEnter2D");
            foreach (var pair in touching.Where(p => !now.Contains(p) && Alive(p.Item1) && Alive(p.Item2)).ToList()) Message(pair, "OnTriggerExit2D");
            touching = now;
        }

        static bool Alive(Collider2D c) => !c.destroyed && c.isEnabled && c.owner.InHierarchy;

        static void Message((Collider2D a, Collider2D b) pair, string name)
        {
            if (Alive(pair.a) && Alive(pair.b)) pair.a.owner.SendMessage(name, pair.b);
            if (Alive(pair.a) && Alive(pair.b)) pair.b.owner.SendMessage(name, pair.a);
        }

        static RaycastHit2D[] Hits(Bounds area) =>
            Active().Where(c => c.bounds.Overlaps(area)).Select(c => new RaycastHit2D { collider = c }).ToArray();

        /// <summary>
        /// Angle and direction are ignored: there is no sweep, only the colliders that overlap the
        /// box at the origin.
        /// </summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction) =>
            Hits(new Bounds(origin, size));

        /// <summary>
        /// Direction is ignored here as well.
        /// </summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction) =>
            Active().Where(c =>
            {
                Bounds b = c.bounds;
                Vector2 nearest = new Vector2(Mathf.Clamp(origin.x, b.min.x, b.max.x), Mathf.Clamp(origin.y, b.min.y, b.max.y));
                return Vector2.Distance(nearest, origin) <= radius;
            }).Select(c => new RaycastHit2D { collider = c }).ToArray();

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB) =>
            Hits(new Bounds((pointA + pointB) * 0.5f, new Vector3(Mathf.Abs(pointA.x - pointB.x), Mathf.Abs(pointA.y - pointB.y), 0)))
                .Select(h => h.collider).ToArray();
    }
}
