/*
 * Runs the gamepad flavour through the host Session from its start menu: choosing mode and
 * difficulty, loading the level, starting it on Submit, pausing and leaving. Tests press named
 * buttons and axes, wait, and read the "show" dump for selected controls and toggle states. Where
 * a choice must persist, they check the stored UserSettings or the level's GameplayDirector.
 * Several tests check timing rules of the views: input just after a view opens is dropped, and a
 * lost selection is put back.
 */
using Game;
using Game.GUI;
using Game.Gameplay;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    /// <summary>The gamepad flavour (jobs N1, N2) and the rules of its controller-driven views.</summary>
    public class GamepadTests
    {
        /// <summary>
        /// Reads the integer Attack parameter of the animator on the named menu character.
        /// </summary>
        private static int Attack(string character)
        {
            return GameObject.Find(character).GetComponent<Animator>().GetInteger("Attack");
        }

        [Fact]
        public void N1_MenusPickModeAndDifficultyThenStart()
        {
            Session session = Play.Start(Flavour.Gamepad);
            Assert.Contains("Button ButtonStart", session.Do("wait 0.5", "show"));
            // Submit on the start button opens the mode view with the normal mode selected; a
            // right press on the d-pad then moves the selection to the dark mode.
            Assert.Contains("selected: ButtonNormalMode", session.Do("press Submit", "wait 0.5", "show"));
            Assert.Contains("selected: ButtonDarkMode", session.Do("axis DpadX 1", "wait 0.1", "axis DpadX 0", "show"));

            // The DarkMode button chooses the mode directly; the dark character plays attack 2 and
            // the butcher's attack sound shows at once, before the difficulty view opens.
            string shown = session.Do("press DarkMode", "wait 0.1", "show");
            Assert.Equal(2, Attack("CharacterDark"));
            Assert.Contains("ButcherAttack", shown);
            Assert.Equal(EGameMode.Dark, UserSettings.GameMode);

            // After 2.5 s the difficulty view shows Normal turned on and focused.
            shown = session.Do("wait 2.5", "show");
            Assert.Contains("Toggle ToggleNormal [x]", shown);
            Assert.Contains("selected: ToggleNormal", shown);
            // After these inputs Hard is on alone, the extra locks read on, the description
            // changes, and both choices are stored in UserSettings.
            shown = session.Do("click ToggleHard", "press Hide", "show");
            Assert.Contains("Toggle ToggleHard [x]", shown);
            Assert.Contains("Toggle ToggleNormal [ ]", shown);
            Assert.Contains("Toggle ToggleExtraLocks [x]", shown);
            Assert.Contains("TextDescription: \"The enemy is fast", shown);
            Assert.Equal(EDifficulty.Hard, UserSettings.GetDifficulty());
            Assert.True(UserSettings.GetExtraLocks());

            // Cancel returns to the mode view with the last chosen mode selected; choosing Normal
            // then keeps the earlier Hard, and Submit starts loading.
            Assert.Contains("selected: ButtonDarkMode", session.Do("press Cancel", "wait 0.5", "show"));
            shown = session.Do("click ButtonNormalMode", "wait 2.5", "show");
            Assert.Equal(EGameMode.Normal, UserSettings.GameMode);
            Assert.Contains("Toggle ToggleHard [x]", shown);
            Assert.Contains("TextStatus", session.Do("press Submit", "show"));
        }

        [Fact]
        public void N2_LoadingShowsProgressInitializesTheLevelAndStartsItOnSubmit()
        {
            Session session = Play.Start(Flavour.Gamepad);
            session.Do("wait 0.5", "press Submit", "wait 0.5", "press NormalMode", "wait 2.5", "click ToggleEasy", "wait 0.5");
            // The status text begins at 0 right after loading starts.
            Assert.Contains("TextStatus: \"0", session.Do("press Submit", "show"));
            string shown = session.Do("wait 1", "show");
            Assert.Contains("scene: House", shown);
            var loading = Object.FindObjectOfType<NintendoLoadingScreen>();
            Assert.Equal("NintendoStartScene", loading.StartSceneName);
            Assert.True(loading.GetComponentInChildren<CanvasGroup>().alpha > 0.5f);
            // After a second the level scene is loaded, but the loading screen stays visible and
            // waits for a start press.
            Assert.True((bool)Inspector.Get(loading, "m_IsWaitingForStart"));

            var director = Object.FindObjectOfType<GameplayDirector>();
            // Four more seconds without input must not start the round.
            session.Do("wait 4");
            Assert.False(director.IsGameRunning);
            // Submit hides the screen, and the round runs with the mode and difficulty picked in
            // the menus.
            session.Do("press Submit", "wait 4");
            Assert.False(loading.gameObject.activeSelf);
            Assert.True(director.IsGameRunning);
            Assert.Equal(EGameMode.Normal, director.GameMode);
            Assert.Equal(EDifficulty.Easy, director.Difficulty.Type);
        }

        [Fact]
        public void InputIsIgnoredJustAfterAViewOpens()
        {
            Session session = Play.Start(Flavour.Gamepad);
            // Submit with no wait is dropped and the start view stays; after 0.3 s Submit opens
            // the mode view, and a Cancel in the same moment is dropped too.
            Assert.Contains("ButtonStart", session.Do("press Submit", "show"));
            Assert.Contains("ButtonNormalMode", session.Do("wait 0.3", "press Submit", "press Cancel", "show"));
            // Another 0.3 s later Cancel works and returns to the start view.
            Assert.Contains("ButtonStart", session.Do("wait 0.3", "press Cancel", "show"));
        }

        [Fact]
        public void FocusIsRestoredWhenLostAndOnReopen()
        {
            Session session = Play.Start(Flavour.Gamepad);
            session.Do("wait 0.5", "press Submit", "wait 0.5", "axis DpadX 1", "wait 0.1", "axis DpadX 0");
            // Clearing the EventSystem's selection stands for losing focus; within 0.1 s the view
            // restores its last selection.
            EventSystem.current.SetSelectedGameObject(null);
            Assert.Contains("selected: ButtonDarkMode", session.Do("wait 0.1", "show"));
            // Leaving the view and opening it again keeps the same selection.
            Assert.Contains("selected: ButtonDarkMode", session.Do("press Cancel", "wait 0.5", "press Submit", "wait 0.5", "show"));
        }

        [Fact]
        public void FocusedDifficultyToggleTurnsOnAloneAndReopensSelected()
        {
            Session session = Play.Start(Flavour.Gamepad);
            session.Do("wait 0.5", "press Submit", "wait 0.5", "press NormalMode", "wait 2.5");
            // Focusing a difficulty toggle turns it on, turns the others off and stores the
            // difficulty.
            GameObject.Find("TogglePractice").GetComponent<UnityEngine.UI.Toggle>().Select();
            string shown = session.Do("wait 0.1", "show");
            Assert.Contains("Toggle TogglePractice [x]", shown);
            Assert.Contains("Toggle ToggleNormal [ ]", shown);
            Assert.Equal(EDifficulty.Practice, UserSettings.GetDifficulty());
            // Focusing the extra locks toggle does not turn it on.
            GameObject.Find("ToggleExtraLocks").GetComponent<UnityEngine.UI.Toggle>().Select();
            Assert.Contains("Toggle ToggleExtraLocks [ ]", session.Do("wait 0.1", "show"));

            // Reopening the difficulty view shows Practice on and focused.
            shown = session.Do("press Cancel", "wait 0.5", "press NormalMode", "wait 2.5", "show");
            Assert.Contains("Toggle TogglePractice [x]", shown);
            Assert.Contains("selected: TogglePractice", shown);
        }

        [Fact]
        public void N3_LevelHasNoTouchButtonsPausesOnPauseMenuAndLeavesToTheGamepadMenu()
        {
            Session session = Play.Start(Flavour.Gamepad);
            session.Do("wait 0.5", "press Submit", "wait 0.5", "press NormalMode", "wait 2.5");
            // Moving up from Normal selects Easy and turns it on.
            string shown = session.Do("axis Vertical 1", "wait 0.1", "axis Vertical 0", "show");
            Assert.Contains("selected: ToggleEasy", shown);
            Assert.Contains("Toggle ToggleEasy [x]", shown);
            // Two Submits start loading and then the round; the gamepad level has no touch pause
            // button.
            shown = session.Do("press Submit", "wait 1", "press Submit", "wait 5", "show");
            Assert.Contains("scene: House", shown);
            Assert.DoesNotContain("ButtonPause", shown);

            // The pause menu freezes time with Time.timeScale 0 and offers the sensitivity boost
            // slider.
            shown = session.Do("press PauseMenu", "wait 0.5", "show");
            Assert.Contains("Slider SensitivityBoost", shown);
            Assert.Equal(0f, Time.timeScale);
            // A volume set in the pause menu is stored, and the main menu button returns to the
            // gamepad start scene.
            session.Do("set MusicVolumeSlider 0.2", "click ButtonMainMenu", "wait 1");
            Assert.Equal(0.2f, UserSettings.GetMusicVolume());
            Assert.Contains("scene: NintendoStartScene", session.Do("show"));
        }
    }
}
