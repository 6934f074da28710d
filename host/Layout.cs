using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// What the editor does for a scene: creates objects under their parents, fills serialized
    /// fields (Inspector.Set) and wires UI events as persistent calls.
    /// </summary>
    public static class Layout
    {
        public static GameObject Object(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Object(name, parent).AddComponent<T>();
        }

        /// <summary>
        /// An object that only instances are made of: it waits under the scene's inactive "Prefabs"
        /// holder, so it gets no messages itself while its clones are active.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            if (s_Prefabs == null)
            {
                s_Prefabs = new GameObject("Prefabs");
                s_Prefabs.SetActive(false);
            }
            return Object(name, s_Prefabs.transform);
        }

        private static GameObject s_Prefabs;

        public static Text Label(string name, Transform parent, string text)
        {
            Text label = Add<Text>(name, parent);
            label.text = text;
            return label;
        }

        /// <summary>A button with its caption, calling method on target when clicked.</summary>
        public static Button Button(string name, Transform parent, string caption, UnityEngine.Object target, string method, object argument = null)
        {
            Button button = Add<Button>(name, parent);
            Label("Text", button.transform, caption);
            if (target != null)
            {
                button.onClick.AddPersistentListener(target, method, argument);
            }
            return button;
        }

        public static Toggle Toggle(string name, Transform parent, string caption)
        {
            Toggle toggle = Add<Toggle>(name, parent);
            Label("Label", toggle.transform, caption);
            return toggle;
        }

        public static Slider Slider(string name, Transform parent, float min, float max)
        {
            Slider slider = Add<Slider>(name, parent);
            slider.minValue = min;
            slider.maxValue = max;
            return slider;
        }

        /// <summary>A silent placeholder for a missing sound.</summary>
        public static AudioClip Sound(string name, float seconds = 1f)
        {
            return AudioClip.Create(name, Mathf.Max(1, (int)(seconds * 8000)), 1, 8000, false);
        }
    }
}
