/*
 * Starts the menu through Play.Start and checks the main menu, mode and options screens,
 * difficulty and extra locks stored in UserSettings, the hints screen, the rate-us prompt and the
 * link and exit buttons. Each test mostly clicks buttons and reads the "show" snapshot, with
 * settings read back from UserSettings. The rate-us test passes keepSettings: true to carry its
 * attempts and rate state across several restarts. Output writers capture the open URL lines the
 * links write.
 */
using System.IO;
using Game;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The menu of the touch and keyboard-and-mouse flavours (jobs M1 to M6).</summary>
    public class MenuTests
    {
        [Fact]
        public void MenuBootsWithTheMainMenuAndFadesTheMusicIn()
        {
            Session session = Play.Start();
            string shown = session.Do("show");
            Assert.Contains("scene: StartScreen", shown);
            Assert.Contains("Button ButtonNormalMode", shown);
            Assert.DoesNotContain("ButtonPlay", shown);
            // The volume is read right after boot and checked only after the wait: it starts below
            // 0.2 and 1.5 s later the menu music plays at volume 1.
            float start = GameObject.Find("Frontend").GetComponent<AudioSource>().volume;
            shown = session.Do("wait 1.5", "show");
            Assert.True(start < 0.2f);
            Assert.Contains("MenuMusic (Frontend, volume 1)", shown);
        }

        [Fact]
        public void ModeButtonSetsTheModeAndPushesTheOptionsWithItsDefaultDifficulty()
        {
            // Choosing Dark mode sets the game mode and opens the options with Normal as its
            // difficulty.
            string shown = Play.Start().Do("click ButtonDarkMode", "show");
            Assert.Equal(EGameMode.Dark, UserSettings.GameMode);
            Assert.Contains("Dropdown DropdownDifficulty = \"Normal\"", shown);
            Assert.Contains("Button ButtonPlay", shown);
        }

        [Fact]
        public void DifficultyAndExtraLocksAreStored()
        {
            // Index 0 in the list [Practice, Easy, Normal, Hard] is Practice, stored together with
            // the extra locks toggle.
            string shown = Play.Start().Do("click ButtonNormalMode", "set DropdownDifficulty 0", "click ToggleExtraLocks", "show");
            Assert.Equal(EDifficulty.Practice, UserSettings.GetDifficulty());
            Assert.True(UserSettings.GetExtraLocks());
            Assert.Contains("of [Practice, Easy, Normal, Hard]", shown);
            Assert.Contains("Toggle ToggleExtraLocks [x]", shown);
        }

        [Fact]
        public void OptionsKeepTheChoiceWithinAModeAndResetOnAnother()
        {
            Session session = Play.Start();
            // Hard, index 3, is kept when the same mode is reopened, but after visiting Dark mode
            // Normal mode shows Easy again.
            session.Do("click ButtonNormalMode", "set DropdownDifficulty 3", "click ButtonBack");
            Assert.Contains("= \"Hard\"", session.Do("click ButtonNormalMode", "show"));
            Assert.Contains("= \"Easy\"", session.Do("click ButtonBack", "click ButtonDarkMode", "click ButtonBack", "click ButtonNormalMode", "show"));
        }

        [Fact]
        public void HintsArePushedAndPoppedByBack()
        {
            Session session = Play.Start();
            Assert.Contains("TextHints", session.Do("click ButtonHints", "show"));
            // Back pops the hints screen and the main menu's mode buttons show again.
            string shown = session.Do("click ButtonBack", "show");
            Assert.DoesNotContain("TextHints", shown);
            Assert.Contains("ButtonNormalMode", shown);
        }

        [Fact]
        public void RateUsShowsAtTheLimitThenLaterPostponesAndRateCompletes()
        {
            Assert.DoesNotContain("ButtonRate", Play.Start().Do("show"));
            Assert.Equal(UserSettings.ERateUsState.Set, UserSettings.GetRateUsState());
            // Ten attempts bring the prompt with a Later button on the next start; Later sets
            // Postponed and hides it.
            for (int attempt = 0; attempt < 10; attempt++) UserSettings.AddAttempts(1);

            string shown = Play.Start(keepSettings: true).Do("show");
            Assert.Contains("Button ButtonLater", shown);
            Play.Start(keepSettings: true).Do("click ButtonLater");
            Assert.Equal(UserSettings.ERateUsState.Postponed, UserSettings.GetRateUsState());
            Assert.DoesNotContain("ButtonRate", Play.Start(keepSettings: true).Do("show"));

            // After 15 more attempts, 25 in all, the prompt returns without Later, and Rate opens
            // the store page for this app's identifier and marks it Completed, after which it no
            // longer shows.
            for (int attempt = 0; attempt < 15; attempt++) UserSettings.AddAttempts(1);
            var output = new StringWriter();
            shown = Play.Start(keepSettings: true, output: output).Do("show");
            Assert.DoesNotContain("ButtonLater", shown);
            Play.Start(keepSettings: true, output: output).Do("click ButtonRate");
            Assert.Contains("open URL market://details?id=" + Application.identifier, output.ToString());
            Assert.Equal(UserSettings.ERateUsState.Completed, UserSettings.GetRateUsState());
            Assert.DoesNotContain("ButtonRate", Play.Start(keepSettings: true).Do("show"));
        }

        [Fact]
        public void LinksOpenTheirPagesAndExitQuits()
        {
            var output = new StringWriter();
            Session session = Play.Start(output: output);
            // Both link buttons only write open URL lines to the output.
            session.Do("click ButtonFacebook", "click ButtonMoreGames");
            Assert.Contains("open URL https://www.facebook.com", output.ToString());
            Assert.Contains("open URL market://search?q=app", output.ToString());
            // Execute returns false for the exit click, which is how quitting is checked.
            Assert.False(session.Execute("click ButtonExit"));
        }
    }
}
