// Stand-in for UnityEngine.Rigidbody, joints and Collision (Unity engine): gravity and impulses until the body lands; joints hold their bodies.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Defines no VelocityChange, which Unity sets to 2; any value outside these three falls into
    /// AddForce's default branch and adds the force to velocity as it stands.
    /// </summary>
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1 }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag = 0f;
        /// <summary>
        /// No rotation is simulated in this stub, so angularDrag has no effect, unlike Unity, where
        /// it slows angular velocity.
        /// </summary>
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic = false;
        public Vector3 velocity;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) { return; }
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / m * Time.deltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.deltaTime; break;
                case ForceMode.Impulse: velocity += force / m; break;
                default: velocity += force; break;
            }
        }

        // One step: gravity and drag, then a move clamped by the solid colliders' boxes; landing stops the body.
        internal void Step(float dt)
        {
            if (isKinematic || dt <= 0f) { return; }
            if (useGravity) { velocity += Physics.gravity * dt; }
            if (drag > 0f) { velocity *= Mathf.Clamp01(1f - drag * dt); }

            List<Collider> own = new List<Collider>();
            foreach (Collider c in GetComponentsInChildren<Collider>())
            {
                if (c.IsLive && !c.isTrigger && c.attachedRigidbody == this) { own.Add(c); }
            }
            Vector3 motion = velocity * dt;
            if (own.Count == 0)
            {
                transform.position += motion;
                return;
            }

            Bounds b = own[0].bounds;
            for (int i = 1; i < own.Count; i++) { b.Encapsulate(own[i].bounds); }
            List<Collider> solids = new List<Collider>();
            foreach (Collider c in Physics.LiveColliders())
            {
                if (c.isTrigger || c.transform.IsChildOf(transform) || c.attachedRigidbody == this) { continue; }
                bool ignored = false;
                foreach (Collider o in own) { ignored |= Physics.IsIgnored(o, c); }
                if (!ignored) { solids.Add(c); }
            }

            Vector3 moved = Vector3.zero;
            for (int axis = 0; axis < 3; axis++)
            {
                float d = axis == 0 ? motion.x : axis == 1 ? motion.y : motion.z;
                if (d == 0f) { continue; }
                Bounds cur = b;
                cur.center += moved;
                float step = Physics.SweepAxis(cur, axis, d, solids, out Collider hit);
                if (axis == 0) { moved.x = step; } else if (axis == 1) { moved.y = step; } else { moved.z = step; }
                if (hit != null)
                {
                    if (axis == 1 && d < 0f) { velocity = Vector3.zero; }
                    else if (axis == 0) { velocity.x = 0f; }
                    else if (axis == 1) { velocity.y = 0f; }
                    else { velocity.z = 0f; }
                }
            }
            transform.position += moved;
        }
    }

    public class Joint : Component
    {
        [SerializeField] private Rigidbody m_ConnectedBody;
        public Vector3 anchor = Vector3.zero;
        public float breakForce = float.PositiveInfinity;

        private Rigidbody m_OffsetBody;
        private Vector3 m_Offset;

        public Rigidbody connectedBody
        {
            get { return m_ConnectedBody; }
            set { m_ConnectedBody = value; m_OffsetBody = null; }
        }

        internal Rigidbody OwnBody { get { return GetComponent<Rigidbody>(); } }

        // Breaks when the weight of the free body it carries exceeds breakForce.
        internal bool CheckBreak()
        {
            // Unlike Unity, which weighs breakForce against the force the joint actually applies,
            // the load here is only the weight of the free bodies, so a joint whose breakForce
            // lies below that weight breaks on the first step.
            if (float.IsPositiveInfinity(breakForce)) { return false; }
            float load = 0f;
            Rigidbody own = OwnBody;
            if (own != null && !own.isKinematic) { load += own.mass * Physics.gravity.magnitude; }
            if (m_ConnectedBody != null && !m_ConnectedBody.isKinematic) { load += m_ConnectedBody.mass * Physics.gravity.magnitude; }
            if (load <= breakForce) { return false; }
            Engine.SendMessageToBehaviours(gameObject, "OnJointBreak", breakForce);
            Object.Destroy(this);
            return true;
        }

        // Notes where this object sits next to the connected body when the joint takes hold of it.
        internal void Capture()
        {
            if (m_ConnectedBody != null && m_OffsetBody != m_ConnectedBody)
            {
                m_OffsetBody = m_ConnectedBody;
                m_Offset = m_ConnectedBody.transform.InverseTransformPoint(transform.position);
            }
        }

        // The free body keeps the place it had next to the connected body.
        internal virtual void Hold()
        {
            Rigidbody own = OwnBody;
            Capture();
            if (m_ConnectedBody == null || own == null) { return; }
            if (!own.isKinematic)
            {
                transform.position = m_ConnectedBody.transform.TransformPoint(m_Offset);
                own.velocity = m_ConnectedBody.velocity;
            }
        }
    }

    public class SpringJoint : Joint
    {
        /// <summary>
        /// spring and damper are not read by Hold here; the joint only clamps the distance at
        /// maxDistance, unlike Unity, whose spring pulls the body toward the anchor with these
        /// values.
        /// </summary>
        public float spring = 10f;
        public float damper = 0.2f;
        public float maxDistance;

        // The connected body hangs from the anchor, never farther than maxDistance.
        internal override void Hold()
        {
            Rigidbody body = connectedBody;
            if (body == null || body.isKinematic) { return; }
            Vector3 a = transform.TransformPoint(anchor);
            Vector3 d = body.transform.position - a;
            if (d.magnitude > maxDistance)
            {
                body.transform.position = a + d.normalized * maxDistance;
                body.velocity = Vector3.zero;
            }
        }
    }

    public class CharacterJoint : Joint
    {
        public bool enableProjection;
    }

    public class Collision
    {
        internal Collision(Collider other) { collider = other; }

        public Collider collider { get; }
    }
}
