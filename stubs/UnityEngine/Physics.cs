// Plain stand-in for UnityEngine's physics, written from this project's calls: colliders are simple
// shapes in world space (box, sphere, capsule), with ray, sphere and
// overlap queries, a CharacterController that stops at solid colliders, rigidbodies under gravity
// and forces, and trigger/collision messages. No real solver.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Collider components add themselves to Physics.colliders when attached and remove themselves
    /// when removed, and rigidbodies do the same with Physics.bodies. Each collider is reduced to a
    /// world-space Shape, which Geometry tests for ray hits and penetration. Queries filter the
    /// registered colliders by live state, layer mask and trigger setting. Cast sorts the hits by
    /// distance, and sphere and capsule casts are rays against shapes inflated by the radius.
    /// CharacterController.Move pushes its capsule out of nearby solids in small sub-steps.
    /// Simulate runs one fixed step: it moves each non-kinematic body, pushes it out of solids, and
    /// compares this step's contact and trigger pairs with the previous step's sets to choose
    /// enter, stay or exit messages; Reset empties those sets and the registries and restores the
    /// default gravity.
    /// </summary>
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    [Serializable]
    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
        }
        /// <summary>The project's own layer names, set by the host as the project settings would.</summary>
        internal static void SetLayerName(int layer, string name) => names[layer] = name;
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider == null ? null : collider.attachedRigidbody != null ? collider.attachedRigidbody.transform : collider.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        /// <summary>
        /// This stub gives the collider's own object here and in transform. Unity gives the
        /// attached rigidbody's object or transform when there is a rigidbody, and the collider's
        /// only when there is none.
        /// </summary>
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
    }

    public class ControllerColliderHit
    {
        public CharacterController controller { get; internal set; }
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
        public float moveLength { get; internal set; }
    }

    public class PhysicMaterial : Object
    {
        public float bounciness { get; set; }
    }

    /// <summary>A collider's shape in world space: a capsule (segment and radius; a sphere when the
    /// segment is a point) or an oriented box.</summary>
    internal struct Shape
    {
        internal bool isBox;
        internal Vector3 a, b; internal float r;
        internal Vector3 center, half; internal Quaternion rot;

        internal static Shape Capsule(Vector3 a, Vector3 b, float r) => new Shape { a = a, b = b, r = r };
        internal static Shape Box(Vector3 c, Vector3 half, Quaternion rot) => new Shape { isBox = true, center = c, half = half, rot = rot };

        internal Bounds Aabb()
        {
            if (!isBox)
            {
                var min = new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)) - Vector3.one * r;
                var max = new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)) + Vector3.one * r;
                return new Bounds((min + max) * 0.5f, max - min);
            }
            Vector3 e = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                var axis = rot * (i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward) * half[i];
                e += new Vector3(Math.Abs(axis.x), Math.Abs(axis.y), Math.Abs(axis.z));
            }
            return new Bounds(center, e * 2f);
        }

        internal Vector3 ToLocal(Vector3 p) => Quaternion.Inverse(rot) * (p - center);
        internal Vector3 ToWorld(Vector3 p) => center + rot * p;

        internal Vector3 ClosestPointBox(Vector3 p)
        {
            var l = ToLocal(p);
            return ToWorld(new Vector3(Mathf.Clamp(l.x, -half.x, half.x), Mathf.Clamp(l.y, -half.y, half.y), Mathf.Clamp(l.z, -half.z, half.z)));
        }

        internal bool Contains(Vector3 p)
        {
            if (!isBox) return (p - Geometry.ClosestOnSegment(a, b, p)).sqrMagnitude < r * r;
            var l = ToLocal(p);
            return Math.Abs(l.x) < half.x && Math.Abs(l.y) < half.y && Math.Abs(l.z) < half.z;
        }

        /// <summary>The nearest point of this shape to p (p itself when inside).</summary>
        internal Vector3 ClosestPoint(Vector3 p)
        {
            if (isBox) return ClosestPointBox(p);
            var s = Geometry.ClosestOnSegment(a, b, p);
            var d = p - s;
            return d.magnitude <= r ? p : s + d.normalized * r;
        }

        internal Shape Inflated(float by) => isBox ? Box(center, half + Vector3.one * by, rot) : Capsule(a, b, r + by);
    }

    internal static class Geometry
    {
        internal static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            var ab = b - a;
            float l = ab.sqrMagnitude;
            if (l < 1e-12f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
        }

        /// <summary>Closest points of two segments.</summary>
        internal static void SegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = d1.sqrMagnitude, e = d2.sqrMagnitude, f = Vector3.Dot(d2, r);
            float s, t;
            if (a < 1e-12f && e < 1e-12f) { c1 = p1; c2 = p2; return; }
            if (a < 1e-12f) { s = 0; t = Mathf.Clamp01(f / e); }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e < 1e-12f) { t = 0; s = Mathf.Clamp01(-c / a); }
                else
                {
                    float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
                    s = denom > 1e-12f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0) { t = 0; s = Mathf.Clamp01(-c / a); }
                    else if (t > 1) { t = 1; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            c1 = p1 + d1 * s; c2 = p2 + d2 * t;
        }

        /// <summary>The point of segment ab nearest to a box, by ternary search on the convex distance.</summary>
        internal static Vector3 SegmentNearBox(Vector3 a, Vector3 b, Shape box)
        {
            float lo = 0, hi = 1;
            for (int i = 0; i < 40 && hi - lo > 1e-5f; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                var p1 = Vector3.Lerp(a, b, m1); var p2 = Vector3.Lerp(a, b, m2);
                if ((p1 - box.ClosestPointBox(p1)).sqrMagnitude <= (p2 - box.ClosestPointBox(p2)).sqrMagnitude) hi = m2; else lo = m1;
            }
            return Vector3.Lerp(a, b, (lo + hi) * 0.5f);
        }

        /// <summary>How far and along which normal shape s must move to leave shape o; false when apart.</summary>
        internal static bool Penetration(Shape s, Shape o, out Vector3 normal, out float depth)
        {
            normal = Vector3.up; depth = 0;
            if (!s.isBox && !o.isBox)
            {
                SegmentSegment(s.a, s.b, o.a, o.b, out var c1, out var c2);
                var d = c1 - c2; float dist = d.magnitude;
                if (dist >= s.r + o.r) return false;
                normal = dist > 1e-6f ? d / dist : Vector3.up;
                depth = s.r + o.r - dist;
                return true;
            }
            if (!s.isBox && o.isBox) return CapsuleBox(s, o, out normal, out depth);
            if (s.isBox && !o.isBox)
            {
                bool hit = CapsuleBox(o, s, out normal, out depth);
                normal = -normal;
                return hit;
            }
            return BoxBox(s, o, out normal, out depth);
        }

        static bool CapsuleBox(Shape c, Shape box, out Vector3 normal, out float depth)
        {
            normal = Vector3.up; depth = 0;
            var p = SegmentNearBox(c.a, c.b, box);
            var q = box.ClosestPointBox(p);
            var d = p - q; float dist = d.magnitude;
            if (dist >= c.r) return false;
            if (dist > 1e-5f) { normal = d / dist; depth = c.r - dist; return true; }
            // The segment is inside the box: leave by the nearest face.
            var l = box.ToLocal(p);
            float best = float.MaxValue; Vector3 n = Vector3.up;
            for (int i = 0; i < 3; i++)
            {
                float exit = box.half[i] - Math.Abs(l[i]);
                if (exit < best) { best = exit; n = Vector3.zero; n[i] = l[i] >= 0 ? 1 : -1; }
            }
            normal = box.rot * n; depth = best + c.r;
            return true;
        }

        static bool BoxBox(Shape a, Shape b, out Vector3 normal, out float depth)
        {
            normal = Vector3.up; depth = float.MaxValue;
            var axes = new List<Vector3>();
            Vector3[] ua = { a.rot * Vector3.right, a.rot * Vector3.up, a.rot * Vector3.forward };
            Vector3[] ub = { b.rot * Vector3.right, b.rot * Vector3.up, b.rot * Vector3.forward };
            axes.AddRange(ua); axes.AddRange(ub);
            foreach (var x in ua) foreach (var y in ub) { var c = Vector3.Cross(x, y); if (c.sqrMagnitude > 1e-6f) axes.Add(c.normalized); }
            var t = b.center - a.center;
            foreach (var axis in axes)
            {
                float ra = 0, rb = 0;
                for (int i = 0; i < 3; i++) { ra += a.half[i] * Math.Abs(Vector3.Dot(ua[i], axis)); rb += b.half[i] * Math.Abs(Vector3.Dot(ub[i], axis)); }
                float dist = Vector3.Dot(t, axis);
                float overlap = ra + rb - Math.Abs(dist);
                if (overlap <= 0) return false;
                if (overlap < depth) { depth = overlap; normal = dist > 0 ? -axis : axis; }
            }
            return true;
        }

        /// <summary>Where a ray first meets a shape; false when it starts inside or misses.</summary>
        internal static bool Ray(Vector3 o, Vector3 d, Shape s, float max, out float t, out Vector3 normal)
        {
            t = 0; normal = Vector3.up;
            if (s.Contains(o)) return false;
            if (s.isBox)
            {
                var lo = s.ToLocal(o); var ld = Quaternion.Inverse(s.rot) * d;
                float tmin = 0, tmax = max; int axisHit = -1; float sign = 1;
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(ld[i]) < 1e-9f) { if (Math.Abs(lo[i]) > s.half[i]) return false; continue; }
                    float t1 = (-s.half[i] - lo[i]) / ld[i], t2 = (s.half[i] - lo[i]) / ld[i];
                    float sg = -1;
                    if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; sg = 1; }
                    if (t1 > tmin) { tmin = t1; axisHit = i; sign = sg; }
                    if (t2 < tmax) tmax = t2;
                    if (tmin > tmax) return false;
                }
                if (axisHit < 0) return false;
                var n = Vector3.zero; n[axisHit] = sign;
                t = tmin; normal = s.rot * n;
                return true;
            }
            // Capsule: the nearest of the cylinder side and the two end spheres.
            float best = float.MaxValue; Vector3 bestN = Vector3.up;
            foreach (var c in new[] { s.a, s.b })
                if (RaySphere(o, d, c, s.r, out float ts) && ts < best) { best = ts; bestN = (o + d * ts - c).normalized; }
            var axis = s.b - s.a; float len = axis.magnitude;
            if (len > 1e-6f)
            {
                var u = axis / len;
                var dp = d - u * Vector3.Dot(d, u); var op = (o - s.a) - u * Vector3.Dot(o - s.a, u);
                float A = dp.sqrMagnitude, B = 2 * Vector3.Dot(dp, op), C = op.sqrMagnitude - s.r * s.r;
                float disc = B * B - 4 * A * C;
                if (A > 1e-12f && disc >= 0)
                {
                    float tc = (-B - MathF.Sqrt(disc)) / (2 * A);
                    float along = Vector3.Dot(o + d * tc - s.a, u);
                    if (tc >= 0 && along >= 0 && along <= len && tc < best)
                    {
                        best = tc;
                        var hp = o + d * tc;
                        bestN = (hp - (s.a + u * along)).normalized;
                    }
                }
            }
            if (best > max) return false;
            t = best; normal = bestN;
            return true;
        }

        static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            var m = o - c; float b = Vector3.Dot(m, d), cc = m.sqrMagnitude - r * r;
            t = 0;
            if (cc > 0 && b > 0) return false;
            float disc = b * b - cc;
            if (disc < 0) return false;
            t = Math.Max(0, -b - MathF.Sqrt(disc));
            return true;
        }
    }

    public class Collider : Component
    {
        bool isEnabled = true;
        public bool enabled { get => isEnabled; set => isEnabled = value; }
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        public Rigidbody attachedRigidbody => go?.GetComponentInParent<Rigidbody>();
        internal bool Live => isEnabled && go != null && go.IsLive && go.activeInHierarchy && !destroyed;
        internal virtual Shape WorldShape() => Shape.Box(transform.position, Vector3.one * 0.5f, transform.rotation);
        internal override void OnAttached() => Physics.colliders.Add(this);
        internal override void OnRemoved() => Physics.colliders.Remove(this);
        public Bounds bounds => WorldShape().Aabb();
        public Vector3 ClosestPoint(Vector3 position) => WorldShape().ClosestPoint(position);
        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            var b = bounds;
            return new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
        }
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!Geometry.Ray(ray.origin, ray.direction, WorldShape(), maxDistance, out float t, out var n)) return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(t), normal = n, distance = t, collider = this };
            return true;
        }

        internal static Vector3 AbsScale(Transform t) { var s = t.lossyScale; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }

        internal static Shape CapsuleShape(Transform t, Vector3 center, float radius, float height, int direction)
        {
            var s = AbsScale(t);
            float axisScale = s[direction];
            float radScale = direction == 0 ? Math.Max(s.y, s.z) : direction == 1 ? Math.Max(s.x, s.z) : Math.Max(s.x, s.y);
            float r = radius * radScale, h = Math.Max(height * axisScale, 2 * r);
            var axis = Vector3.zero; axis[direction] = 1;
            var c = t.TransformPoint(center);
            var w = t.rotation * axis * (h * 0.5f - r);
            return Shape.Capsule(c - w, c + w, r);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Shape WorldShape() => Shape.Box(transform.TransformPoint(center), Vector3.Scale(AbsScale(transform), size) * 0.5f, transform.rotation);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Shape WorldShape()
        {
            var s = AbsScale(transform);
            var c = transform.TransformPoint(center);
            return Shape.Capsule(c, c, radius * Math.Max(s.x, Math.Max(s.y, s.z)));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Shape WorldShape() => CapsuleShape(transform, center, radius, height, direction);
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>
        /// Nothing in this stub reads this flag, so other movers and triggers still meet the
        /// controller when it is false. In Unity, setting it false stops them from colliding with
        /// it.
        /// </summary>
        public bool detectCollisions { get; set; } = true;
        public bool isGrounded { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        public Vector3 velocity { get; private set; }
        internal override Shape WorldShape() => CapsuleShape(transform, center, radius, height, 1);

        /// <summary>
        /// This stub has no step offset, slope limit, skin width or minimum move distance, unlike
        /// Unity. A contact counts as ground when its normal's y is above 0.7, and the controller
        /// is never lifted onto ledges.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            var start = transform.position;
            var flags = CollisionFlags.None;
            var hits = new List<ControllerColliderHit>();
            float stepLen = Math.Max(0.05f, radius * 0.5f);
            int steps = Math.Max(1, (int)Math.Ceiling(motion.magnitude / stepLen));
            var step = motion / steps;
            for (int i = 0; i < steps; i++)
            {
                transform.position += step;
                for (int iter = 0; iter < 4; iter++)
                {
                    bool any = false;
                    var me = WorldShape();
                    foreach (var other in Physics.Solids(this, me.Aabb()))
                    {
                        if (!Geometry.Penetration(me, other.WorldShape(), out var n, out float depth) || depth < 1e-5f) continue;
                        any = true;
                        if (n.y > 0.7f) { flags |= CollisionFlags.Below; n = Vector3.up * n.y; depth = depth / Math.Max(n.y, 1e-3f) * n.y; n = Vector3.up; }
                        else if (n.y < -0.7f) flags |= CollisionFlags.Above;
                        else
                        {
                            flags |= CollisionFlags.Sides;
                            n = new Vector3(n.x, 0, n.z).normalized;
                        }
                        transform.position += n * depth;
                        me = WorldShape();
                        if (!hits.Any(h => h.collider == other))
                            hits.Add(new ControllerColliderHit { controller = this, collider = other, normal = n, point = me.ClosestPoint(other.ClosestPoint(me.a)), moveDirection = motion.normalized, moveLength = motion.magnitude });
                        // Motion into the surface is spent.
                        float into = Vector3.Dot(step, n);
                        if (into < 0) step -= n * into;
                    }
                    if (!any) break;
                }
            }
            collisionFlags = flags;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            velocity = Time.deltaTime > 0 ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            foreach (var h in hits)
                foreach (var mb in gameObject.GetComponents<MonoBehaviour>())
                    Messages.Send(mb, "OnControllerColliderHit", h, false);
            return flags;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        internal override void OnAttached() => Physics.bodies.Add(this);
        internal override void OnRemoved() => Physics.bodies.Remove(this);

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);
        public void AddExplosionForce(float force, Vector3 position, float radius) => AddExplosionForce(force, position, radius, 0f, ForceMode.Force);
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwards) => AddExplosionForce(force, position, radius, upwards, ForceMode.Force);
        /// <summary>
        /// Here upwards is added to the unit direction before it is normalised again, and the
        /// distance is measured to the body's position. Unity instead moves the explosion centre
        /// down by upwards and measures to the collider's surface, so the directions and falloff
        /// differ from Unity's.
        /// </summary>
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwards, ForceMode mode)
        {
            var d = transform.position - position;
            float dist = d.magnitude;
            if (radius > 0 && dist > radius) return;
            float falloff = radius > 0 ? 1f - dist / radius : 1f;
            var dir = (d.normalized + Vector3.up * upwards).normalized;
            AddForce(dir * force * falloff, mode);
        }
    }

    public static class Physics
    {
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> contactPairs = new HashSet<(Collider, Collider)>();

        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static bool queriesHitTriggers { get; set; } = true;

        public static void IgnoreCollision(Collider a, Collider b) => IgnoreCollision(a, b, true);
        public static void IgnoreCollision(Collider a, Collider b, bool ignore)
        {
            if (a == null || b == null) return;
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }

        static bool Eligible(Collider c, int mask, QueryTriggerInteraction q)
        {
            if (!c.Live || (mask & (1 << c.gameObject.layer)) == 0) return false;
            if (c.isTrigger && (q == QueryTriggerInteraction.Ignore || q == QueryTriggerInteraction.UseGlobal && !queriesHitTriggers)) return false;
            return true;
        }

        static IEnumerable<Collider> Query(int mask, QueryTriggerInteraction q) => colliders.ToArray().Where(c => Eligible(c, mask, q));

        /// <summary>The solid colliders near a bounds that a mover bumps into (not itself, its children or ignored ones).</summary>
        internal static IEnumerable<Collider> Solids(Collider mover, Bounds near)
        {
            foreach (var c in colliders.ToArray())
            {
                if (c == mover || !c.Live || c.isTrigger || ignored.Contains((mover, c))) continue;
                if (c.transform.IsChildOf(mover.transform)) continue;
                if (!Overlaps(near, c.bounds)) continue;
                yield return c;
            }
        }

        static bool Overlaps(Bounds a, Bounds b) =>
            a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y && a.min.z <= b.max.z && a.max.z >= b.min.z;

        // ---------- ray and sweep queries ----------

        static RaycastHit[] Cast(Vector3 origin, Vector3 dir, float radius, float max, int mask, QueryTriggerInteraction q)
        {
            dir = dir.normalized;
            var hits = new List<RaycastHit>();
            if (dir.sqrMagnitude < 1e-12f) return hits.ToArray();
            foreach (var c in Query(mask, q))
            {
                var s = c.WorldShape();
                if (radius > 0) s = s.Inflated(radius);
                if (!Geometry.Ray(origin, dir, s, max, out float t, out var n)) continue;
                hits.Add(new RaycastHit { point = origin + dir * t - n * radius, normal = n, distance = t, collider = c });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction) => Raycast(origin, direction, out _, Mathf.Infinity);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, out _, maxDistance);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Raycast(origin, direction, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q) => Raycast(origin, direction, out _, maxDistance, layerMask, q);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => Raycast(origin, direction, out hitInfo, Mathf.Infinity);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(origin, direction, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var hits = Cast(origin, direction, 0, maxDistance, layerMask, q);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction q) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, q);

        public static bool Linecast(Vector3 start, Vector3 end) => Linecast(start, end, out _, DefaultRaycastLayers);
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => Linecast(start, end, out _, layerMask);
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask, QueryTriggerInteraction q) => Linecast(start, end, out _, layerMask, q);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) => Linecast(start, end, out hitInfo, DefaultRaycastLayers);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) => Linecast(start, end, out hitInfo, layerMask, QueryTriggerInteraction.UseGlobal);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask, QueryTriggerInteraction q) =>
            Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, q);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo) => SphereCast(origin, radius, direction, out hitInfo, Mathf.Infinity);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => SphereCast(origin, radius, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            SphereCast(origin, radius, direction, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var hits = Cast(origin, direction, radius, maxDistance, layerMask, q);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance) => SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance);
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask) => SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask);

        public static bool CapsuleCast(Vector3 p1, Vector3 p2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            // This stub does not sweep a real capsule, unlike Unity. It casts three spheres, from
            // each end and from the middle, and keeps the nearest hit, so a thin object that
            // passes between those three points can be missed.
            var hits = new[] { p1, (p1 + p2) * 0.5f, p2 }.SelectMany(p => Cast(p, direction, radius, maxDistance, layerMask, q)).OrderBy(h => h.distance).ToArray();
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
        public static bool CapsuleCast(Vector3 p1, Vector3 p2, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            CapsuleCast(p1, p2, radius, direction, out _, maxDistance, layerMask, q);

        // ---------- overlaps ----------

        static Collider[] Overlap(Shape s, int mask, QueryTriggerInteraction q) =>
            Query(mask, q).Where(c => Geometry.Penetration(s, c.WorldShape(), out _, out _)).ToArray();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Overlap(Shape.Capsule(position, position, radius), layerMask, q);
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Overlap(Shape.Capsule(position, position, radius), layerMask, q).Length > 0;
        public static Collider[] OverlapCapsule(Vector3 p0, Vector3 p1, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Overlap(Shape.Capsule(p0, p1, radius), layerMask, q);
        public static bool CheckCapsule(Vector3 p0, Vector3 p1, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Overlap(Shape.Capsule(p0, p1, radius), layerMask, q).Length > 0;
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) => OverlapBox(center, halfExtents, Quaternion.identity);
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Overlap(Shape.Box(center, halfExtents, orientation), layerMask, q);

        // ---------- simulation ----------

        static bool IsDynamic(Collider c) => c is CharacterController || c.attachedRigidbody != null;

        static void Send(Collider target, string message, object arg)
        {
            var receivers = new List<GameObject> { target.gameObject };
            var rb = target.attachedRigidbody;
            if (rb != null && rb.gameObject != target.gameObject) receivers.Add(rb.gameObject);
            foreach (var g in receivers)
                foreach (var mb in g.GetComponents<MonoBehaviour>())
                    if (!mb.destroyed) Messages.Send(mb, message, arg, true);
        }

        /// <summary>One fixed step: moves the rigidbodies, then sends trigger and collision messages.</summary>
        internal static void Simulate(float dt)
        {
            var newContacts = new HashSet<(Collider, Collider)>();
            foreach (var rb in bodies.ToArray())
            {
                if (rb.destroyed || !rb.gameObject.IsLive || !rb.gameObject.activeInHierarchy || rb.isKinematic) continue;
                var v = rb.velocity;
                if (rb.useGravity) v += gravity * dt;
                if (rb.drag > 0) v *= Math.Max(0, 1f - rb.drag * dt);
                // Only the position constraints are applied. This stub never rotates bodies, so
                // the FreezeRotation flags have no effect, whereas in Unity they stop the body
                // turning.
                if ((rb.constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
                rb.velocity = v;
                rb.transform.position += v * dt;
                if (!rb.detectCollisions) continue;
                foreach (var own in rb.gameObject.GetComponentsInChildren<Collider>())
                {
                    if (!own.Live || own.isTrigger || own.attachedRigidbody != rb) continue;
                    foreach (var other in Solids(own, own.bounds).ToArray())
                    {
                        if (other.attachedRigidbody == rb) continue;
                        if (!Geometry.Penetration(own.WorldShape(), other.WorldShape(), out var n, out float depth)) continue;
                        rb.transform.position += n * depth;
                        var rel = rb.velocity - (other.attachedRigidbody?.velocity ?? Vector3.zero);
                        float into = Vector3.Dot(rb.velocity, n);
                        if (into < 0)
                        {
                            float bounce = other.sharedMaterial?.bounciness ?? own.sharedMaterial?.bounciness ?? 0f;
                            rb.velocity -= n * into * (1f + bounce);
                        }
                        var key = (own, other);
                        newContacts.Add(key);
                        // Only the first step of a contact sends OnCollisionEnter. Unlike Unity,
                        // no OnCollisionStay is sent while the contact lasts, although triggers
                        // below do get OnTriggerStay.
                        if (!contactPairs.Contains(key))
                        {
                            var point = own.WorldShape().ClosestPoint(other.ClosestPoint(own.transform.position));
                            Send(own, "OnCollisionEnter", new Collision { collider = other, relativeVelocity = rel, contacts = new[] { new ContactPoint { point = point, normal = n, thisCollider = own, otherCollider = other } } });
                            Send(other, "OnCollisionEnter", new Collision { collider = own, relativeVelocity = -rel, contacts = new[] { new ContactPoint { point = point, normal = -n, thisCollider = other, otherCollider = own } } });
                        }
                    }
                }
            }
            foreach (var key in contactPairs)
                if (!newContacts.Contains(key) && key.Item1.Live && key.Item2.Live)
                {
                    Send(key.Item1, "OnCollisionExit", new Collision { collider = key.Item2 });
                    Send(key.Item2, "OnCollisionExit", new Collision { collider = key.Item1 });
                }
            contactPairs = newContacts;

            var newTriggers = new HashSet<(Collider, Collider)>();
            var live = colliders.Where(c => c.Live).ToArray();
            foreach (var dyn in live.Where(IsDynamic).ToArray())
            {
                var db = dyn.bounds;
                foreach (var other in live)
                {
                    if (other == dyn || !(dyn.isTrigger || other.isTrigger) || ignored.Contains((dyn, other))) continue;
                    if (IsDynamic(other) && other.GetInstanceID() < dyn.GetInstanceID()) continue;
                    if (!Overlaps(db, other.bounds) || !Geometry.Penetration(dyn.WorldShape(), other.WorldShape(), out _, out _)) continue;
                    newTriggers.Add((dyn, other));
                }
            }
            foreach (var pair in newTriggers)
            {
                var (x, y) = pair;
                string msg = triggerPairs.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
                if (x.Live && y.Live) { Send(x, msg, y); }
                if (x.Live && y.Live) { Send(y, msg, x); }
            }
            foreach (var pair in triggerPairs)
                if (!newTriggers.Contains(pair) && pair.Item1.Live && pair.Item2.Live)
                {
                    Send(pair.Item1, "OnTriggerExit", pair.Item2);
                    Send(pair.Item2, "OnTriggerExit", pair.Item1);
                }
            triggerPairs = newTriggers;
        }

        internal static void Reset()
        {
            colliders.Clear(); bodies.Clear(); ignored.Clear(); triggerPairs.Clear(); contactPairs.Clear();
            gravity = new Vector3(0, -9.81f, 0);
        }
    }
}
