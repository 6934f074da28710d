// Stand-in for UnityEngine immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle, GUIContent): labels are recorded as text, buttons are clicked by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIContent
    {
        public string text;
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyle
    {
        public string name = "";
        public int fontSize;
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { name = other.name; fontSize = other.fontSize; }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle label = new GUIStyle { name = "label" };
        public GUIStyle button = new GUIStyle { name = "button" };
        public GUIStyle box = new GUIStyle { name = "box" };
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUI
    {
        // Texts shown by OnGUI during the host's label collection.
        internal static List<string> FrameLabels = new List<string>();

        public static GUISkin skin;
        public static Color color = Color.white;
        public static bool enabled = true;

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
        public static void Label(Rect position, string text, GUIStyle style) { Record(text); }
        public static void Label(Rect position, GUIContent content) { Record(content != null ? content.text : ""); }
        public static bool Button(Rect position, string text) { return Clicked(text); }
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { GUI.Record(text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record(text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void Space(float pixels) { }
    }
}
