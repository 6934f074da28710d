// Stand-in for UnityEngine.Camera and Screen (Unity engine): a view frustum for point tests, a fixed 1280x720 screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // Its resting local pose and its holder's (the parent, such as a head-bob holder), taken when it first starts.
        private bool m_Rested;
        private Transform m_Holder;
        private Vector3 m_RestPosition, m_HolderRestPosition;
        private Quaternion m_RestRotation;

        internal override void OnEngineEnable()
        {
            if (m_Rested) { return; }
            m_Rested = true;
            m_Holder = transform.parent;
            m_HolderRestPosition = m_Holder != null ? m_Holder.localPosition : Vector3.zero;
            m_RestPosition = transform.localPosition;
            m_RestRotation = transform.localRotation;
        }

        // For the host's screen dump: how far the camera and its holder have moved from their resting local places.
        public Vector3 offsetFromRest
        {
            get { return transform.localPosition - m_RestPosition + (m_Holder != null && transform.parent == m_Holder ? m_Holder.localPosition - m_HolderRestPosition : Vector3.zero); }
        }

        // For the host's screen dump: the angle between the camera's local rotation and its resting one.
        public float tiltFromRest { get { return Quaternion.Angle(m_RestRotation, transform.localRotation); } }

        // The first active and enabled camera on an object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.AllGameObjects)
                {
                    if (!go.activeInHierarchy || !go.CompareTag("MainCamera")) { continue; }
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) { return cam; }
                }
                return null;
            }
        }

        private Vector3 ToLocal(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = ToLocal(position);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float z = Mathf.Abs(p.z) > 1e-6f ? p.z : 1e-6f;
            return new Vector3(0.5f + 0.5f * p.x / (z * tan * aspect), 0.5f + 0.5f * p.y / (z * tan), p.z);
        }

        internal bool Sees(Vector3 point, out float distance)
        {
            distance = (point - transform.position).magnitude;
            Vector3 v = WorldToViewportPoint(point);
            return v.z >= nearClipPlane && distance <= farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
        }

        // For the host's screen dump: objects with an enabled renderer whose bounds' centre is in view, nearest first.
        public List<(GameObject gameObject, float distance)> VisibleObjects()
        {
            List<(GameObject, float)> result = new List<(GameObject, float)>();
            foreach (GameObject go in Engine.AllGameObjects)
            {
                if (!go.activeInHierarchy) { continue; }
                foreach (Renderer r in go.GetComponents<Renderer>())
                {
                    if (r.enabled && Sees(r.bounds.center, out float d))
                    {
                        result.Add((go, d));
                        break;
                    }
                }
            }
            result.Sort((a, b) => a.Item2.CompareTo(b.Item2));
            return result;
        }
    }
}
