// Stand-in for the Unity engine's Instantiate: clones a hierarchy and its serialized fields, re-pointing references inside the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Assembly s_Stubs = typeof(Object).Assembly;
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                var copy = (Object)Inspector.New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.m_Name = original.name + "(Clone)";
                return copy;
            }

            var created = new List<GameObject>();
            var root = CloneTree(srcRoot, map, created);
            root.m_Name = srcRoot.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);

            var t = root.m_Transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            if (setPose)
            {
                t.position = position;
                t.rotation = rotation;
            }
            var scene = parent != null ? parent.gameObject.scene.m_Data : SceneManagement.SceneManager.s_Active;
            foreach (var go in created) Engine.Register(go, scene);
            Engine.RefreshTree(root);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<GameObject> created)
        {
            var go = new GameObject(src.name, true) { m_ActiveSelf = src.m_ActiveSelf, layer = src.layer, tag = src.tag };
            created.Add(go);
            map[src] = go;
            foreach (var c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                if (c is Transform st)
                {
                    var tt = (Transform)copy;
                    tt.m_LocalPosition = st.m_LocalPosition;
                    tt.m_LocalRotation = st.m_LocalRotation;
                    tt.m_LocalScale = st.m_LocalScale;
                    go.m_Components[0] = tt;
                    go.m_Transform = tt;
                }
                else go.m_Components.Add(copy);
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                map[c] = copy;
            }
            foreach (var child in src.m_Transform.m_Children)
            {
                var childCopy = CloneTree(child.m_GameObject, map, created);
                childCopy.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(childCopy.m_Transform);
            }
            return go;
        }

        // The engine's own base classes keep bookkeeping only; their state is copied above.
        private static bool IsEngineBase(Type t) =>
            t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ScriptableObject) || t == typeof(GameObject);

        private static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (var t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                bool stub = t.Assembly == s_Stubs;
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsLiteral) continue;
                    if (!stub && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !IsSerializable(f.FieldType))) continue;
                    f.SetValue(dst, Map(f.GetValue(src), map, depth));
                }
            }
        }

        // The serializer's rule for game fields: primitives, enums, strings, engine objects, serializable classes/structs, arrays and lists of them.
        private static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            var element = Inspector.ElementType(t);
            if (element != null) return Inspector.ElementType(element) == null && IsSerializable(element);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
            if (t.Assembly == s_Stubs) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        private static object Map(object value, Dictionary<object, object> map, int depth)
        {
            switch (value)
            {
                // A null value stays null in this stub; Unity's serializer does not keep null in a
                // field of a custom serializable class and gives the clone a new default instance
                // there instead.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var clone) ? clone : o;
                case string _: return value;
                case Delegate d: return Rebind(d, map);
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Map(a.GetValue(i), map, depth), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Map(item, map, depth));
                    return newList;
                case IDictionary dict:
                    var newDict = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry e in dict) newDict[Map(e.Key, map, depth)] = Map(e.Value, map, depth);
                    return newDict;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || (type.IsValueType && type.Assembly == s_Stubs)) return value;
            bool plain = type.Assembly == s_Stubs ? !type.IsValueType : IsSerializable(type);
            if (!plain || type.Assembly == typeof(object).Assembly) return value;
            if (depth >= 10) return null;
            var copy = Inspector.New(type);
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }

        private static Delegate Rebind(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (var part in d.GetInvocationList())
            {
                var single = part.Target is Object o && map.TryGetValue(o, out var clone)
                    ? Delegate.CreateDelegate(part.GetType(), clone, part.Method)
                    : part;
                result = Delegate.Combine(result, single);
            }
            return result;
        }
    }
}
