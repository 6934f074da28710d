// Stand-in for UnityEngine immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle, GUIContent): labels are recorded as text, buttons are clicked by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUISkin : ScriptableObject
    {
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUI
    {
        // Texts shown by OnGUI during the host's label collection.
        internal static List<string> FrameLabels = new List<string>();

        public static GUISkin skin;

        internal static void Record(string text) { FrameLabels.Add(text ?? ""); }

        // True once when the host has asked to click the button with this text.
        internal static bool Clicked(string text)
        {
            Record("[" + text + "]");
            if (EngineHost.ClickedGuiButton == null || EngineHost.ClickedGuiButton != text) { return false; }
            EngineHost.ClickedGuiButton = null;
            return true;
        }

        public static void Label(Rect position, string text) { Record(text); }
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { GUI.Record(text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
    }
}
