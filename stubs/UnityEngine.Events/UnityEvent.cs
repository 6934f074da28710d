// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent with runtime and persistent (scene-wired) listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A call wired as a scene would: target object, method name and an optional constant argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>Not Unity's API: wires a persistent call as the editor would.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            if (m_PersistentCalls == null) m_PersistentCalls = new List<PersistentCall>();
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        /// <summary>Calls every persistent listener whose target is alive; eventArg is passed when the method takes one and no constant is set.</summary>
        protected void InvokePersistent(object[] eventArgs)
        {
            if (m_PersistentCalls == null) return;
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call == null || call.target == null || string.IsNullOrEmpty(call.methodName)) continue;
                object target = call.target;
                MethodInfo method;
                object[] args;
                // The constant is converted to the parameter type among primitives, strings and
                // enums. Unity's persistent calls store an argument of one fixed kind (object,
                // int, float, string or bool) and pass it without conversion.
                if (call.argument != null)
                {
                    method = FindMethod(target.GetType(), call.methodName, 1, call.argument.GetType());
                    args = method == null ? null : new[] { Convert(call.argument, method.GetParameters()[0].ParameterType) };
                }
                else
                {
                    // With no constant, the method is picked by whether a one-argument overload
                    // fits the event's argument, falling back to a parameterless one. Unity
                    // instead keeps the call mode chosen in the editor.
                    method = eventArgs.Length == 1 ? FindMethod(target.GetType(), call.methodName, 1, eventArgs[0] != null ? eventArgs[0].GetType() : null) : null;
                    args = eventArgs;
                    if (method == null)
                    {
                        method = FindMethod(target.GetType(), call.methodName, 0, null);
                        args = new object[0];
                    }
                }
                if (method == null)
                {
                    Debug.LogError(string.Format("UnityEvent: no method {0} on {1}", call.methodName, target.GetType().Name));
                    continue;
                }
                try
                {
                    method.Invoke(target, args);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        private static MethodInfo FindMethod(Type type, string name, int parameterCount, Type argumentType)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length != parameterCount) continue;
                    if (parameterCount == 1 && argumentType != null && !ps[0].ParameterType.IsAssignableFrom(argumentType) && !IsConvertible(argumentType, ps[0].ParameterType)) continue;
                    return m;
                }
            }
            return null;
        }

        private static bool IsConvertible(Type from, Type to)
        {
            return (from.IsPrimitive || from == typeof(string) || from.IsEnum) && (to.IsPrimitive || to == typeof(string) || to.IsEnum);
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, value);
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private List<UnityAction> m_Calls;

        public void AddListener(UnityAction call)
        {
            if (m_Calls == null) m_Calls = new List<UnityAction>();
            m_Calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            if (m_Calls != null) m_Calls.Clear();
        }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            if (m_Calls == null) return;
            foreach (UnityAction call in m_Calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] private List<UnityAction<T0>> m_Calls;

        public void AddListener(UnityAction<T0> call)
        {
            if (m_Calls == null) m_Calls = new List<UnityAction<T0>>();
            m_Calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            if (m_Calls != null) m_Calls.Clear();
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            if (m_Calls == null) return;
            foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0);
        }
    }
}
