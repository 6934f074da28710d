// Stand-in for UnityEngine.Input, KeyCode, Touch and TouchPhase (Unity engine): state fed by EngineHost between frames.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11
    }

    public static class Input
    {
        // Held state asked for by the host, the state of the current frame and of the previous one.
        internal static readonly Dictionary<string, bool> s_Requested = new Dictionary<string, bool>();
        internal static readonly HashSet<string> s_Pulses = new HashSet<string>();
        private static readonly HashSet<string> s_Held = new HashSet<string>();
        private static readonly HashSet<string> s_Previous = new HashSet<string>();
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        internal static Touch[] s_Touches = new Touch[0];

        internal static void BeginFrame()
        {
            s_Previous.Clear();
            s_Previous.UnionWith(s_Held);
            s_Held.Clear();
            foreach (var pair in s_Requested)
                if (pair.Value) s_Held.Add(pair.Key);
            foreach (var name in s_Pulses) s_Requested[name] = false;
            s_Pulses.Clear();
        }

        internal static void Reset()
        {
            s_Requested.Clear(); s_Pulses.Clear(); s_Held.Clear(); s_Previous.Clear(); s_Axes.Clear();
            s_Touches = new Touch[0];
        }

        internal static string Key(KeyCode key) => "key:" + key;

        public static bool GetButtonDown(string buttonName) => s_Held.Contains(buttonName) && !s_Previous.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !s_Held.Contains(buttonName) && s_Previous.Contains(buttonName);
        public static bool GetKeyUp(KeyCode key) => GetButtonUp(Key(key));
        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        public static int touchCount => s_Touches.Length;
        public static Touch GetTouch(int index) => s_Touches[index];
        public static string[] GetJoystickNames() => (string[])EngineHost.JoystickNames.Clone();
    }
}
