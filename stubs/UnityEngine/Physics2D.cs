// Stand-in for Unity's 2D physics: bodies move in straight lines (no gravity, no collision response); circle and edge colliders
// report the contacts that begin, and answer overlap and ray queries with real geometry.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        private Vector2 force;
        private float angularVelocity; // degrees a second; the mass and inertia are 1

        public Vector2 velocity { get; set; }
        public bool isKinematic { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += f;
            else force += f;
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) =>
            angularVelocity += torque * Mathf.Rad2Deg * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);

        public int GetAttachedColliders(Collider2D[] results)
        {
            int n = 0;
            foreach (var c in gameObject.GetComponentsInChildren<Collider2D>(true).Where(c => c.attachedRigidbody == this))
                if (n < results.Length)
                    results[n++] = c;
            return n;
        }

        internal void Move(float step)
        {
            velocity += force * step;
            force = Vector2.zero;
            position += velocity * step;
            transform.Rotate(0, 0, angularVelocity * step);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() != null)
                        return t.GetComponent<Rigidbody2D>();
                return null;
            }
        }

        // The shape as world segments (a circle is one point) with a radius around them.
        internal abstract float Radius { get; }
        internal abstract Vector2[] Points(Vector2 shift);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override float Radius => radius;
        /// <summary>
        /// The radius is used as given and the centre is the transform's position, whereas Unity
        /// also applies the collider's offset and the transform's scale.
        /// </summary>
        internal override Vector2[] Points(Vector2 shift) => new Vector2[] { (Vector2)transform.position - shift, transform.position };
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        internal override float Radius => 0;
        /// <summary>
        /// The points take the transform's rotation and position but not its scale or a collider
        /// offset, both of which Unity applies to an edge collider.
        /// </summary>
        internal override Vector2[] Points(Vector2 shift) => points.Select(p => (Vector2)(transform.position + transform.rotation * p)).ToArray();
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        internal float distance;
    }

    public static class Physics2D
    {
        public static bool autoSimulation { get; set; } = true;

        /// <summary>
        /// The default mask of -1 takes every layer, so queries here also see objects on the Ignore
        /// Raycast layer, which Unity's default query mask leaves out.
        /// </summary>
        private static IEnumerable<Collider2D> Colliders(int layerMask = -1) =>
            Host.objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
                .SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled);

        public static bool Simulate(float step)
        {
            // Kinematic bodies are left out, so they neither move by their velocity nor start
            // contacts here, whereas Unity still moves a kinematic Rigidbody2D by its velocity
            // each step.
            var bodies = Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody2D>()).Where(b => !b.isKinematic).ToList();
            var colliders = Colliders().ToList();
            var moving = colliders.Where(c => bodies.Contains(c.attachedRigidbody)).ToList();
            var before = new HashSet<(Collider2D, Collider2D)>(Touching(moving, colliders, null));
            var shift = new Dictionary<Rigidbody2D, Vector2>();
            foreach (var b in bodies)
            {
                var from = b.position;
                b.Move(step);
                shift[b] = b.position - from;
            }
            // The moving body's side hears of a contact first.
            foreach (var pair in Touching(moving, colliders, shift).Where(p => !before.Contains(p)).ToList())
            {
                Tell(pair.Item1, pair.Item2);
                Tell(pair.Item2, pair.Item1);
            }
            return true;
        }

        private static IEnumerable<(Collider2D, Collider2D)> Touching(List<Collider2D> moving, List<Collider2D> colliders, Dictionary<Rigidbody2D, Vector2> shift)
        {
            for (int i = 0; i < moving.Count; i++)
                foreach (var other in colliders)
                {
                    var a = moving[i];
                    if (other == a || other.attachedRigidbody == a.attachedRigidbody || moving.IndexOf(other) >= 0 && moving.IndexOf(other) < i)
                        continue;
                    // Solid shapes are swept over the step, so fast shots don't pass through thin things; triggers overlap at its end.
                    var swept = a.isTrigger || other.isTrigger ? null : shift;
                    if (Distance(Shape(a, swept), Shape(other, swept)) < a.Radius + other.Radius)
                        yield return (a, other);
                }
        }

        private static Vector2[] Shape(Collider2D c, Dictionary<Rigidbody2D, Vector2> shift)
        {
            var body = c.attachedRigidbody;
            return c.Points(shift != null && body != null && shift.ContainsKey(body) ? shift[body] : Vector2.zero);
        }

        private static void Tell(Collider2D self, Collider2D other)
        {
            var targets = new[] { self.gameObject, self.attachedRigidbody?.gameObject }.Where(g => g != null).Distinct();
            foreach (var go in targets.ToArray())
                if (self.isTrigger || other.isTrigger)
                    Host.SendToObject(go, "OnTriggerEnter2D", other);
                else
                    Host.SendToObject(go, "OnCollisionEnter2D", new Collision2D { collider = other });
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = -1)
        {
            int n = 0;
            foreach (var c in Colliders(layerMask))
                if (n < results.Length && Distance(new[] { point, point }, c.Points(Vector2.zero)) < radius + c.Radius)
                    results[n++] = c;
            return n;
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Colliders(layerMask))
            {
                var points = c.Points(Vector2.zero);
                float? best = null;
                for (int i = 0; i + 1 < points.Length; i++)
                {
                    float? d = points[i] == points[i + 1] ? RayCircle(origin, dir, points[i], c.Radius) : RaySegment(origin, dir, points[i], points[i + 1]);
                    if (d.HasValue && d.Value <= distance && (best == null || d < best))
                        best = d;
                }
                if (best.HasValue)
                    hits.Add(new RaycastHit2D { collider = c, distance = best.Value });
            }
            int n = 0;
            foreach (var hit in hits.OrderBy(h => h.distance))
                if (n < results.Length)
                    results[n++] = hit;
            return n;
        }

        private static float? RayCircle(Vector2 origin, Vector2 dir, Vector2 centre, float radius)
        {
            var toCentre = centre - origin;
            if (toCentre.magnitude <= radius) return 0;
            float along = Vector2.Dot(toCentre, dir), across = toCentre.sqrMagnitude - along * along;
            if (along < 0 || across > radius * radius) return null;
            return along - Mathf.Sqrt(radius * radius - across);
        }

        private static float? RaySegment(Vector2 origin, Vector2 dir, Vector2 a, Vector2 b)
        {
            var edge = b - a;
            float denominator = Cross(dir, edge);
            if (Mathf.Abs(denominator) < 1e-8f) return null;
            float t = Cross(a - origin, edge) / denominator, u = Cross(a - origin, dir) / denominator;
            return t >= 0 && u >= 0 && u <= 1 ? t : (float?)null;
        }

        private static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        // The least distance between two polylines.
        private static float Distance(Vector2[] a, Vector2[] b)
        {
            float best = float.MaxValue;
            for (int i = 0; i + 1 < a.Length; i++)
                for (int j = 0; j + 1 < b.Length; j++)
                    best = Mathf.Min(best, SegmentDistance(a[i], a[i + 1], b[j], b[j + 1]));
            return best;
        }

        private static float SegmentDistance(Vector2 p, Vector2 q, Vector2 r, Vector2 s)
        {
            float d1 = Cross(q - p, r - p), d2 = Cross(q - p, s - p), d3 = Cross(s - r, p - r), d4 = Cross(s - r, q - r);
            if (d1 * d2 < 0 && d3 * d4 < 0) return 0;
            return Mathf.Min(Mathf.Min(PointDistance(p, r, s), PointDistance(q, r, s)), Mathf.Min(PointDistance(r, p, q), PointDistance(s, p, q)));
        }

        private static float PointDistance(Vector2 point, Vector2 a, Vector2 b)
        {
            var ab = b - a;
            float t = ab.sqrMagnitude < 1e-12f ? 0 : Mathf.Clamp01(Vector2.Dot(point - a, ab) / ab.sqrMagnitude);
            return Vector2.Distance(point, a + ab * t);
        }
    }
}
