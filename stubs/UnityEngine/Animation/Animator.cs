// Stand-in for UnityEngine.Animator (Unity engine): keeps parameters and IK values; no clips or states are evaluated.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftHand = 2, RightHand = 3 }

    public class Animator : Behaviour
    {
        // Parameters and IK goals by key; a copy made by Instantiate takes its own dictionary on first use.
        private Dictionary<string, object> m_Values = new Dictionary<string, object>();
        private int m_ValuesOwner;

        // The names that StringToHash was given, for the host's screen dump.
        private static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();

        // A stable hash of the name (FNV-1a), the same in every run.
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") { h = (h ^ c) * 16777619; }
                s_Names[(int)h] = name;
                return (int)h;
            }
        }

        private Dictionary<string, object> Values
        {
            get
            {
                if (m_ValuesOwner != GetInstanceID())
                {
                    m_ValuesOwner = GetInstanceID();
                    m_Values = new Dictionary<string, object>(m_Values);
                }
                return m_Values;
            }
        }

        private T Get<T>(string key, T fallback)
        {
            return Values.TryGetValue(key, out object v) && v is T t ? t : fallback;
        }

        private void Set(string key, object value) { Values[key] = value; }

        // A parameter; one that is set (true, non-zero) is also kept under "e" until the host shows it.
        private void SetParameter(int id, object value)
        {
            Set("p" + id, value);
            if (IsSet(value)) { Set("ep" + id, value); }
        }

        private static bool IsSet(object value) { return value is bool b ? b : value is int i ? i != 0 : (float)value != 0f; }

        /// <summary>
        /// For the host's screen dump: the parameters set now (true bools by name, non-zero numbers
        /// as name=value), and those set since the last call but no longer, marked "(earlier)".
        /// </summary>
        public List<string> TakeSetParameters()
        {
            var shown = new List<string>();
            foreach (string key in Values.Keys.Where(k => k[0] == 'p').ToList())
            {
                bool now = IsSet(Values[key]);
                if (!now && !Values.ContainsKey("e" + key)) { continue; }
                object value = now ? Values[key] : Values["e" + key];
                string name = s_Names.TryGetValue(int.Parse(key.Substring(1)), out string n) ? n : key.Substring(1);
                shown.Add((value is bool ? name : string.Format(CultureInfo.InvariantCulture, "{0}={1:0.##}", name, value)) + (now ? "" : " (earlier)"));
                Values.Remove("e" + key);
            }
            return shown;
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { SetParameter(id, value); }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return Get("p" + id, false); }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { SetParameter(id, value); }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return Get("p" + id, 0); }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { SetParameter(id, value); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return Get("p" + id, 0f); }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
        }

        public void SetLookAtPosition(Vector3 lookAtPosition) { }
        public void SetLookAtWeight(float weight) { }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { Set("ikp" + goal, goalPosition); }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { Set("ikpw" + goal, value); }
    }
}
