// Stand-in for the Unity engine's player loop: object registry, life-cycle messages, the frame order, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Every active and enabled component implementing this is ticked once per frame, after Update and coroutines.</summary>
    internal interface IEngineTick
    {
        void EngineTick();
    }

    internal static class Engine
    {
        internal sealed class InvokeEntry
        {
            public MonoBehaviour Owner; public string Method; public float Time; public float Repeat;
            public InvokeEntry(MonoBehaviour owner, string method, float time, float repeat) { Owner = owner; Method = method; Time = time; Repeat = repeat; }
        }

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        internal static readonly List<(Object obj, float time)> s_PendingDestroy = new List<(Object, float)>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        /// <summary>True while a scene's build action runs: like a loaded scene, its objects get Awake/OnEnable only once all are in place.</summary>
        internal static bool s_Building;
        private static readonly Dictionary<(Type, string, Type), MethodInfo> s_Methods = new Dictionary<(Type, string, Type), MethodInfo>();

        /// <summary>Every live GameObject (loaded scenes and DontDestroyOnLoad), active or not; a snapshot.</summary>
        internal static IEnumerable<GameObject> AllGameObjects => s_Objects.ToArray();

        internal static void Register(GameObject go, SceneData scene)
        {
            go.m_Registered = true;
            if (go.m_Transform.m_Parent == null) go.m_Scene = scene;
            s_Objects.Add(go);
        }

        #region Messages
        internal static MethodInfo FindMethod(Type type, string name, Type argType, bool oneArg)
        {
            var key = (type, name, oneArg ? argType ?? typeof(object) : null);
            if (s_Methods.TryGetValue(key, out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == (oneArg ? 1 : 0) && !m.IsGenericMethodDefinition
                        && (!oneArg || argType == null || m.GetParameters()[0].ParameterType.IsAssignableFrom(argType)))
                    { found = m; break; }
            s_Methods[key] = found;
            return found;
        }

        /// <summary>Calls a message by name; an exception is logged and the frame goes on. Returns false if there is no such method.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool oneArg = false)
        {
            var m = FindMethod(mb.GetType(), name, arg?.GetType(), oneArg);
            if (m == null && oneArg) m = FindMethod(mb.GetType(), name, null, false);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null);
                if (result is IEnumerator routine && mb.m_GameObject.activeInHierarchy) mb.StartCoroutine(routine);
            }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        internal static void SendMessageToBehaviours(GameObject go, string method, object arg)
        {
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Call(mb, method, arg, arg != null);
        }
        #endregion

        #region Life cycle
        /// <summary>Brings one component to the state its object and enabled flag ask for: Awake, OnEnable / OnDisable.</summary>
        internal static void Refresh(Component c)
        {
            if (s_Building) return;
            var go = c.m_GameObject;
            if (go == null || !go.m_Registered || c.m_Destroyed) return;
            var mb = c as MonoBehaviour;
            if (mb != null && !mb.m_Awoken && go.activeInHierarchy && !c.m_Destroying)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
            }
            bool want = go.activeInHierarchy && !c.m_Destroying && !c.m_Destroyed && (!(c is Behaviour b) || b.m_Enabled);
            if (want == c.m_EngineEnabled) return;
            c.m_EngineEnabled = want;
            if (want)
            {
                try { c.OnEngineEnable(); } catch (Exception e) { Debug.LogException(e); }
                if (mb == null) return;
                Call(mb, "OnEnable");
                if (!mb.m_Started && !mb.m_StartQueued) { mb.m_StartQueued = true; s_PendingStart.Add(mb); }
            }
            else
            {
                try { c.OnEngineDisable(); } catch (Exception e) { Debug.LogException(e); }
                if (mb == null) return;
                Call(mb, "OnDisable");
                if (!go.activeInHierarchy || c.m_Destroying) mb.StopAllCoroutines();
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray()) Refresh(c);
            foreach (var child in go.m_Transform.m_Children.ToArray()) RefreshTree(child.m_GameObject);
        }

        /// <summary>
        /// Destroying an object that is neither a GameObject nor a Component, such as a
        /// ScriptableObject, only marks it destroyed here; Unity also sends a ScriptableObject
        /// OnDisable and OnDestroy.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (var g in tree) g.m_Destroying = true;
                RefreshTree(go);
                foreach (var g in tree)
                    foreach (var c in g.m_Components.ToArray()) FinishComponent(c);
                foreach (var g in tree) { g.m_Destroyed = true; s_Objects.Remove(g); }
                var parent = go.m_Transform.m_Parent;
                if (parent != null) parent.m_Children.Remove(go.m_Transform);
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead.");
            else if (obj is Component comp)
            {
                comp.m_Destroying = true;
                Refresh(comp);
                FinishComponent(comp);
                comp.m_GameObject.m_Components.Remove(comp);
            }
            else obj.m_Destroyed = true;
        }

        private static void FinishComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                s_Invokes.RemoveAll(e => ReferenceEquals(e.Owner, mb));
                if (mb.m_Awoken) Call(mb, "OnDestroy");
            }
            try { c.OnEngineDestroy(); } catch (Exception e) { Debug.LogException(e); }
            c.m_Destroyed = true;
        }

        private static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var child in go.m_Transform.m_Children) CollectTree(child.m_GameObject, into);
        }
        #endregion

        #region Component search
        internal static List<T> Collect<T>(GameObject go, bool children, bool parents, bool includeInactive)
        {
            var list = new List<T>();
            foreach (var c in Collect(go, typeof(T), children, parents, includeInactive)) list.Add((T)(object)c);
            return list;
        }

        internal static List<Component> Collect(GameObject go, Type type, bool children, bool parents, bool includeInactive)
        {
            var list = new List<Component>();
            if (parents)
                for (var t = go.m_Transform; t != null; t = t.m_Parent) AddFrom(t.m_GameObject, type, includeInactive, list);
            else if (children)
                CollectChildren(go, type, includeInactive, list);
            else
                AddFrom(go, type, true, list);
            return list;
        }

        private static void CollectChildren(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            AddFrom(go, type, includeInactive, list);
            foreach (var child in go.m_Transform.m_Children) CollectChildren(child.m_GameObject, type, includeInactive, list);
        }

        private static void AddFrom(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) list.Add(c);
        }
        #endregion

        #region Frame
        internal static void RunFrame(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            SceneManager.ProgressAsyncLoads();

            while (s_PendingStart.Count > 0)
            {
                var batch = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (var mb in batch)
                {
                    mb.m_StartQueued = false;
                    if (mb.m_Destroyed || mb.m_Started || !mb.m_EngineEnabled) continue;
                    mb.m_Started = true;
                    Call(mb, "Start");
                }
            }

            // FixedUpdate and the physics step run once per frame whenever deltaTime is positive,
            // with fixedDeltaTime overwritten by that frame's delta; Unity runs them on its own
            // fixed timestep, zero or several times a frame, and leaves fixedDeltaTime as the
            // project sets it.
            if (Time.deltaTime > 0f)
            {
                Time.fixedDeltaTime = Time.deltaTime;
                SendToAll("FixedUpdate");
                Physics.Simulate();
            }
            SendToAll("Update");
            RunCoroutines();
            RunInvokes();
            foreach (var go in AllGameObjects)
                foreach (var c in go.m_Components.ToArray())
                    if (c is IEngineTick tick && c.m_EngineEnabled && !c.m_Destroyed)
                        try { tick.EngineTick(); } catch (Exception e) { Debug.LogException(e); }
            foreach (var go in AllGameObjects)
                if (go.GetComponent<Animator>() is Animator animator && animator.m_EngineEnabled) SendMessageToBehaviours(go, "OnAnimatorIK", 0);
            SendToAll("LateUpdate");

            foreach (var entry in s_PendingDestroy.ToArray())
                if (entry.time <= Time.time)
                {
                    s_PendingDestroy.Remove(entry);
                    DestroyNow(entry.obj);
                }
            SceneManager.RunPendingLoad();
        }

        /// <summary>Calls a message on every started, active and enabled MonoBehaviour that has it.</summary>
        internal static void SendToAll(string message)
        {
            var targets = new List<MonoBehaviour>();
            foreach (var go in s_Objects)
                if (go.activeInHierarchy)
                    foreach (var c in go.m_Components)
                        if (c is MonoBehaviour mb && mb.m_Started && FindMethod(mb.GetType(), message, null, false) != null) targets.Add(mb);
            foreach (var mb in targets)
                if (mb.m_EngineEnabled && !mb.m_Destroyed) Call(mb, message);
        }

        private static void RunCoroutines()
        {
            foreach (var c in s_Coroutines.ToArray())
                if (!c.m_Done && c.IsReady()) c.Step();
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        private static void RunInvokes()
        {
            foreach (var e in s_Invokes.ToArray())
            {
                if (e.Time > Time.time || !s_Invokes.Contains(e)) continue;
                if (e.Repeat > 0f) e.Time += e.Repeat; else s_Invokes.Remove(e);
                if (!e.Owner.m_Destroyed && !Call(e.Owner, e.Method))
                    Debug.LogError($"Trying to Invoke method: {e.Owner.GetType().Name}.{e.Method} couldn't be called.");
            }
        }

        internal static void ResetAll()
        {
            foreach (var go in s_Objects.ToArray())
                if (go.m_Transform.m_Parent == null) DestroyNow(go);
            s_Objects.Clear();
            s_PendingStart.Clear();
            s_PendingDestroy.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
        }
        #endregion
    }
}
