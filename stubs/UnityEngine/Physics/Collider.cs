// Stand-in for UnityEngine.Collider and its shapes (Unity engine): world bounds as axis-aligned boxes.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool m_Enabled = true;
        public bool isTrigger;

        public Collider() { Physics.MarkDirty(); }

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; Physics.MarkDirty(); }
        }

        public Bounds bounds { get { return ComputeBounds(); } }

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>
        /// The point is clamped to the world axis-aligned box, so for a sphere, capsule or turned
        /// box it can lie outside the shape, unlike Unity, which gives the nearest point on the
        /// collider itself.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 position)
        {
            Bounds b = bounds;
            return Vector3.Max(b.min, Vector3.Min(b.max, position));
        }

        internal bool IsLive { get { return this != null && m_Enabled && gameObject.activeInHierarchy; } }

        internal virtual Bounds ComputeBounds() { return new Bounds(transform.position, Vector3.zero); }

        internal override void OnEngineEnable() { Physics.MarkDirty(); }

        // Box of the given local centre and size, turned into a world axis-aligned box.
        internal static Bounds LocalBoxToWorld(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 c = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                b.Encapsulate(t.TransformPoint(center + c));
            }
            return b;
        }

        internal static float MaxScale(Transform t)
        {
            Vector3 s = t.lossyScale;
            return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }

        internal static Bounds CapsuleBounds(Transform t, Vector3 center, float radius, float height, int direction)
        {
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float half = Mathf.Max(height * 0.5f - radius, 0f);
            Vector3 a = t.TransformPoint(center + axis * half);
            Vector3 b = t.TransformPoint(center - axis * half);
            float r = radius * MaxScale(t);
            Vector3 rr = new Vector3(r, r, r);
            Bounds result = new Bounds(a, rr * 2f);
            result.Encapsulate(new Bounds(b, rr * 2f));
            return result;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Bounds ComputeBounds() { return LocalBoxToWorld(transform, center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal float WorldRadius { get { return radius * MaxScale(transform); } }

        internal override Bounds ComputeBounds()
        {
            float r = WorldRadius;
            return new Bounds(WorldCenter, new Vector3(r, r, r) * 2f);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Bounds ComputeBounds() { return CapsuleBounds(transform, center, radius, height, direction); }
    }
}
