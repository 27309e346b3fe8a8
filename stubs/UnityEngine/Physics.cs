// Stand-in for Unity's 2D physics: bodies move by velocity under gravity; circle and box colliders around their
// transform report new overlaps (OnTriggerEnter2D / OnTriggerStay2D / OnCollisionEnter2D), but for layers the
// collision matrix keeps apart, and answer queries.
// No collision response, joints or friction.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Splits each step into up to 32 sub-steps, so the fastest body moves about 0.1 units per
    /// sub-step. After every sub-step it pairs the overlapping colliders and compares them with the
    /// previous pairs to choose enter or stay messages. Queries sample points along a line.
    /// </summary>
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, gravityScale = 1f, mass = 1f;
        public bool isKinematic, freezeRotation;
        public bool simulated = true;
        /// <summary>
        /// Static is stored as kinematic, so the getter never gives Static, unlike Unity, which
        /// keeps it as a separate type.
        /// </summary>
        public RigidbodyType2D bodyType { get { return isKinematic ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } set { isKinematic = value != RigidbodyType2D.Dynamic; } }
        public float rotation { get { return transform.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0f, 0f, value); } }
        public Vector2 position { get { return transform.position; } set { transform.position = value; } }
        public void MoveRotation(float angle) { rotation = angle; }
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (isKinematic) return;
            velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
        }
        /// <summary>
        /// The position is ignored, so no torque arises, unlike Unity, which also turns the body
        /// when the point is off its centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position) { AddForce(force); }
        public void AddTorque(float torque) { AddTorque(torque, ForceMode2D.Force); }
        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (isKinematic || freezeRotation) return;
            // Torque is divided by mass, unlike Unity, which divides it by the moment of inertia.
            angularVelocity += torque / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f) * Mathf.Rad2Deg;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
        /// <summary>
        /// Mass is ignored, unlike Unity, which divides the force by the body's mass.
        /// </summary>
        public void AddForce(Vector3 force) { if (!isKinematic) velocity += force * Time.fixedDeltaTime; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody2D>(); } }
        internal Vector2 Center { get { return transform.TransformPoint(offset); } }
        internal virtual Vector2 HalfSize { get { return Vector2.zero; } }
        internal virtual float Radius { get { return -1f; } }
        internal bool Circle { get { return Radius >= 0f; } }
        internal Vector2 Scale { get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }

        internal bool Contains(Vector2 p)
        {
            Vector2 d = p - Center;
            if (Circle) return d.sqrMagnitude <= Radius * Radius;
            return Mathf.Abs(d.x) <= HalfSize.x && Mathf.Abs(d.y) <= HalfSize.y;
        }

        internal bool Overlaps(Collider2D o)
        {
            if (Circle && o.Circle) return (Center - o.Center).magnitude <= Radius + o.Radius;
            if (!Circle && !o.Circle)
                return Mathf.Abs(Center.x - o.Center.x) <= HalfSize.x + o.HalfSize.x && Mathf.Abs(Center.y - o.Center.y) <= HalfSize.y + o.HalfSize.y;
            Collider2D circle = Circle ? this : o, box = Circle ? o : this;
            return box.Distance(circle.Center) <= circle.Radius;
        }

        internal float Distance(Vector2 p)
        {
            if (Circle) return Mathf.Max(0f, (p - Center).magnitude - Radius);
            Vector2 d = p - Center;
            float dx = Mathf.Max(0f, Mathf.Abs(d.x) - HalfSize.x), dy = Mathf.Max(0f, Mathf.Abs(d.y) - HalfSize.y);
            return Mathf.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>Fraction along a segment where it first meets this shape, or -1.</summary>
        internal float Enter(Vector2 a, Vector2 b)
        {
            if (Contains(a)) return 0f;
            const int samples = 64;
            for (int i = 1; i <= samples; i++) if (Contains(Vector2.Lerp(a, b, (float)i / samples))) return (float)i / samples;
            return -1f;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Radius { get { return radius * Mathf.Max(Scale.x, Scale.y); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 HalfSize { get { return new Vector2(size.x * Scale.x, size.y * Scale.y) / 2f; } }
    }

    /// <summary>
    /// Capsule and polygon colliders act here as the box of their size, unlike Unity, where each is
    /// its own shape apart from BoxCollider2D.
    /// </summary>
    public class CapsuleCollider2D : BoxCollider2D { }

    public class PolygonCollider2D : BoxCollider2D { }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class HingeJoint2D : Joint2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider ? collider.transform : null; } }
        public Rigidbody2D rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value { get; set; }
        public static int NameToLayer(string layerName)
        {
            // An undefined name is added at index 8 or beyond and that index is returned, unlike
            // Unity, which gives -1.
            if (!names.Contains(layerName)) { while (names.Count < 8) names.Add(""); names.Add(layerName); }
            return names.IndexOf(layerName);
        }
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        static readonly HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();
        static readonly HashSet<Tuple<int, int>> ignoredLayers = new HashSet<Tuple<int, int>>();
        const float MaxMove = 0.1f;

        /// <summary>The layer collision matrix (project settings): objects on the two layers make no contacts.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var pair = Tuple.Create(Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignoredLayers.Add(pair); else ignoredLayers.Remove(pair);
        }

        static List<Collider2D> Colliders()
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && (c.attachedRigidbody == null || c.attachedRigidbody.simulated)).ToList();
        }

        internal static void Simulate(float dt)
        {
            List<Rigidbody2D> bodies = Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.simulated).ToList();
            float fastest = bodies.Select(b => b.velocity.magnitude).DefaultIfEmpty(0f).Max();
            int steps = Mathf.Clamp(Mathf.CeilToInt(fastest * dt / MaxMove), 1, 32);
            float h = dt / steps;
            for (int s = 0; s < steps; s++)
            {
                foreach (Rigidbody2D b in bodies.Where(b => b && b.simulated && b.gameObject.activeInHierarchy))
                {
                    if (!b.isKinematic) b.velocity += gravity * b.gravityScale * h;
                    if (b.velocity != Vector2.zero) b.transform.position += (Vector3)(b.velocity * h);
                    if (b.angularVelocity != 0f && !b.freezeRotation) b.transform.Rotate(new Vector3(0f, 0f, b.angularVelocity * h), Space.World);
                }
                Contacts();
            }
        }

        static void Contacts()
        {
            List<Collider2D> all = Colliders();
            var now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || !a.Overlaps(b)) continue;
                    if (ignoredLayers.Contains(Tuple.Create(Math.Min(a.gameObject.layer, b.gameObject.layer), Math.Max(a.gameObject.layer, b.gameObject.layer)))) continue;
                    now.Add(Tuple.Create(a, b));
                }
            foreach (var pair in now.ToList())
            {
                Collider2D a = pair.Item1, b = pair.Item2;
                if (!a || !b || !a.enabled || !b.enabled || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
                bool trigger = a.isTrigger || b.isTrigger, fresh = !touching.Contains(pair);
                // Only enter and stay are sent, with no OnTriggerExit2D, OnCollisionStay2D or
                // OnCollisionExit2D, unlike Unity.
                if (trigger) { if (fresh) Tell(a, b, "OnTriggerEnter2D"); else Tell(a, b, "OnTriggerStay2D"); }
                else if (fresh)
                {
                    Send(a, "OnCollisionEnter2D", new Collision2D { collider = b, otherCollider = a });
                    Send(b, "OnCollisionEnter2D", new Collision2D { collider = a, otherCollider = b });
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Tell(Collider2D a, Collider2D b, string message) { Send(a, message, b); Send(b, message, a); }

        static void Send(Collider2D self, string message, object arg)
        {
            if (!self || !self.gameObject.activeInHierarchy) return;
            self.gameObject.SendMessage(message, arg);
            Rigidbody2D body = self.attachedRigidbody;
            if (body && body.gameObject != self.gameObject && body.gameObject.activeInHierarchy) body.gameObject.SendMessage(message, arg);
        }

        internal static void Clear() { touching.Clear(); }

        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end)
        {
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders())
            {
                float f = c.Enter(start, end);
                if (f >= 0f) hits.Add(new RaycastHit2D { collider = c, point = Vector2.Lerp(start, end, f), distance = (end - start).magnitude * f });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end) { return LinecastAll(start, end).FirstOrDefault(); }

        /// <summary>
        /// The default distance is 1000, unlike Unity, whose default is infinity.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = 1000f)
        {
            if (direction == Vector2.zero)
            {
                Collider2D c = Colliders().FirstOrDefault(x => x.Contains(origin));
                return new RaycastHit2D { collider = c, point = origin };
            }
            return Linecast(origin, origin + direction.normalized * distance);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Colliders().Where(c => c.Distance(point) <= radius).ToArray();
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = 1000f)
        {
            Vector2 end = origin + direction.normalized * distance;
            int samples = Mathf.Clamp(Mathf.CeilToInt(distance / Mathf.Max(radius, 0.05f)), 1, 512);
            for (int i = 0; i <= samples; i++)
            {
                Vector2 p = Vector2.Lerp(origin, end, (float)i / samples);
                Collider2D c = Colliders().FirstOrDefault(x => x.Distance(p) <= radius);
                if (c) return new RaycastHit2D { collider = c, point = p, distance = distance * i / samples };
            }
            return new RaycastHit2D();
        }
    }
}
