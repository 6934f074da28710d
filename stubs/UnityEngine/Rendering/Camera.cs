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
