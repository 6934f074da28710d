// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes registered by name and built in code, loaded at the end of a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        private static int s_NextHandle;
        internal readonly int m_Handle = ++s_NextHandle;
        internal readonly string m_Name;
        internal readonly int m_BuildIndex;
        internal bool m_Loaded = true;
        internal SceneData(string name, int buildIndex) { m_Name = name; m_BuildIndex = buildIndex; }
    }

    public struct Scene
    {
        internal readonly SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }

        public string name => m_Data?.m_Name;
        public int buildIndex => m_Data?.m_BuildIndex ?? -1;
        public int handle => m_Data?.m_Handle ?? 0;
        public bool isLoaded => m_Data != null && m_Data.m_Loaded;
        public bool IsValid() => m_Data != null;
        public int rootCount => GetRootGameObjects().Length;

        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            foreach (var go in Engine.AllGameObjects)
                if (go.transform.parent == null && go.m_Scene == m_Data && m_Data != null) list.Add(go);
            return list.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a.m_Data == b.m_Data;
        public static bool operator !=(Scene a, Scene b) => a.m_Data != b.m_Data;
        public override bool Equals(object o) => o is Scene s && s.m_Data == m_Data;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> s_Registry = new Dictionary<string, Action>();
        private static readonly List<string> s_Order = new List<string>();
        internal static SceneData s_DontDestroy = new SceneData("DontDestroyOnLoad", -1);
        internal static SceneData s_Active = new SceneData("", -1);
        private static readonly List<(string name, AsyncOperation op)> s_Async = new List<(string, AsyncOperation)>();
        private static (string name, AsyncOperation op)? s_Pending;

        public static int sceneCount => 1;
        public static Scene GetActiveScene() => new Scene(s_Active);
        public static Scene GetSceneAt(int index) =>
            index == 0 ? new Scene(s_Active) : throw new ArgumentException("Invalid scene index " + index);
        public static Scene GetSceneByName(string name) => s_Active.m_Name == name ? new Scene(s_Active) : default;

        internal static void Register(string name, Action build)
        {
            if (!s_Order.Contains(name)) s_Order.Add(name);
            s_Registry[name] = build;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameAt(sceneBuildIndex));
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!Check(sceneName)) return;
            s_Pending = (sceneName, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(NameAt(sceneBuildIndex));
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Check(sceneName)) return null;
            var op = new AsyncOperation();
            s_Async.Add((sceneName, op));
            return op;
        }

        private static string NameAt(int index) => index >= 0 && index < s_Order.Count ? s_Order[index] : "#" + index;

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
            s_Active.m_Loaded = false;
            s_Active = new SceneData(name, s_Order.IndexOf(name));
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
            s_Active.m_Loaded = false;
            s_Active = new SceneData("", -1);
            s_DontDestroy = new SceneData("DontDestroyOnLoad", -1);
        }
    }
}
