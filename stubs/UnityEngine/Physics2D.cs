// Stand-in for Unity's 2D physics, kept plain: bodies fall and move with their velocity, dynamic circles and boxes are pushed
// out of solid axis-aligned boxes (a box with a dynamic body of its own is pushed back by its share), overlaps raise trigger
// and collision messages, and overlap queries answer from collider shapes. Nothing rotates.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public class Rigidbody2D : Component
    {
        private Vector2 _velocity;
        internal Vector2 _force;
        internal bool _sleeping;

        public float gravityScale { get; set; } = 1f;

        public float mass { get; set; } = 1f;

        public RigidbodyType2D bodyType { get; set; }

        public Vector2 velocity
        {
            get => _velocity;
            set
            {
                _velocity = value;
                _sleeping = false;
            }
        }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void Sleep() => _sleeping = true;

        public void WakeUp() => _sleeping = false;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            _sleeping = false;
            if (mode == ForceMode2D.Impulse) _velocity += force / mass;
            else _force += force;
        }

        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force) => AddForce(transform.rotation * relativeForce, mode);

        /// <summary>Bodies do not spin here, so the point of application does not matter.</summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force) => AddForce(force, mode);
    }

    /// <summary>
    /// Bounciness and friction are only stored here, and the simulation never reads them. Unity
    /// applies both to contacts. Sliding here always uses the fixed friction in Physics, and
    /// nothing bounces.
    /// </summary>
    public class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D(string name) => this.name = name;

        public float bounciness { get; set; }

        public float friction { get; set; }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Vector2 offset { get; set; }

        public PhysicsMaterial2D sharedMaterial { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal Vector2 Center => transform.TransformPoint(offset);

        /// <summary>Axis-aligned half size; circles answer with their radius on both axes.</summary>
        internal abstract Vector2 HalfExtents { get; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal float WorldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));

        internal override Vector2 HalfExtents => new Vector2(WorldRadius, WorldRadius);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Vector2 HalfExtents => new Vector2(size.x * Math.Abs(transform.lossyScale.x), size.y * Math.Abs(transform.lossyScale.y)) / 2f;
    }

    public class PolygonCollider2D : Collider2D
    {
        private readonly List<Vector2[]> _paths = new List<Vector2[]>();

        public int pathCount
        {
            get => _paths.Count;
            set
            {
                while (_paths.Count < value) _paths.Add(new Vector2[0]);
                while (_paths.Count > value) _paths.RemoveAt(_paths.Count - 1);
            }
        }

        public void SetPath(int index, Vector2[] points) => _paths[index] = points.ToArray();

        /// <summary>Polygons take part as their bounding box.</summary>
        internal override Vector2 HalfExtents => (Max - Min) / 2f;

        internal Vector2 BoxCenter => (Max + Min) / 2f;

        private IEnumerable<Vector2> WorldPoints => _paths.SelectMany(p => p).Select(p => (Vector2)transform.TransformPoint(p));

        private Vector2 Min => WorldPoints.Aggregate(new Vector2(float.MaxValue, float.MaxValue), Vector2.Min);

        private Vector2 Max => WorldPoints.Aggregate(new Vector2(float.MinValue, float.MinValue), (a, b) => new Vector2(Math.Max(a.x, b.x), Math.Max(a.y, b.y)));
    }

    /// <summary>
    /// Only the normal exists on this contact. Unity's contact also carries the point, separation,
    /// both colliders and the relative velocity.
    /// </summary>
    public struct ContactPoint2D
    {
        public Vector2 normal { get; internal set; }
    }

    public class Collision2D
    {
        internal ContactPoint2D _contact;

        public Collider2D collider { get; internal set; }

        public GameObject gameObject => collider.gameObject;

        public Transform transform => collider.transform;

        /// <summary>
        /// At most one contact is ever written here. In Unity a box resting on a box can report two
        /// points.
        /// </summary>
        public int GetContacts(ContactPoint2D[] contacts)
        {
            if (contacts.Length == 0) return 0;
            contacts[0] = _contact;
            return 1;
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        public static bool queriesHitTriggers = true;

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            Query(layerMask).FirstOrDefault(c => Physics.Overlaps(c, point, new Vector2(radius, radius), true, 0f));

        /// <summary>
        /// The angle is ignored, so the box always stays axis-aligned. Unity rotates the query box
        /// by this angle in degrees.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask) =>
            Query(layerMask).FirstOrDefault(c => Physics.Overlaps(c, point, size / 2f, false, 0f));

        private static IEnumerable<Collider2D> Query(int layerMask) =>
            Physics.LiveColliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger));
    }

    public static class Gizmos
    {
        /// <summary>Gizmos are drawn by the editor only; there is no editor here.</summary>
        public static void DrawWireSphere(Vector3 center, float radius) { }

        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    /// <summary>
    /// This class is internal and runs only the 2D simulation here. It shares its name with Unity's
    /// public 3D Physics class but nothing else.
    /// </summary>
    internal static class Physics
    {
        private const float ContactSlop = 0.01f;
        private const float Friction = 0.4f;
        private static Dictionary<(int, int), Pair> _triggers = new Dictionary<(int, int), Pair>();
        private static Dictionary<(int, int), Pair> _contacts = new Dictionary<(int, int), Pair>();

        /// <summary>Two touching colliders, the first with the lower instance id; the normal points from B toward A.</summary>
        private struct Pair
        {
            public Collider2D A;
            public Collider2D B;
            public Vector2 Normal;
        }

        internal static IEnumerable<Collider2D> LiveColliders() =>
            EngineLoop._behaviours.OfType<Collider2D>().Where(c => c._enabled && !c._destroyed && c.gameObject.IsLive).ToList();

        /// <summary>Does the collider overlap a circle (or box) at center with these half extents, within slop?</summary>
        internal static bool Overlaps(Collider2D collider, Vector2 center, Vector2 half, bool circle, float slop)
        {
            if (collider is CircleCollider2D own)
            {
                return circle
                    ? (own.Center - center).magnitude < own.WorldRadius + half.x + slop
                    : CircleBox(own.Center, own.WorldRadius, center, half, slop);
            }
            var boxCenter = collider is PolygonCollider2D polygon ? polygon.BoxCenter : collider.Center;
            var boxHalf = collider.HalfExtents;
            return circle
                ? CircleBox(center, half.x, boxCenter, boxHalf, slop)
                : Math.Abs(boxCenter.x - center.x) < boxHalf.x + half.x + slop && Math.Abs(boxCenter.y - center.y) < boxHalf.y + half.y + slop;
        }

        private static bool CircleBox(Vector2 circleCenter, float radius, Vector2 boxCenter, Vector2 half, float slop)
        {
            var closest = new Vector2(Mathf.Clamp(circleCenter.x, boxCenter.x - half.x, boxCenter.x + half.x), Mathf.Clamp(circleCenter.y, boxCenter.y - half.y, boxCenter.y + half.y));
            return (circleCenter - closest).magnitude < radius + slop;
        }

        private static bool Overlaps(Collider2D a, Collider2D b, float slop) =>
            Overlaps(a, b is PolygonCollider2D p ? p.BoxCenter : b.Center, b.HalfExtents, b is CircleCollider2D, slop);

        internal static void Simulate(float dt)
        {
            var bodies = EngineLoop._bodies.Where(b => !b._destroyed && b.gameObject.IsLive && b.bodyType != RigidbodyType2D.Static).ToList();
            // A body sleeps here only after Sleep() and wakes on a velocity change, AddForce or
            // WakeUp. Unity also lets a resting body fall asleep by itself.
            foreach (var body in bodies.Where(b => !b._sleeping))
            {
                if (body.bodyType == RigidbodyType2D.Dynamic) body.velocity += (Physics2D.gravity * body.gravityScale + body._force / body.mass) * dt;
                body._force = Vector2.zero;
                body.transform.position += (Vector3)(body.velocity * dt);
            }

            // Polygons (the camera's bounds) answer queries only; they neither push nor touch.
            var colliders = LiveColliders().Where(c => !(c is PolygonCollider2D)).ToList();
            var solidBoxes = colliders.OfType<BoxCollider2D>().Where(b => !b.isTrigger).ToList();
            foreach (var body in bodies.Where(b => b.bodyType == RigidbodyType2D.Dynamic && !b._sleeping))
            {
                foreach (var shape in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body))
                {
                    for (int pass = 0; pass < 2; pass++)
                    {
                        foreach (var box in solidBoxes.Where(b => b.attachedRigidbody != body)) PushOut(body, shape, box);
                    }
                }
            }

            var triggers = new Dictionary<(int, int), Pair>();
            var contacts = new Dictionary<(int, int), Pair>();
            foreach (var a in colliders.Where(c => c.attachedRigidbody != null))
            {
                var bodyA = a.attachedRigidbody;
                foreach (var b in colliders)
                {
                    if (ReferenceEquals(a, b) || b.attachedRigidbody == bodyA) continue;
                    var (first, second) = a._instanceId < b._instanceId ? (a, b) : (b, a);
                    var key = (first._instanceId, second._instanceId);
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (!triggers.ContainsKey(key) && Overlaps(a, b, 0f)) triggers[key] = new Pair { A = first, B = second };
                    }
                    else if (!contacts.ContainsKey(key) && Overlaps(first, second, ContactSlop))
                    {
                        contacts[key] = new Pair { A = first, B = second, Normal = ContactNormal(first, second) };
                    }
                }
            }

            // Only enter and exit are sent for triggers. Unity also sends OnTriggerStay2D every
            // step while two colliders keep overlapping.
            foreach (var pair in triggers.Where(p => !_triggers.ContainsKey(p.Key)).ToList()) SendTrigger(pair.Value, "OnTriggerEnter2D");
            foreach (var pair in _triggers.Where(p => !triggers.ContainsKey(p.Key)).ToList()) SendTrigger(pair.Value, "OnTriggerExit2D");
            foreach (var pair in contacts.ToList()) SendCollision(pair.Value, _contacts.ContainsKey(pair.Key) ? "OnCollisionStay2D" : "OnCollisionEnter2D");
            foreach (var pair in _contacts.Where(p => !contacts.ContainsKey(p.Key)).ToList()) SendCollision(pair.Value, "OnCollisionExit2D");
            _triggers = triggers;
            _contacts = contacts;
        }

        /// <summary>From B toward A: from the nearest point of the other shape to a circle's centre, else between the centres.</summary>
        private static Vector2 ContactNormal(Collider2D a, Collider2D b)
        {
            if (b is CircleCollider2D && !(a is CircleCollider2D)) return -ContactNormal(b, a);
            var toA = a is CircleCollider2D circle ? circle.Center - ClosestPoint(b, circle.Center) : Vector2.zero;
            return (toA.magnitude > 1e-6f ? toA : a.Center - b.Center).normalized;
        }

        private static Vector2 ClosestPoint(Collider2D collider, Vector2 point)
        {
            if (collider is CircleCollider2D circle) return circle.Center + (point - circle.Center).normalized * circle.WorldRadius;
            var center = collider is PolygonCollider2D polygon ? polygon.BoxCenter : collider.Center;
            var half = collider.HalfExtents;
            return new Vector2(Mathf.Clamp(point.x, center.x - half.x, center.x + half.x), Mathf.Clamp(point.y, center.y - half.y, center.y + half.y));
        }

        /// <summary>
        /// Moves the body's shape out of the box along the shortest way and removes their velocity into each other; a box with a
        /// dynamic body of its own takes its share by mass. A box slides against the friction of what it rests on (Unity's
        /// default, 0.4); circles would roll, so they keep their speed along the surface.
        /// </summary>
        private static void PushOut(Rigidbody2D body, Collider2D shape, BoxCollider2D box)
        {
            if (!Penetration(shape, box, out var normal, out var depth)) return;
            var other = box.attachedRigidbody;
            var moving = other != null && other.bodyType == RigidbodyType2D.Dynamic;
            var share = moving ? other.mass / (body.mass + other.mass) : 1f;
            body.transform.position += (Vector3)(normal * depth * share);
            if (moving) other.transform.position -= (Vector3)(normal * depth * (1f - share));
            var relative = body.velocity - (moving ? other.velocity : Vector2.zero);
            var into = Vector2.Dot(relative, normal);
            if (into >= 0f) return;
            var change = normal * into;
            if (shape is BoxCollider2D)
            {
                var tangent = new Vector2(-normal.y, normal.x);
                var slide = Vector2.Dot(relative, tangent);
                change += tangent * Math.Sign(slide) * Math.Min(Math.Abs(slide), Friction * -into);
            }
            body.velocity -= change * share;
            if (moving) other.velocity += change * (1f - share);
        }

        /// <summary>How deep the circle or box is in the box and the way out of it (from the box toward the shape).</summary>
        private static bool Penetration(Collider2D shape, BoxCollider2D box, out Vector2 normal, out float depth)
        {
            Vector2 center = shape.Center, boxCenter = box.Center, half = box.HalfExtents;
            normal = Vector2.zero;
            depth = 0f;
            if (shape is BoxCollider2D)
            {
                var own = shape.HalfExtents;
                float x = own.x + half.x - Math.Abs(center.x - boxCenter.x), y = own.y + half.y - Math.Abs(center.y - boxCenter.y);
                if (x <= 0f || y <= 0f) return false;
                normal = x < y ? new Vector2(center.x < boxCenter.x ? -1f : 1f, 0f) : new Vector2(0f, center.y < boxCenter.y ? -1f : 1f);
                depth = Math.Min(x, y);
                return true;
            }
            float radius = ((CircleCollider2D)shape).WorldRadius;
            var delta = center - ClosestPoint(box, center);
            if (delta.magnitude > 1e-6f)
            {
                if (delta.magnitude >= radius) return false;
                normal = delta.normalized;
                depth = radius - delta.magnitude;
                return true;
            }
            var distances = new[] { center.x - (boxCenter.x - half.x), boxCenter.x + half.x - center.x, center.y - (boxCenter.y - half.y), boxCenter.y + half.y - center.y };
            var normals = new[] { new Vector2(-1f, 0f), new Vector2(1f, 0f), new Vector2(0f, -1f), new Vector2(0f, 1f) };
            int side = Array.IndexOf(distances, distances.Min());
            normal = normals[side];
            depth = distances[side] + radius;
            return true;
        }

        private static void SendTrigger(Pair pair, string message)
        {
            Collider2D a = pair.A, b = pair.B;
            if (!a._destroyed && !b._destroyed)
            {
                EngineLoop.SendToObject(a.gameObject, message, b);
                EngineLoop.SendToObject(b.gameObject, message, a);
            }
            else if (!a._destroyed) EngineLoop.SendToObject(a.gameObject, message, b);
            else if (!b._destroyed) EngineLoop.SendToObject(b.gameObject, message, a);
        }

        /// <summary>The normal each side receives points from the other collider toward it.</summary>
        private static void SendCollision(Pair pair, string message)
        {
            Collider2D a = pair.A, b = pair.B;
            var normal = pair.Normal;
            if (!a._destroyed) EngineLoop.SendToObject(a.gameObject, message, new Collision2D { collider = b, _contact = new ContactPoint2D { normal = normal } });
            if (!b._destroyed) EngineLoop.SendToObject(b.gameObject, message, new Collision2D { collider = a, _contact = new ContactPoint2D { normal = -normal } });
        }

        internal static void Reset()
        {
            _triggers = new Dictionary<(int, int), Pair>();
            _contacts = new Dictionary<(int, int), Pair>();
        }
    }
}
