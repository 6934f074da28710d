using System.Linq;
using Game;
using Game.Gameplay;
using UnityEngine;
using static Host.Layout;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The tutorial (jobs W4 to W6), in the area x 2..8, z 6..9: a crouch hint zone, the hide
        /// tutorial trigger and the tutorial exit trigger; a glint on the item of the take and drop
        /// hints; on the HUD a keyboard-and-mouse-only tip with a localized text.
        /// </summary>
        static partial void BuildHouseTutorial(HouseLayout h)
        {
            TutorialVolume<HintZone>("CrouchHintZone", h, new Vector3(3f, 1f, 7.5f), new Vector3(2f, 2f, 3f))
                .Set("m_Zone", EHintZone.Crouch);
            TutorialVolume<TutorialTrigger>("HideTutorialTrigger", h, new Vector3(5.5f, 1f, 7f), new Vector3(2f, 2f, 2f))
                .Set("m_Tutorial", ETutorialType.Hide);
            TutorialVolume<ExitTutorialTrigger>("ExitTutorialTrigger", h, new Vector3(7.5f, 1f, 7.5f), new Vector3(1f, 2f, 3f));

            // The take and drop hints use the first collectable of the level that lies in place (the
            // interaction corner's key); it glints only while the take hint points at it.
            CollectableInteractiveObject item = h.World.GetComponentsInChildren<CollectableInteractiveObject>(true).First(i => !i.UseSpawnSystem);
            if (item.GetComponentInChildren<AnimatedShiningObject>(true) == null)
            {
                Object("Glint", item.transform, typeof(Animator)).AddComponent<AnimatedShiningObject>()
                    .Set("m_IsEnabledDefault", false).Set("m_IsManualControl", true);
            }

            GameObject tip = Object("KeyboardMouseTip", h.Hud);
            tip.AddComponent<JoystickSuportedItem>().Set("m_IsKeyboardMouseControl", true);
            LocalizedLabel("TextHidingTip", tip.transform, 125);
        }

        private static T TutorialVolume<T>(string name, HouseLayout h, Vector3 position, Vector3 size) where T : Component
        {
            GameObject go = Object(name, h.World, typeof(BoxCollider));
            go.transform.position = position;
            var box = go.GetComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = size;
            return go.AddComponent<T>();
        }
    }
}
