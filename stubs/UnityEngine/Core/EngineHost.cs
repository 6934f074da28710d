// Host-facing entry of the engine stand-in (not Unity's API): runs frames, registers scenes, feeds input, collects IMGUI labels.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static TextWriter Output { get; set; } = Console.Out;
        public static bool QuitRequested { get; set; }
        public static bool IsMobilePlatform { get; set; }
        public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.English;
        public static string[] JoystickNames { get; set; } = new string[0];
        /// <summary>Text of the IMGUI button that the host clicks; GUILayout.Button reads and clears it.</summary>
        public static string ClickedGuiButton;

        /// <summary>Destroys every object and resets time, input, cursor, the settings read and the quit flag; registered scenes are kept.</summary>
        public static void Reset()
        {
            Engine.ResetAll();
            SceneManager.Reset();
            Resources.Reset();
            Time.Reset();
            Input.Reset();
            Cursor.Reset();
            PlayerPrefs.Reset();
            QuitRequested = false;
            IsMobilePlatform = false;
            SystemLanguage = SystemLanguage.English;
            JoystickNames = new string[0];
            ClickedGuiButton = null;
        }

        public static void RegisterScene(string name, Action build) => SceneManager.Register(name, build);

        /// <summary>One frame: input, async loads, Starts, FixedUpdate, physics, Update, coroutines and Invokes, ticks, LateUpdate, Destroys, scene load.</summary>
        public static void Frame(float dt = 1f / 30f) => Engine.RunFrame(dt);

        #region Input feed
        public static void SetButton(string name, bool down) => Input.s_Requested[name] = down;

        public static void PressButton(string name)
        {
            Input.s_Requested[name] = true;
            Input.s_Pulses.Add(name);
        }

        public static void SetAxis(string name, float value) => Input.s_Axes[name] = value;
        public static void PressKey(KeyCode key) => PressButton(Input.Key(key));
        public static void SetTouches(params Touch[] touches) => Input.s_Touches = touches ?? new Touch[0];
        #endregion

        /// <summary>Calls OnGUI on every active enabled MonoBehaviour and returns the labels it drew.</summary>
        public static List<string> CollectGuiLabels()
        {
            GUI.FrameLabels.Clear();
            foreach (var go in Engine.AllGameObjects)
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Engine.Call(mb, "OnGUI");
            return new List<string>(GUI.FrameLabels);
        }
    }
}
