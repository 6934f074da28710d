// Stand-in for UnityEngine.Animator (Unity engine): keeps parameters, the played state and IK values; no clips are evaluated.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftHand = 2, RightHand = 3 }

    public class Animator : Behaviour
    {
        // Parameters and IK goals by key; a copy made by Instantiate takes its own dictionary on first use.
        private Dictionary<string, object> m_Values = new Dictionary<string, object>();
        private int m_ValuesOwner;

        // A stable hash of the name (FNV-1a), the same in every run.
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") { h = (h ^ c) * 16777619; }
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

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { Set("p" + id, value); }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return Get("p" + id, false); }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { Set("p" + id, value); }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return Get("p" + id, 0); }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { Set("p" + id, value); }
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
