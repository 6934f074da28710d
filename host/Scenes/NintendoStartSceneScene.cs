/*
 * Builds the gamepad menu on one frontend object. The start screen gets its sounds and the loading
 * screen prefab, and three views are placed under the frontend, each with a default control and
 * the same click clip. The main menu is the frontend's default view, and its start button is wired
 * to that view with "Next". The difficulty view groups the four level toggles and keeps the
 * extra-locks toggle separate.
 */
using Game.GUI;
using UnityEngine;
using UnityEngine.UI;
using static Host.Layout;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The menu of the gamepad flavour: main menu, mode selection, difficulty, then the loading screen.</summary>
        private static void BuildNintendoStartScene()
        {
            GameObject frontendObject = MenuFrontend();
            Frontend frontend = frontendObject.AddComponent<Frontend>();
            // The start screen sits on the same object as the Frontend component.
            NintendoStartScreen screen = frontendObject.AddComponent<NintendoStartScreen>();
            screen.Set("m_ClickSound", Sound("Click", 0.2f))
                .Set("m_SelectSound", Sound("Select", 0.2f))
                .Set("m_LoadingPrefab", NintendoLoadingPrefab());
            // The fade's Image is a child of the frontend and is named "BlackScreen".
            Add<Image>("BlackScreen", frontendObject.transform).gameObject.AddComponent<HDK_UIFade>();
            AudioClip click = Sound("Click", 0.2f);

            var mainMenu = Add<NintendoMainMenuView>("NintendoMainMenuView", frontendObject.transform);
            frontend.Set("m_DefaultView", mainMenu);
            Label("TextTitle", mainMenu.transform, "HOUSE");
            // The start button becomes the main menu's default control.
            mainMenu.DefaultControl = Button("ButtonStart", mainMenu.transform, "Press Submit", mainMenu, "Next");
            mainMenu.ClickSound = click;

            var modes = Add<NintendoModeSelectionView>("NintendoModeSelectionView", frontendObject.transform);
            Label("TextTitle", modes.transform, "Choose a mode");
            // The mode buttons pass no target or method, so unlike the start button they are wired
            // to nothing here.
            modes.DefaultControl = Button("ButtonNormalMode", modes.transform, "Normal", null, null);
            Button("ButtonDarkMode", modes.transform, "Dark", null, null);
            modes.ClickSound = click;
            // Each mode has its own Animator child. The normal character uses attack animation 1
            // with one clip, and the dark character uses animation 2 with another.
            modes.Set("m_CharacterNormal.Animator", Add<Animator>("CharacterNormal", modes.transform))
                .Set("m_CharacterNormal.AttackAnim", 1)
                .Set("m_CharacterNormal.Sound", Sound("ZombieAttack", 1.5f))
                .Set("m_CharacterDark.Animator", Add<Animator>("CharacterDark", modes.transform))
                .Set("m_CharacterDark.AttackAnim", 2)
                .Set("m_CharacterDark.Sound", Sound("ButcherAttack", 1.5f));

            var difficulty = Add<NintendoDifficultyView>("NintendoDifficultyView", frontendObject.transform);
            Label("TextTitle", difficulty.transform, "Choose a difficulty (Hide: extra locks, Submit: play)");
            Label("TextDescription", difficulty.transform, "");
            var levels = difficulty.gameObject.AddComponent<ToggleGroup>();
            // Because allowSwitchOff is true, all four level toggles can be off at once.
            levels.allowSwitchOff = true;
            foreach (string level in new[] { "Practice", "Easy", "Normal", "Hard" })
            {
                Toggle("Toggle" + level, difficulty.transform, level).group = levels;
            }
            // The extra-locks toggle is not in the group, so it can be on together with any level.
            Toggle("ToggleExtraLocks", difficulty.transform, "Extra locks");
            difficulty.ClickSound = click;
            difficulty.Set("m_ToggleSound", Sound("Toggle", 0.2f));
        }

        /// <summary>The loading screen that NintendoStartScreen instantiates: progress, then "press to continue".</summary>
        private static NintendoLoadingScreen NintendoLoadingPrefab()
        {
            GameObject prefab = Prefab("NintendoLoadingScreen");
            Image background = Add<Image>("Background", prefab.transform);
            Image top = Add<Image>("TopPanel", prefab.transform);
            Image down = Add<Image>("DownPanel", prefab.transform);
            Text status = Label("TextStatus", prefab.transform, "");
            Image progress = Add<Image>("ImageProgress", prefab.transform);
            // The "press to continue" label sits under a CanvasGroup that also carries a
            // TweenSequence.
            CanvasGroup pressToContinue = Add<CanvasGroup>("PressToContinue", prefab.transform);
            pressToContinue.gameObject.AddComponent<TweenSequence>();
            Label("TextPressToContinue", pressToContinue.transform, "Press Submit to continue");
            return prefab.AddComponent<NintendoLoadingScreen>()
                .Set("m_Background", background).Set("m_TopPanel", top).Set("m_DownPanel", down)
                .Set("m_Status", status).Set("m_ImageProgress", progress).Set("m_PressToContinue", pressToContinue);
        }
    }
}
