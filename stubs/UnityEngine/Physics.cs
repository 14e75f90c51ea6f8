// Stand-in for Unity's physics module: colliders with bounds from their transform, Rigidbody, queries and contact messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's physics by treating every collider as a world axis-aligned box. WorldBox
    /// supplies that box, and the ray and sphere queries test against it. Simulate runs once per
    /// step: it integrates each Rigidbody's gathered forces and pushes overlapping bodies apart. It
    /// then compares the pairs now in contact with the previous step's to send Enter, Stay and Exit
    /// messages. The contacts dictionary is the only state kept between steps.
    /// </summary>
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return go == null ? null : go.GetComponentInParent<Rigidbody>(); } }

        // World axis-aligned box around the shape; zero when the collider is disabled or inactive, as in Unity.
        public Bounds bounds
        {
            get
            {
                if (!Physics.Live(this)) return new Bounds();
                WorldBox(out Vector3 min, out Vector3 max);
                var b = new Bounds(); b.SetMinMax(min, max); return b;
            }
        }
        internal virtual void WorldBox(out Vector3 min, out Vector3 max) { LocalBox(Vector3.zero, Vector3.one, out min, out max); }

        internal void LocalBox(Vector3 c, Vector3 size, out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Vector3 h = size * 0.5f;
            min = Vector3.one * float.PositiveInfinity; max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = t.TransformPoint(c + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                min = Vector3.Min(min, p); max = Vector3.Max(max, p);
            }
        }
        internal static Vector3 AbsScale(Transform t) { Vector3 s = t.lossyScale; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }

        public Vector3 ClosestPoint(Vector3 position)
        {
            WorldBox(out Vector3 min, out Vector3 max);
            return Vector3.Min(Vector3.Max(position, min), max);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override void WorldBox(out Vector3 min, out Vector3 max) { LocalBox(center, size, out min, out max); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override void WorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 s = AbsScale(transform), c = transform.TransformPoint(center);
            float r = radius * Math.Max(s.x, Math.Max(s.y, s.z));
            min = c - Vector3.one * r; max = c + Vector3.one * r;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override void WorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 s = AbsScale(transform), c = transform.TransformPoint(center);
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float along = direction == 0 ? s.x : direction == 2 ? s.z : s.y;
            float across = direction == 0 ? Math.Max(s.y, s.z) : direction == 2 ? Math.Max(s.x, s.y) : Math.Max(s.x, s.z);
            float r = radius * across, half = Math.Max(height * along * 0.5f, r);
            Vector3 a = transform.rotation * axis * (half - r);
            min = Vector3.Min(c + a, c - a) - Vector3.one * r; max = Vector3.Max(c + a, c - a) + Vector3.one * r;
        }
    }

    // The mesh is not read: a unit box scaled by the transform stands for it.
    public class MeshCollider : Collider
    {
        public bool convex { get; set; }
        public Mesh sharedMesh { get; set; }
    }

    public class Rigidbody : Component
    {
        Vector3 vel, angVel, accel, deltaV, angAccel, deltaW;

        public Vector3 velocity { get { return vel; } set { vel = value; } }
        public Vector3 angularVelocity { get { return angVel; } set { angVel = value; } }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
        }
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        // Forces are gathered and applied at the next physics step, as in Unity.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { Gather(force, mode, ref accel, ref deltaV); }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { Gather(torque, mode, ref angAccel, ref deltaW); }
        // A force or torque: Force and Acceleration act over the step, Impulse and VelocityChange at once.
        void Gather(Vector3 f, ForceMode mode, ref Vector3 acceleration, ref Vector3 change)
        {
            if (isKinematic) return;
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: acceleration += f / m; break;
                case ForceMode.Acceleration: acceleration += f; break;
                case ForceMode.Impulse: change += f / m; break;
                default: change += f; break;
            }
        }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        internal bool Dynamic { get { return !isKinematic; } }

        internal void Integrate(float dt)
        {
            Transform t = transform;
            if (isKinematic) { accel = deltaV = angAccel = deltaW = Vector3.zero; return; }
            Vector3 v = vel + accel * dt + deltaV;
            if (useGravity) v += Physics.gravity * dt;
            v *= Mathf.Clamp01(1f - drag * dt);
            RigidbodyConstraints c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            Vector3 w = angVel + angAccel * dt + deltaW;
            w *= Mathf.Clamp01(1f - angularDrag * dt);
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            accel = deltaV = angAccel = deltaW = Vector3.zero;
            vel = v; angVel = w;
            if (v != Vector3.zero) t.position += v * dt;
            if (w != Vector3.zero) t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * t.rotation;
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        public Transform transform
        {
            get
            {
                Rigidbody b = rigidbody;
                return b != null ? b.transform : m_Collider != null ? m_Collider.transform : null;
            }
        }
    }

    // What a collider's object is told about the other one in OnCollisionEnter/Stay/Exit.
    public class Collision
    {
        /// <summary>
        /// Unlike Unity's Collision, this one carries no contact points, impulse or
        /// relativeVelocity, only the other collider and its body.
        /// </summary>
        internal Collider m_Collider; internal Rigidbody m_Rigidbody;
        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Rigidbody; } }
        public Transform transform { get { return m_Rigidbody != null ? m_Rigidbody.transform : m_Collider != null ? m_Collider.transform : null; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;
        const float Skin = 1e-4f;

        static Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();

        class Contact { public Collider a, b; public bool trigger; }

        static (int, int) Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }
        internal static bool Live(Collider c) { return !c.destroyed && c.enabled && c.go != null && c.go.activeInHierarchy; }
        static bool HitTriggers(QueryTriggerInteraction q) { return q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers); }

        internal static List<Collider> LiveColliders() { return Engine.Live<Collider>().Where(Live).ToList(); }
        static IEnumerable<Collider> Query(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = HitTriggers(q);
            foreach (Collider c in LiveColliders())
                if (((1 << c.go.layer) & layerMask) != 0 && (triggers || !c.isTrigger)) yield return c;
        }

        // Ray against an axis-aligned box; a ray starting inside the box does not hit it, as in Unity.
        static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out Vector3 normal)
        {
            t = 0f; normal = Vector3.zero;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Math.Abs(di) < 1e-12f) { if (oi < lo || oi > hi) return false; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > near) { near = t1; axis = i; }
                if (t2 < far) far = t2;
            }
            if (axis < 0 || near > far || near < 0f) return false;
            t = near;
            float sign = (axis == 0 ? d.x : axis == 1 ? d.y : d.z) > 0f ? -1f : 1f;
            normal = axis == 0 ? new Vector3(sign, 0f, 0f) : axis == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
            return true;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(origin, direction, out RaycastHit _, maxDistance, layerMask, queryTriggerInteraction);
        }
        // The nearest hit along the ray within maxDistance.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // Hits are found against each collider's world box, not its shape, so a ray can hit a
            // sphere or capsule at a box corner that Unity's shape tests would miss.
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude > 0f)
            {
                Vector3 d = direction.normalized;
                foreach (Collider c in Query(layerMask, queryTriggerInteraction))
                {
                    c.WorldBox(out Vector3 min, out Vector3 max);
                    if (!RayBox(origin, d, min, max, out float t, out Vector3 n) || t > maxDistance) continue;
                    hits.Add(new RaycastHit { m_Collider = c, point = origin + d * t, normal = n, distance = t });
                }
                hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            }
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // The distance test uses ClosestPoint, which clamps to the world box, so spheres and
            // capsules count as their boxes here, unlike Unity, which tests the real shapes.
            return Query(layerMask, queryTriggerInteraction).Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        // One physics step, run by the player loop after FixedUpdate: move the bodies, keep moving bodies out of
        // colliders, then send the trigger and collision messages of the pairs in contact.
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody rb in Engine.Live<Rigidbody>()) rb.Integrate(dt);

            List<Collider> cols = LiveColliders();
            int n = cols.Count;
            var rbs = new Rigidbody[n]; var roots = new Transform[n]; var mins = new Vector3[n]; var maxs = new Vector3[n];
            var bodied = new List<int>();
            for (int i = 0; i < n; i++)
            {
                rbs[i] = cols[i].attachedRigidbody;
                cols[i].WorldBox(out mins[i], out maxs[i]);
                if (rbs[i] != null) { roots[i] = rbs[i].transform.root; bodied.Add(i); }
            }

            var now = new Dictionary<(int, int), Contact>();
            foreach (int i in bodied)
                for (int j = 0; j < n; j++)
                {
                    if (j == i || (rbs[j] != null && j < i)) continue;
                    Rigidbody ri = rbs[i], rj = rbs[j];
                    if (rj != null && roots[i] == roots[j]) continue;
                    if (!ri.detectCollisions || (rj != null && !rj.detectCollisions)) continue;
                    Collider a = cols[i], b = cols[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !ri.Dynamic && (rj == null || !rj.Dynamic)) continue;
                    float skin = trigger ? 0f : Skin;
                    if (!Overlaps(mins[i], maxs[i], mins[j], maxs[j], skin)) continue;
                    // Unlike Unity's solver, contact response here is only a push out along the
                    // box axis of least penetration plus removal of the speed into it: no bounce,
                    // friction or spin from contacts.
                    Separation(mins[i], maxs[i], mins[j], maxs[j], out Vector3 normal, out float depth);
                    if (!trigger && depth > 0f)
                    {
                        // Two moving bodies share the way out, and lose their speed into each other, by their
                        // masses; one alone takes all of it.
                        bool di = ri.Dynamic, dj = rj != null && rj.Dynamic;
                        float share = di && dj ? rj.mass / (ri.mass + rj.mass) : di ? 1f : 0f;
                        if (di) Push(ri, normal, depth, share);
                        if (dj) Push(rj, -normal, depth, 1f - share);
                    }
                    now[Key(a, b)] = new Contact { a = a, b = b, trigger = trigger };
                }

            void Push(Rigidbody mover, Vector3 push, float depth, float share)
            {
                mover.transform.position += push * depth * share;
                float into = Vector3.Dot(mover.velocity, push);
                if (into < 0f) mover.velocity -= push * into * share;
                for (int k = 0; k < n; k++) if (ReferenceEquals(rbs[k], mover)) cols[k].WorldBox(out mins[k], out maxs[k]);
            }

            var messages = new List<(Contact c, string phase)>();
            foreach (var kv in now)
                messages.Add((kv.Value, contacts.TryGetValue(kv.Key, out Contact old) && old.trigger == kv.Value.trigger ? "Stay" : "Enter"));
            foreach (var kv in contacts)
            {
                if (now.TryGetValue(kv.Key, out Contact cur) && cur.trigger == kv.Value.trigger) continue;
                // Unity sends no exit when a collider is disabled, deactivated or destroyed while touching.
                if (Live(kv.Value.a) && Live(kv.Value.b)) messages.Add((kv.Value, "Exit"));
            }
            contacts = now;
            foreach (var (c, phase) in messages)
            {
                Send(c.a, c.b, c.trigger, phase);
                Send(c.b, c.a, c.trigger, phase);
            }
        }

        static bool Overlaps(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, float skin)
        {
            return amin.x <= bmax.x + skin && bmin.x <= amax.x + skin && amin.y <= bmax.y + skin && bmin.y <= amax.y + skin
                && amin.z <= bmax.z + skin && bmin.z <= amax.z + skin;
        }

        // The axis of least penetration, with the normal pointing from b toward a.
        static void Separation(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, out Vector3 normal, out float depth)
        {
            Vector3 ac = (amin + amax) * 0.5f, bc = (bmin + bmax) * 0.5f;
            float ox = Math.Min(amax.x, bmax.x) - Math.Max(amin.x, bmin.x);
            float oy = Math.Min(amax.y, bmax.y) - Math.Max(amin.y, bmin.y);
            float oz = Math.Min(amax.z, bmax.z) - Math.Max(amin.z, bmin.z);
            if (oy <= ox && oy <= oz) { depth = oy; normal = new Vector3(0f, ac.y >= bc.y ? 1f : -1f, 0f); }
            else if (ox <= oz) { depth = ox; normal = new Vector3(ac.x >= bc.x ? 1f : -1f, 0f, 0f); }
            else { depth = oz; normal = new Vector3(0f, 0f, ac.z >= bc.z ? 1f : -1f); }
        }

        // Messages go to the collider's object and, when the body sits higher in the hierarchy, to the body's object;
        // as in Unity they reach disabled scripts too.
        static void Send(Collider self, Collider other, bool trigger, string phase)
        {
            object arg;
            string method;
            Rigidbody selfRb = self.attachedRigidbody;
            if (trigger) { method = "OnTrigger" + phase; arg = other; }
            else { method = "OnCollision" + phase; arg = new Collision { m_Collider = other, m_Rigidbody = other.attachedRigidbody }; }
            SendTo(self.go, method, arg);
            if (selfRb != null && selfRb.go != self.go) SendTo(selfRb.go, method, arg);
        }
        static void SendTo(GameObject g, string method, object arg)
        {
            if (g == null) return;
            foreach (Component m in g.components.ToArray())
                if (m is MonoBehaviour && !m.destroyed && g.activeInHierarchy) Engine.Call(m, method, arg);
        }
    }
}
