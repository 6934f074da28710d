// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes registered by name and built in code, loaded at the end of a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        private static int s_NextHandle;
        internal readonly int m_Handle = ++s_NextHandle;
        internal readonly string m_Name;
        internal SceneData(string name) { m_Name = name; }
    }

    public struct Scene
    {
        internal readonly SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }

        public string name => m_Data?.m_Name;
        public int handle => m_Data?.m_Handle ?? 0;

        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            foreach (var go in Engine.AllGameObjects)
                if (go.transform.parent == null && go.m_Scene == m_Data && m_Data != null) list.Add(go);
            return list.ToArray();
        }

        public override bool Equals(object o) => o is Scene s && s.m_Data == m_Data;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> s_Registry = new Dictionary<string, Action>();
        internal static SceneData s_DontDestroy = new SceneData("DontDestroyOnLoad");
        internal static SceneData s_Active = new SceneData("");
        private static readonly List<(string name, AsyncOperation op)> s_Async = new List<(string, AsyncOperation)>();
        private static (string name, AsyncOperation op)? s_Pending;

        public static int sceneCount => 1;
        public static Scene GetActiveScene() => new Scene(s_Active);
        public static Scene GetSceneAt(int index) =>
            index == 0 ? new Scene(s_Active) : throw new ArgumentException("Invalid scene index " + index);

        internal static void Register(string name, Action build)
        {
            s_Registry[name] = build;
        }

        public static void LoadScene(string sceneName)
        {
            if (!Check(sceneName)) return;
            s_Pending = (sceneName, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Check(sceneName)) return null;
            var op = new AsyncOperation();
            s_Async.Add((sceneName, op));
            return op;
        }

        private static bool Check(string sceneName)
        {
            if (sceneName != null && s_Registry.ContainsKey(sceneName)) return true;
            Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        // Loading reaches 0.9 in two frames; the scene is built at the end of the frame once activation is allowed.
        internal static void ProgressAsyncLoads()
        {
            foreach (var entry in s_Async.ToArray())
            {
                entry.op.progress = Math.Min(0.9f, entry.op.progress + 0.45f);
                if (entry.op.progress >= 0.9f && entry.op.allowSceneActivation && s_Pending == null)
                {
                    s_Async.Remove(entry);
                    s_Pending = entry;
                }
            }
        }

        internal static void RunPendingLoad()
        {
            if (s_Pending == null) return;
            var (name, op) = s_Pending.Value;
            s_Pending = null;
            foreach (var go in Engine.AllGameObjects)
                if (!go.m_Destroyed && go.transform.parent == null && go.m_Scene != s_DontDestroy) Engine.DestroyNow(go);
            s_Active = new SceneData(name);
            Engine.s_Building = true;
            try { s_Registry[name](); }
            finally { Engine.s_Building = false; }
            foreach (var go in Engine.AllGameObjects)
                if (go.transform.parent == null && !go.m_Destroyed) Engine.RefreshTree(go);
            Time.timeSinceLevelLoad = 0f;
            op?.Complete();
        }

        internal static void Reset()
        {
            s_Async.Clear();
            s_Pending = null;
            s_Active = new SceneData("");
            s_DontDestroy = new SceneData("DontDestroyOnLoad");
        }
    }
}
