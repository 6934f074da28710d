// Stand-in for UnityEngine.AI.NavMeshAgent, NavMesh and OffMeshLink (Unity engine): straight paths at speed, off-mesh links on the way.

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0 }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public struct OffMeshLinkData
    {
        public Vector3 endPos { get; internal set; }
        public OffMeshLink offMeshLink { get; internal set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // The whole world counts as walkable, so the nearest point is the point itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }

    }

    public class OffMeshLink : Behaviour
    {
        public Transform startTransform;
        public Transform endTransform;
        public bool activated = true;
        public bool biDirectional = true;
    }

    /// <summary>
    /// Heads straight for the destination, or for the entry of one off-mesh link near that line,
    /// with no NavMesh planning, unlike Unity's agent, which follows a path computed on the baked
    /// NavMesh.
    /// </summary>
    public class NavMeshAgent : Behaviour, IEngineTick
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float stoppingDistance = 0f;
        public bool updatePosition = true;
        public bool updateRotation = true;
        public bool autoTraverseOffMeshLink = true;
        public int areaMask = NavMesh.AllAreas;

        private const float LinkReach = 0.5f;
        private Vector3 m_Position;
        private bool m_Placed;
        private bool m_HasPath;
        private bool m_IsStopped;
        private Vector3 m_Destination;
        private Vector3 m_Velocity;
        private bool m_OnLink;
        private OffMeshLinkData m_LinkData;
        private OffMeshLink m_LastLink;

        public bool pathPending { get { return false; } }
        public bool isPathStale { get { return false; } }
        /// <summary>
        /// Always complete, and pathPending and isPathStale are always false, unlike Unity, where a
        /// path can be partial or invalid and takes time to compute.
        /// </summary>
        public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
        public bool hasPath { get { return m_HasPath; } }
        public bool isOnOffMeshLink { get { return m_OnLink; } }
        public OffMeshLinkData currentOffMeshLinkData { get { return m_OnLink ? m_LinkData : default(OffMeshLinkData); } }

        public bool isStopped
        {
            get { return m_IsStopped; }
            set { m_IsStopped = value; }
        }

        public Vector3 destination
        {
            get { return m_Destination; }
            set { SetDestination(value); }
        }

        public Vector3 pathEndPosition { get { return m_HasPath ? m_Destination : Position; } }

        public Vector3 steeringTarget
        {
            get
            {
                if (!m_HasPath) { return Position; }
                if (m_OnLink) { return m_LinkData.endPos; }
                return FindLink(out OffMeshLink link, out Vector3 entry, out Vector3 exit) ? entry : m_Destination;
            }
        }

        public Vector3 desiredVelocity
        {
            get
            {
                if (!m_HasPath || m_IsStopped || m_OnLink || !isActiveAndEnabled) { return Vector3.zero; }
                Vector3 d = Flat(steeringTarget - Position);
                return d.sqrMagnitude > 1e-8f ? d.normalized * speed : Vector3.zero;
            }
        }

        private Vector3 Position
        {
            get
            {
                if (!m_Placed) { m_Position = transform.position; m_Placed = true; }
                return m_Position;
            }
        }

        private static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0f, v.z); }

        /// <summary>
        /// Accepts any point while enabled, unlike Unity, which returns false for an agent that is
        /// not on the NavMesh.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) { return false; }
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        /// <summary>
        /// Always succeeds, unlike Unity, which returns false when the point cannot be placed on
        /// the NavMesh.
        /// </summary>
        public bool Warp(Vector3 newPosition)
        {
            m_Position = newPosition;
            m_Placed = true;
            m_HasPath = false;
            m_OnLink = false;
            m_Velocity = Vector3.zero;
            transform.position = newPosition;
            return true;
        }

        public void CompleteOffMeshLink()
        {
            if (!m_OnLink) { return; }
            m_OnLink = false;
            m_LastLink = m_LinkData.offMeshLink;
            m_Position = m_LinkData.endPos;
            if (updatePosition) { transform.position = m_Position; }
        }

        internal override void OnEngineEnable()
        {
            m_Position = m_Destination = transform.position;
            m_Placed = true;
        }

        internal override void OnEngineDisable()
        {
            m_OnLink = false;
            m_HasPath = false;
            m_Velocity = Vector3.zero;
        }

        // The first active link whose entry lies on the straight way to the destination and whose exit brings the agent nearer.
        private bool FindLink(out OffMeshLink found, out Vector3 entry, out Vector3 exit)
        {
            found = null;
            entry = exit = Vector3.zero;
            Vector3 from = Position;
            Vector3 way = m_Destination - from;
            float length = way.magnitude;
            if (length < 1e-4f) { return false; }
            Vector3 dir = way / length;
            float best = float.PositiveInfinity;
            foreach (OffMeshLink link in Object.FindObjectsOfType<OffMeshLink>())
            {
                if (!link.isActiveAndEnabled || !link.activated || link.startTransform == null || link.endTransform == null) { continue; }
                if (link == m_LastLink) { continue; }
                for (int side = 0; side < (link.biDirectional ? 2 : 1); side++)
                {
                    Vector3 a = side == 0 ? link.startTransform.position : link.endTransform.position;
                    Vector3 b = side == 0 ? link.endTransform.position : link.startTransform.position;
                    float t = Vector3.Dot(a - from, dir);
                    if (t < -LinkReach || t > length + LinkReach) { continue; }
                    if ((from + dir * Mathf.Clamp(t, 0f, length) - a).magnitude > LinkReach) { continue; }
                    if ((b - m_Destination).magnitude >= (a - m_Destination).magnitude) { continue; }
                    if (t < best)
                    {
                        best = t;
                        found = link;
                        entry = a;
                        exit = b;
                    }
                }
            }
            return found != null;
        }

        void IEngineTick.EngineTick()
        {
            float dt = Time.deltaTime;
            if (updatePosition) { m_Position = transform.position; m_Placed = true; }
            Vector3 before = Position;
            if (m_LastLink != null && (Position - m_LinkData.endPos).magnitude > LinkReach) { m_LastLink = null; }

            if (m_HasPath && !m_IsStopped && !m_OnLink && dt > 0f)
            {
                // Moves at full speed from the first frame, unlike Unity's agent, which speeds up
                // and slows down by its acceleration.
                float budget = speed * dt;
                bool onLink = FindLink(out OffMeshLink link, out Vector3 entry, out Vector3 exit);
                Vector3 target = onLink ? entry : m_Destination;
                Vector3 to = target - m_Position;
                if (to.magnitude <= budget)
                {
                    m_Position = target;
                    if (onLink)
                    {
                        m_OnLink = true;
                        m_LinkData = new OffMeshLinkData { endPos = exit, offMeshLink = link };
                        // The crossing is instant, unlike Unity, which moves the agent along the
                        // link over several frames when it traverses the link by itself.
                        if (autoTraverseOffMeshLink) { CompleteOffMeshLink(); }
                    }
                }
                else
                {
                    m_Position += to.normalized * budget;
                }
                if (!onLink && Flat(m_Destination - m_Position).magnitude <= Mathf.Max(stoppingDistance, 0.01f))
                {
                    m_HasPath = false;
                }

                Vector3 look = Flat(to);
                if (updateRotation && look.sqrMagnitude > 1e-8f)
                {
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(look), angularSpeed * dt);
                }
            }

            m_Velocity = dt > 0f ? (m_Position - before) / dt : Vector3.zero;
            if (updatePosition) { transform.position = m_Position; }
        }
    }
}
