/*
 * Runs the game headlessly from text commands. The constructor resets EngineHost, sets the
 * platform and joysticks from the flavour, registers the scenes, loads a start scene and runs two
 * frames. Execute splits each line into a verb and an argument, then either injects input
 * (buttons, axes, keys, touches, pointer events) or calls Show, which renders the scene, the
 * camera's view, the playing sounds and the GUI labels as text. Most commands advance one frame of
 * FrameTime, and wait advances many. Commands reach objects by name through ActiveObjects, a
 * depth-first walk of the active hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ProBuilder2.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The device the player has: it decides the platform and the joysticks the game sees.</summary>
    public enum Flavour { KeyboardMouse, Touch, Gamepad }

    /// <summary>
    /// One run of the game: sets the device up, registers the scenes, loads the first scene of the
    /// flavour and carries out the host's commands, running frames of 1/30 s.
    /// </summary>
    public sealed class Session
    {
        /// <summary>
        /// At 30 frames per second, "wait 1" runs 30 frames.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        private readonly TextWriter m_Output;

        public Session(Flavour flavour, string scene = null, TextWriter output = null)
        {
            // With no writer given, output is discarded.
            m_Output = output ?? TextWriter.Null;
            EngineHost.Reset();
            EngineHost.Output = m_Output;
            EngineHost.IsMobilePlatform = flavour == Flavour.Touch;
            // Only the Gamepad flavour reports a joystick; the other flavours report an empty
            // list.
            EngineHost.JoystickNames = flavour == Flavour.Gamepad ? new[] { "Nintendo Pro Controller" } : new string[0];
            Scenes.RegisterAll();
            // An explicit scene overrides the flavour's default: NintendoStartScene for Gamepad,
            // StartScreen for the others.
            SceneManager.LoadScene(scene ?? (flavour == Flavour.Gamepad ? Scenes.NintendoStartScene : Scenes.StartScreen));
            Frame();
            Frame();
        }

        /// <summary>Runs one command line; false once the program should end.</summary>
        public bool Execute(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                // A blank line does nothing and only reports whether a quit was requested.
                return !EngineHost.QuitRequested;
            }
            string argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            switch (parts[0])
            {
                case "wait": Wait(Number(argument)); break;
                case "press": EngineHost.PressButton(argument); Frame(); break;
                case "hold": Hold(argument, true); break;
                case "release": Hold(argument, false); break;
                case "touch": Drag(argument); break;
                case "axis":
                    // The number follows the last space, so axis names may contain spaces: "Mouse
                    // X 0.5" gives "Mouse X" and 0.5. An argument without a space makes Substring
                    // throw. This command runs no frame.
                    int space = argument.LastIndexOf(' ');
                    EngineHost.SetAxis(argument.Substring(0, space), Number(argument.Substring(space + 1)));
                    break;
                // Key names are matched case-insensitively, so "space" gives KeyCode.Space. An
                // unknown name throws.
                case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), argument, true)); Frame(); break;
                case "click": Click(argument); break;
                case "set": SetValue(argument); break;
                case "show": m_Output.Write(Show()); break;
                // quit ends the session at once, without running a frame.
                case "quit": return false;
                default: m_Output.WriteLine("unknown command: " + parts[0]); break;
            }
            return !EngineHost.QuitRequested;
        }

        public void Wait(float seconds)
        {
            // The frame count is rounded: 0.5 s gives 15 frames, and 0.01 s gives none. The loop
            // stops early once a quit is requested.
            for (int frames = Mathf.RoundToInt(seconds / FrameTime); frames > 0 && !EngineHost.QuitRequested; frames--)
            {
                Frame();
            }
        }

        public void Frame()
        {
            EngineHost.Frame(FrameTime);
        }

        /// <summary>Clicks the active UI object of that name as a pointer would: down, up, click.</summary>
        public void Click(string name)
        {
            // Only an object carrying some event handler qualifies, so a plain Text with the same
            // name is skipped.
            GameObject target = ActiveObjects().FirstOrDefault(go => go.name == name &&
                go.GetComponent<IEventSystemHandler>() != null);
            if (target == null)
            {
                // No UI object: an IMGUI button of that text.
                EngineHost.ClickedGuiButton = name;
                EngineHost.CollectGuiLabels();
                Frame();
                return;
            }
            var data = new PointerEventData(EventSystem.current);
            // The handlers are called directly, in the order down, up, click. They are called on
            // the target alone, with no bubbling to parents, and the pointer data carries no
            // position.
            foreach (var handler in target.GetComponents<IPointerDownHandler>()) handler.OnPointerDown(data);
            foreach (var handler in target.GetComponents<IPointerUpHandler>()) handler.OnPointerUp(data);
            foreach (var handler in target.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(data);
            Frame();
        }

        /// <summary>
        /// Pointer down (or up) on the active UI object of that name, handled by it or its parents
        /// as under a pointer; with no such object, holds (or lets go of) the input button.
        /// </summary>
        private static void Hold(string name, bool down)
        {
            // Unlike Click, this search climbs to parents: it takes the first named object whose
            // own or a parent's IPointerDownHandler exists. Hold runs no frame, so hold and
            // release take effect on the next command that advances time.
            var target = ActiveObjects().Where(go => go.name == name)
                .Select(go => go.GetComponentInParent<IPointerDownHandler>() as Component).FirstOrDefault(c => c != null);
            if (target == null)
            {
                EngineHost.SetButton(name, down);
                return;
            }
            var data = new PointerEventData(EventSystem.current);
            if (down) foreach (var handler in target.GetComponents<IPointerDownHandler>()) handler.OnPointerDown(data);
            else foreach (var handler in target.GetComponents<IPointerUpHandler>()) handler.OnPointerUp(data);
        }

        /// <summary>One touch moving for one frame: at screen X Y, by DX DY pixels; then it ends.</summary>
        private void Drag(string argument)
        {
            // The command needs four numbers, X Y DX DY. For example, "touch 900 300 -20 0" moves
            // a touch at (900, 300) 20 px left. InputController's touch look only counts touches
            // on the right half of the screen.
            float[] n = argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(Number).ToArray();
            EngineHost.SetTouches(new Touch { position = new Vector2(n[0], n[1]), deltaPosition = new Vector2(n[2], n[3]), phase = TouchPhase.Moved });
            Frame();
            // Clearing the touches after the frame makes every drag last exactly one frame.
            EngineHost.SetTouches();
        }

        private void SetValue(string argument)
        {
            // The argument is parsed like the axis command. The value goes to every active object
            // of that name; a Dropdown gets it truncated, so 2.7 becomes 2.
            int space = argument.LastIndexOf(' ');
            string name = argument.Substring(0, space);
            float value = Number(argument.Substring(space + 1));
            foreach (GameObject go in ActiveObjects().Where(go => go.name == name))
            {
                Slider slider = go.GetComponent<Slider>();
                if (slider != null) slider.value = value;
                Dropdown dropdown = go.GetComponent<Dropdown>();
                if (dropdown != null) dropdown.value = (int)value;
            }
            Frame();
        }

        /// <summary>The screen as text.</summary>
        public string Show()
        {
            var text = new System.Text.StringBuilder();
            text.AppendLine("scene: " + SceneManager.GetActiveScene().name);
            foreach (GameObject go in ActiveObjects())
            {
                string line = Describe(go);
                if (line != null) text.AppendLine("  " + line);
            }
            // "-" is printed when nothing is selected or there is no EventSystem.
            GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            text.AppendLine("selected: " + (selected != null ? selected.name : "-"));
            Camera camera = Camera.main;
            if (camera != null)
            {
                var seen = camera.VisibleObjects();
                // Distances are shown in metres with one decimal.
                text.AppendLine("camera sees: " + string.Join(", ", seen
                    .Select(s => string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.0} m)", s.Item1.name, s.Item2))));
                foreach (var s in seen)
                {
                    List<string> looks = Looks(s.Item1);
                    if (looks.Count > 0) text.AppendLine("  " + s.Item1.name + ": " + string.Join("; ", looks));
                }
                List<string> moves = CameraMoves(camera);
                if (moves.Count > 0) text.AppendLine("camera: " + string.Join("; ", moves));
            }
            text.AppendLine("sounds: " + string.Join(", ", AudioSource.Playing.Select(p => string.Format(CultureInfo.InvariantCulture, "{0} ({1}, volume {2:0.##})", p.Item2, p.Item1.name, p.Item1.volume))));
            List<string> labels = EngineHost.CollectGuiLabels();
            if (labels.Count > 0) text.AppendLine("labels: " + string.Join(" | ", labels));
            return text.ToString();
        }

        /// <summary>
        /// The first matching component wins, checked in order: Toggle, Slider, Dropdown, Button,
        /// Text, Image. Anything else returns null, and Show skips it.
        /// </summary>
        private static string Describe(GameObject go)
        {
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null) return string.Format("Toggle {0} [{1}]", go.name, toggle.isOn ? "x" : " ");
            Slider slider = go.GetComponent<Slider>();
            if (slider != null) return string.Format(CultureInfo.InvariantCulture, "Slider {0} = {1:0.##}", go.name, slider.value);
            Dropdown dropdown = go.GetComponent<Dropdown>();
            if (dropdown != null)
            {
                return string.Format("Dropdown {0} = \"{1}\" of [{2}]", go.name,
                    dropdown.options.Count > dropdown.value && dropdown.value >= 0 ? dropdown.options[dropdown.value].text : "",
                    string.Join(", ", dropdown.options.Select(o => o.text)));
            }
            Button button = go.GetComponent<Button>();
            if (button != null)
            {
                Text caption = go.GetComponentInChildren<Text>();
                return "Button " + go.name + (caption != null ? " \"" + caption.text + "\"" : "") + (button.interactable ? "" : " (disabled)");
            }
            Text label = go.GetComponent<Text>();
            // Texts inside a Selectable are skipped, so button captions aren't printed twice.
            // Empty and invisible texts are skipped, and newlines are escaped so each entry stays
            // on one line.
            if (label != null && go.GetComponentInParent<Selectable>() == null && !string.IsNullOrEmpty(label.text) && Visible(label)) return string.Format("Text {0}: \"{1}\"", go.name, label.text.Replace("\n", "\\n").Replace("\r", ""));
            Image image = go.GetComponent<Image>();
            // An Image is listed only while it is partly filled and visible.
            if (image != null && image.fillAmount < 1f && Visible(image)) return string.Format(CultureInfo.InvariantCulture, "Image {0} fill {1:0.##}", go.name, image.fillAmount);
            return null;
        }

        /// <summary>
        /// What differs from a seen object's resting look: its facing (up is a positive pitch), a scale
        /// other than 1, a colour other than its material's (a pb_Object's coloured faces), and the
        /// parameters set on the animators it and its children carry.
        /// </summary>
        private static List<string> Looks(GameObject go)
        {
            var looks = new List<string>();
            Transform t = go.transform;
            // Facing is reported once forward is at least 0.5° off world forward. Pitch is negated
            // so that up is positive: eulerAngles.x 350 gives DeltaAngle -10, which prints as
            // pitch 10. The "0;-0;0" format prints -0.3 as 0, not -0.
            if (Vector3.Angle(t.forward, Vector3.forward) >= 0.5f)
            {
                looks.Add(string.Format(CultureInfo.InvariantCulture, "facing yaw {0:0;-0;0} pitch {1:0;-0;0}",
                    Mathf.DeltaAngle(0f, t.eulerAngles.y), -Mathf.DeltaAngle(0f, t.eulerAngles.x)));
            }
            if (t.localScale != Vector3.one) looks.Add("scale " + t.localScale);
            Renderer renderer = go.GetComponent<Renderer>();
            if (renderer.sharedMaterial != null && renderer.sharedMaterial.color != renderer.materialColor) looks.Add("colour " + renderer.sharedMaterial.color);
            pb_Object pb = go.GetComponent<pb_Object>();
            if (pb != null)
            {
                // Face indices are kept, and only non-white faces are listed.
                looks.AddRange(pb.faces.Select((face, i) => face.color == Color.white ? null : "face " + i + " colour " + face.color).Where(face => face != null));
            }
            AddAnimators(looks, go);
            return looks;
        }

        /// <summary>
        /// The main camera's own changes: its offset and tilt from its resting pose (head bob, shake),
        /// and the animators of the camera and of the body it sits in (the player's first-person animation).
        /// </summary>
        private static List<string> CameraMoves(Camera camera)
        {
            var moves = new List<string>();
            // Offsets under 5 mm and tilts under 0.5° are ignored.
            if (camera.offsetFromRest.magnitude >= 0.005f) moves.Add("offset " + camera.offsetFromRest);
            if (camera.tiltFromRest >= 0.5f) moves.Add(string.Format(CultureInfo.InvariantCulture, "tilt {0:0}", camera.tiltFromRest));
            // When the camera sits inside a CharacterController, that body's animators are read;
            // otherwise the camera's own animators are read.
            CharacterController body = camera.GetComponentInParent<CharacterController>();
            AddAnimators(moves, body != null ? body.gameObject : camera.gameObject);
            return moves;
        }

        private static void AddAnimators(List<string> looks, GameObject go)
        {
            // Only enabled animators are read.
            List<string> parameters = go.GetComponentsInChildren<Animator>().Where(a => a.enabled).SelectMany(a => a.TakeSetParameters()).ToList();
            if (parameters.Count > 0) looks.Add("animator " + string.Join(", ", parameters));
        }

        private static bool Visible(Graphic graphic)
        {
            // The alphas multiply: a colour alpha of 0.5, a renderer alpha of 1 and a parent group
            // alpha of 0.01 give 0.005, which counts as hidden.
            float alpha = graphic.color.a * graphic.canvasRenderer.GetAlpha();
            foreach (CanvasGroup group in graphic.GetComponentsInParent<CanvasGroup>()) alpha *= group.alpha;
            return alpha > 0.01f;
        }

        /// <summary>Every active object of the loaded scenes, in hierarchy order.</summary>
        public static IEnumerable<GameObject> ActiveObjects()
        {
            // Roots are the transforms without a parent, taken in the order FindObjectsOfType
            // returns them.
            foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
            {
                foreach (GameObject go in Walk(root))
                {
                    yield return go;
                }
            }
        }

        private static IEnumerable<GameObject> Walk(Transform transform)
        {
            // An inactive object hides its whole subtree.
            if (!transform.gameObject.activeInHierarchy) yield break;
            yield return transform.gameObject;
            for (int i = 0; i < transform.childCount; i++)
            {
                foreach (GameObject go in Walk(transform.GetChild(i))) yield return go;
            }
        }

        private static float Number(string text)
        {
            // The invariant culture means "0.5" parses the same on every machine locale.
            return float.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
