// Stand-in for UnityEngine.Physics and RaycastHit (Unity engine): queries against collider boxes, trigger and collision events.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1 }

    /// <summary>
    /// Carries only distance and collider; Unity's RaycastHit also gives point, normal, transform
    /// and more, which this stub never fills.
    /// </summary>
    public struct RaycastHit
    {
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        private const float Eps = 0.001f;
        private static bool s_Dirty = true;
        private static readonly List<Collider> s_Colliders = new List<Collider>();
        private static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();
        private static readonly List<Joint> s_Joints = new List<Joint>();
        private static readonly HashSet<(int, int)> s_Ignored = new HashSet<(int, int)>();
        private static readonly Dictionary<(int, int), (Collider a, Collider b, bool trigger)> s_Contacts = new Dictionary<(int, int), (Collider, Collider, bool)>();

        internal static void MarkDirty() { s_Dirty = true; }

        private static void Refresh()
        {
            if (!s_Dirty) { return; }
            s_Dirty = false;
            s_Colliders.Clear();
            s_Bodies.Clear();
            s_Joints.Clear();
            foreach (GameObject go in Engine.AllGameObjects)
            {
                s_Colliders.AddRange(go.GetComponents<Collider>());
                s_Bodies.AddRange(go.GetComponents<Rigidbody>());
                s_Joints.AddRange(go.GetComponents<Joint>());
            }
        }

        internal static List<Collider> LiveColliders()
        {
            Refresh();
            List<Collider> result = new List<Collider>();
            foreach (Collider c in s_Colliders)
            {
                if (c.IsLive) { result.Add(c); }
            }
            return result;
        }

        private static (int, int) Key(Object a, Object b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null) { return; }
            if (ignore) { s_Ignored.Add(Key(collider1, collider2)); } else { s_Ignored.Remove(Key(collider1, collider2)); }
        }

        internal static bool IsIgnored(Collider a, Collider b) { return s_Ignored.Contains(Key(a, b)); }

        private static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

        // How far a box can move along one axis before it meets a box ahead of it (boxes it already overlaps are passed through).
        internal static float SweepAxis(Bounds b, int axis, float d, List<Collider> solids, out Collider hit)
        {
            hit = null;
            if (d == 0f) { return 0f; }
            foreach (Collider c in solids)
            {
                Bounds cb = c.bounds;
                bool across = true;
                for (int k = 0; k < 3; k++)
                {
                    if (k == axis) { continue; }
                    if (Axis(cb.max, k) <= Axis(b.min, k) + Eps || Axis(cb.min, k) >= Axis(b.max, k) - Eps) { across = false; }
                }
                if (!across) { continue; }
                if (d > 0f && Axis(cb.min, axis) >= Axis(b.max, axis) - Eps)
                {
                    float room = Mathf.Max(Axis(cb.min, axis) - Axis(b.max, axis), 0f);
                    if (room < d) { d = room; hit = c; }
                }
                else if (d < 0f && Axis(cb.max, axis) <= Axis(b.min, axis) + Eps)
                {
                    float room = Mathf.Min(Axis(cb.max, axis) - Axis(b.min, axis), 0f);
                    if (room > d) { d = room; hit = c; }
                }
            }
            return d;
        }

        private static bool Accepts(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if (((1 << c.gameObject.layer) & layerMask) == 0) { return false; }
            return !c.isTrigger || q != QueryTriggerInteraction.Ignore;
        }

        // Distance along the ray to the shape grown by radius; -1 for a miss, 0 with inside = true when the origin is already in it.
        private static float Cast(Collider c, Vector3 o, Vector3 d, float radius, out bool inside)
        {
            inside = false;
            SphereCollider sphere = c as SphereCollider;
            if (sphere != null)
            {
                Vector3 center = sphere.WorldCenter;
                float r = sphere.WorldRadius + radius;
                Vector3 oc = o - center;
                if (oc.sqrMagnitude <= r * r) { inside = true; return 0f; }
                float bq = Vector3.Dot(oc, d);
                float disc = bq * bq - (oc.sqrMagnitude - r * r);
                if (disc < 0f || bq > 0f) { return -1f; }
                return -bq - Mathf.Sqrt(disc);
            }
            // Anything that is not a sphere is cast against its world axis-aligned box grown by
            // the radius, so capsules and turned boxes are hit at their box faces, unlike Unity,
            // which casts against the true shape.
            Bounds b = c.bounds;
            Vector3 grow = new Vector3(radius, radius, radius);
            Vector3 min = b.min - grow, max = b.max + grow;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int k = 0; k < 3; k++)
            {
                float ok = Axis(o, k), dk = Axis(d, k), lo = Axis(min, k), hi = Axis(max, k);
                if (Mathf.Abs(dk) < 1e-8f)
                {
                    if (ok < lo || ok > hi) { return -1f; }
                    continue;
                }
                float t1 = (lo - ok) / dk, t2 = (hi - ok) / dk;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tmin) { tmin = t1; }
                if (t2 < tmax) { tmax = t2; }
                if (tmin > tmax) { return -1f; }
            }
            if (tmax < 0f) { return -1f; }
            if (tmin < 0f) { inside = true; return 0f; }
            return tmin;
        }

        private static List<RaycastHit> CastAll(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q, bool keepInside)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude == 0f) { return hits; }
            Vector3 d = direction.normalized;
            foreach (Collider c in LiveColliders())
            {
                if (!Accepts(c, layerMask, q)) { continue; }
                float t = Cast(c, origin, d, radius, out bool inside);
                if (inside)
                {
                    if (keepInside) { hits.Add(new RaycastHit { collider = c, distance = 0f }); }
                    continue;
                }
                if (t < 0f || t > maxDistance) { continue; }
                hits.Add(new RaycastHit { collider = c, distance = t });
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = CastAll(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, false);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = CastAll(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction, false);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = CastAll(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction, true);
            int n = Mathf.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) { results[i] = hits[i]; }
            return n;
        }

        private static bool SphereMeets(Vector3 center, float radius, Collider c)
        {
            SphereCollider s = c as SphereCollider;
            if (s != null) { return (s.WorldCenter - center).magnitude <= s.WorldRadius + radius; }
            return (c.ClosestPoint(center) - center).magnitude <= radius;
        }

        private static bool Overlaps(Collider a, Bounds ab, Collider b, Bounds bb)
        {
            Bounds grown = new Bounds(ab.center, ab.size + Vector3.one * (Eps * 4f));
            if (!grown.Intersects(bb)) { return false; }
            SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
            if (sa != null) { return SphereMeets(sa.WorldCenter, sa.WorldRadius + Eps, b); }
            if (sb != null) { return SphereMeets(sb.WorldCenter, sb.WorldRadius + Eps, a); }
            return true;
        }

        private static bool HasBody(Collider c) { return c.attachedRigidbody != null || c is CharacterController; }

        private static void Send(Collider self, string method, object arg)
        {
            Engine.SendMessageToBehaviours(self.gameObject, method, arg);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) { Engine.SendMessageToBehaviours(rb.gameObject, method, arg); }
        }

        // Called by the engine loop once per frame: moves the free bodies, then reports touching pairs.
        internal static void Simulate()
        {
            s_Dirty = true;
            Refresh();
            // The step length is the frame's Time.deltaTime, unlike Unity, which steps physics at
            // Time.fixedDeltaTime apart from the frame rate.
            float dt = Time.deltaTime;
            foreach (Joint j in s_Joints)
            {
                if (j != null) { j.Capture(); }
            }
            foreach (Rigidbody rb in s_Bodies.ToArray())
            {
                if (rb != null && rb.gameObject.activeInHierarchy) { rb.Step(dt); }
            }
            foreach (Joint j in s_Joints.ToArray())
            {
                if (j != null && j.gameObject.activeInHierarchy && !j.CheckBreak()) { j.Hold(); }
            }

            List<Collider> live = LiveColliders();
            Bounds[] bounds = new Bounds[live.Count];
            for (int i = 0; i < live.Count; i++) { bounds[i] = live[i].bounds; }
            Dictionary<(int, int), (Collider a, Collider b, bool trigger)> now = new Dictionary<(int, int), (Collider, Collider, bool)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (a.gameObject == b.gameObject || IsIgnored(a, b)) { continue; }
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra != null && ra == rb) { continue; }
                    bool trigger = a.isTrigger || b.isTrigger;
                    // A collision pair here needs only some Rigidbody, kinematic or not, on one
                    // side; Unity sends collision messages only when at least one side has a
                    // non-kinematic Rigidbody.
                    if (trigger ? !(HasBody(a) || HasBody(b)) : (ra == null && rb == null)) { continue; }
                    if (!Overlaps(a, bounds[i], b, bounds[j])) { continue; }
                    now[Key(a, b)] = (a, b, trigger);
                }
            }

            foreach (KeyValuePair<(int, int), (Collider a, Collider b, bool trigger)> p in now)
            {
                Collider a = p.Value.a, b = p.Value.b;
                bool known = s_Contacts.ContainsKey(p.Key);
                if (p.Value.trigger)
                {
                    string m = known ? "OnTriggerStay" : "OnTriggerEnter";
                    if (a.IsLive && b.IsLive) { Send(a, m, b); }
                    if (a.IsLive && b.IsLive) { Send(b, m, a); }
                }
                else if (!known)
                {
                    // Solid contacts get only OnCollisionEnter and OnCollisionExit in this stub;
                    // Unity also sends OnCollisionStay on each physics step the contact lasts.
                    if (a.IsLive && b.IsLive) { Send(a, "OnCollisionEnter", new Collision(b)); }
                    if (a.IsLive && b.IsLive) { Send(b, "OnCollisionEnter", new Collision(a)); }
                }
            }
            foreach (KeyValuePair<(int, int), (Collider a, Collider b, bool trigger)> p in s_Contacts)
            {
                Collider a = p.Value.a, b = p.Value.b;
                // Unity sends no exit for a collider that was destroyed or switched off.
                if (now.ContainsKey(p.Key) || !a.IsLive || !b.IsLive) { continue; }
                string m = p.Value.trigger ? "OnTriggerExit" : "OnCollisionExit";
                Send(a, m, p.Value.trigger ? (object)b : new Collision(b));
                if (a.IsLive && b.IsLive) { Send(b, m, p.Value.trigger ? (object)a : new Collision(a)); }
            }
            s_Contacts.Clear();
            foreach (KeyValuePair<(int, int), (Collider a, Collider b, bool trigger)> p in now) { s_Contacts.Add(p.Key, p.Value); }
        }
    }
}
