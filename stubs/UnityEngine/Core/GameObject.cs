// Stand-in for UnityEngine.GameObject (Unity engine): active state, tags, layers, components and the finders.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_Destroying;
        internal bool m_Registered;
        internal SceneData m_Scene;
        private string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            Engine.Register(this, SceneManager.s_Active);
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool unregistered)
        {
            m_Name = name ?? "";
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
        }

        public Transform transform => m_Transform;
        public int layer { get; set; }
        /// <summary>
        /// Any tag string is stored here, and null becomes Untagged; Unity instead throws for a tag
        /// that is not defined in the Tag Manager.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
        public bool CompareTag(string tag) => m_Tag == tag;
        public Scene scene => new Scene(transform.root.gameObject.m_Scene);

        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy =>
            m_ActiveSelf && !m_Destroying && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // A destroyed object is silently ignored in this stub, unlike Unity, which throws when
            // a destroyed object is used.
            if (m_ActiveSelf == value || m_Destroyed) return;
            m_ActiveSelf = value;
            Engine.RefreshTree(this);
        }

        #region Components
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && typeof(Component).IsAssignableFrom(t) && GetComponent(t) == null) AddComponent(t);

            if (typeof(Transform).IsAssignableFrom(type))
                return type.IsInstanceOfType(m_Transform) ? m_Transform : ReplaceTransform(type);

            // DisallowMultipleComponent is not checked here, unlike Unity, which refuses a second
            // such component and returns null.
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (m_Registered) Engine.Refresh(c);
            return c;
        }

        // A RectTransform takes the place of the plain Transform, keeping pose, parent and children.
        private Transform ReplaceTransform(Type type)
        {
            var old = m_Transform;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.m_GameObject = this;
            t.m_LocalPosition = old.m_LocalPosition;
            t.m_LocalRotation = old.m_LocalRotation;
            t.m_LocalScale = old.m_LocalScale;
            t.m_Parent = old.m_Parent;
            t.m_Children.AddRange(old.m_Children);
            foreach (var child in t.m_Children) child.m_Parent = t;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
            m_Components[0] = t;
            m_Transform = t;
            old.m_Destroyed = true;
            if (m_Registered) Engine.Refresh(t);
            return t;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() => Engine.Collect<T>(this, false, false, true).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var l = Engine.Collect<T>(this, true, false, includeInactive);
            return l.Count > 0 ? l[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Engine.Collect<T>(this, true, false, includeInactive).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(Engine.Collect<T>(this, true, false, includeInactive)); }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            var l = Engine.Collect<T>(this, false, true, includeInactive);
            return l.Count > 0 ? l[0] : default;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => Engine.Collect<T>(this, false, true, includeInactive).ToArray();
        #endregion

        #region Finders (active objects only)
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains('/'))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (var go in Engine.AllGameObjects)
                {
                    if (go.transform.parent != null || go.name != rootName || !go.activeInHierarchy) continue;
                    var t = slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var go in Engine.AllGameObjects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            var all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
        /// <summary>
        /// An undefined tag gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in Engine.AllGameObjects)
                if (go.m_Tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
        #endregion
    }
}
