/*
 * Drives the level as a player would through the host session: StartRound clicks a menu mode,
 * optionally sets the difficulty dropdown and clicks Play, and each test then advances time with
 * "wait" commands, presses inputs and checks both the "show" text and live objects reached through
 * Director. The waits are tuned to the round's timings: the input lock of about 3.5 s, the banner
 * fade, the message delays and the 30 s ad spacing. Play.Start deletes the settings file unless
 * told to keep it, and every call here lets it, so each round begins from default settings.
 * Optional StringWriters capture the host's log, which tests search for "Exception" and "ad
 * shown".
 */
using System.IO;
using System.Text.RegularExpressions;
using Game;
using Game.Gameplay;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The level started from the menu and its round (jobs M7, R1 to R5).</summary>
    public class RoundTests
    {
        /// <summary>Menu: a mode, optionally a difficulty (dropdown index), then Play.</summary>
        private static Session StartRound(string mode = "ButtonNormalMode", int difficulty = -1, Flavour flavour = Flavour.KeyboardMouse, StringWriter output = null)
        {
            Session session = Play.Start(flavour, output: output);
            session.Do("click " + mode);
            // A negative difficulty leaves the dropdown as the menu set it; otherwise the index is
            // sent as-is, and M7 shows index 3 arriving as Hard.
            if (difficulty >= 0) session.Do("set DropdownDifficulty " + difficulty);
            session.Do("click ButtonPlay");
            return session;
        }

        /// <summary>
        /// Looked up on every access, so it finds the director of whichever scene is loaded now,
        /// including the second round that R5 starts.
        /// </summary>
        private static GameplayDirector Director => Object.FindObjectOfType<GameplayDirector>();

        [Fact]
        public void M7_LevelKeepsTheModeAndDifficultyFromTheMenuAndLeavesToIt()
        {
            // Dark mode on Hard must bring the Butcher as the enemy and no Zombie; the difficulty
            // is checked both in the saved settings and in the director.
            Session session = StartRound("ButtonDarkMode", 3);
            Assert.Contains("scene: House", session.Do("wait 1", "show"));
            Assert.Equal(EDifficulty.Hard, UserSettings.GetDifficulty());
            Assert.Equal(EDifficulty.Hard, Director.Difficulty.Type);
            Assert.Equal(EGameMode.Dark, Director.GameMode);
            Assert.Equal("Butcher", Director.SpawnManager.Enemy.name);
            Assert.Null(GameObject.Find("Zombie"));
            // Cancel opens the pause view and its main menu button leaves the level; the chosen
            // difficulty must survive the trip back.
            Assert.Contains("scene: StartScreen", session.Do("wait 3", "press Cancel", "click ButtonMainMenu", "wait 0.1", "show"));
            Assert.Equal(EDifficulty.Hard, UserSettings.GetDifficulty());
        }

        [Fact]
        public void DirectLaunchFallsBackFromDebugToTheDirectorsDifficulty()
        {
            // Loading the scene straight away skips the menu, so with no settings file the saved
            // difficulty reads DEBUG, the director falls back to Normal, and leaving saves Normal.
            Session session = Play.Start(scene: Scenes.House);
            session.Do("wait 1");
            Assert.Equal(EDifficulty.DEBUG, UserSettings.GetDifficulty());
            Assert.Equal(EDifficulty.Normal, Director.Difficulty.Type);
            Assert.Contains("scene: StartScreen", session.Do("wait 3", "press Cancel", "click ButtonMainMenu", "wait 0.1", "show"));
            Assert.Equal(EDifficulty.Normal, UserSettings.GetDifficulty());
        }

        [Fact]
        public void R1_RoundStartsLockedWithTheBannerThenUnlocksAndSpeaks()
        {
            Session session = StartRound();
            // Forward is held from the start; while the round is locked the player must stay at z
            // = 0.
            string shown = session.Do("axis Vertical 1", "wait 1", "show");
            Transform player = Director.Player.transform;
            Assert.Contains("Text TextRespawn: \"Attempt 1\"", shown);
            Assert.False(Director.IsGameRunning);
            Assert.Equal(0f, player.position.z, 2);

            // 1 + 3.3 = 4.3 s, past the unlock at about 3.5 s, so the still-held axis has moved
            // the player and the banner is gone.
            shown = session.Do("wait 3.3", "axis Vertical 0", "show");
            Assert.True(Director.IsGameRunning);
            Assert.DoesNotContain("TextRespawn", shown);
            Assert.True(player.position.z > 0.1f);
            Assert.Contains("Text TextMessage: \"Where am I? I have to get out of here.\"", session.Do("wait 2.7", "show"));
        }

        [Fact]
        public void StoryMessagesComeOneARoundAfterTheirDelayForTheirDisplayTime()
        {
            var output = new StringWriter();
            Session session = StartRound(output: output);   // Normal mode on Easy: no enemy
            session.Do("wait 3.7");    // input unlocked: the first message (delay 3 s, shown 4 s) is scheduled
            // Unlock at about 3.5 s plus the 3 s delay puts the message near 6.5 s: absent at 6.2
            // s, shown at 7.2 s and 10.2 s, gone at 11.2 s after its 4 s, and not repeated by 36.2
            // s.
            Assert.DoesNotContain("TextMessage", session.Do("wait 2.5", "show"));
            Assert.Contains("Where am I?", session.Do("wait 1", "show"));
            Assert.Contains("Where am I?", session.Do("wait 3", "show"));
            Assert.DoesNotContain("TextMessage", session.Do("wait 1", "show"));
            Assert.DoesNotContain("TextMessage", session.Do("wait 25", "show"));

            // Dying starts a new round, and the second message's 20 s delay counts from that
            // round, so it is absent 22 s on and shown 24 s on.
            Director.Player.TakeDamage(1000f);   // the next round schedules the second one (delay 20 s)
            Assert.DoesNotContain("TextMessage", session.Do("wait 22", "show"));
            Assert.Contains("Did something just move downstairs?", session.Do("wait 2", "show"));
            Assert.DoesNotContain("Exception", output.ToString());
        }

        [Fact]
        public void R2_DeathStartsTheNextAttemptUntilTheLastThenFailsToTheMenu()
        {
            var output = new StringWriter();
            Session session = StartRound("ButtonDarkMode", output: output);
            session.Do("wait 5");
            Player player = Director.Player;
            Enemy enemy = Director.SpawnManager.Enemy;
            // Each death before the last starts the next attempt, numbered one higher, from 2 up
            // to 5.
            for (int attempt = 2; attempt <= 5; attempt++)
            {
                // Both are moved away from their starts first, so the checks below prove that the
                // new attempt puts them back.
                player.transform.position = new Vector3(3f, 0f, 3f);
                enemy.transform.position = new Vector3(-5f, 0f, -5f);
                player.TakeDamage(player.Health);    // as the enemy's attack kills
                string shown = session.Do("wait 0.5", "show");
                Assert.Contains("Text TextRespawn: \"Attempt " + attempt + "\"", shown);
                Assert.Equal(attempt, Director.Attempt);
                Assert.True(Vector3.Distance(Vector3.zero, player.transform.position) < 0.1f);
                Assert.True(Vector3.Distance(new Vector3(0f, 0f, 9f), enemy.transform.position) < 0.5f);
                Assert.True(player.IsAlive);
                // 0.5 + 4.5 = 5 s per attempt, so the next round has unlocked before the next
                // death.
                session.Do("wait 4.5");
            }

            // After attempt 5 this death fails the level instead of starting a sixth attempt.
            player.TakeDamage(player.Health);
            Assert.Contains("Text TextFailed: \"You did not make it out.\"", session.Do("wait 1", "show"));
            // After failing, Cancel must not open the pause view, and the level returns to the
            // menu on its own.
            Assert.DoesNotContain("TextPaused", session.Do("press Cancel", "show"));
            Assert.Contains("scene: StartScreen", session.Do("wait 5.5", "show"));
            Assert.DoesNotContain("Exception", output.ToString());
        }

        [Fact]
        public void R2_TheNextAttemptsBannerShowsItsBackgroundAfterAFadeOutWholeOrCutShort()
        {
            Session session = StartRound();    // Normal mode on Easy: no enemy
            session.Do("wait 5");    // the first banner has faded out
            Player player = Director.Player;
            // Killed only after the first banner has faded, so the second banner shows its
            // background at full alpha 0.1 s later.
            player.TakeDamage(player.Health);
            session.Do("wait 0.1");
            Image background = GameObject.Find("RespawnView").transform.Find("Background").GetComponent<Image>();
            Assert.Equal(1f, background.canvasRenderer.GetAlpha());

            // 3.3 s after the respawn the banner is mid-fade; dying now cuts the fade short, yet
            // the third banner must still start fully opaque.
            session.Do("wait 3.2");    // the banner is fading out
            player.TakeDamage(player.Health);
            Assert.Contains("Text TextRespawn: \"Attempt 3\"", session.Do("wait 1", "show"));
            Assert.Equal(1f, background.canvasRenderer.GetAlpha());
        }

        [Fact]
        public void R3_OpeningTheExitWinsAndReturnsToTheMenu()
        {
            Session session = StartRound();
            // After the unlock, 0.9 s of walking forward brings the player to face the exit, whose
            // name then shows.
            string shown = session.Do("wait 4", "axis Vertical 1", "wait 0.9", "axis Vertical 0", "wait 0.5", "show");
            Assert.Contains("Text TextItemName: \"Exit\"", shown);
            shown = session.Do("press Interact", "wait 0.5", "show");
            Assert.Contains("Text TextFinished: \"You escaped!\"", shown);
            Assert.False(Director.IsGameRunning);
            Assert.Contains("scene: StartScreen", session.Do("wait 6", "show"));
        }

        [Fact]
        public void R4_KeyboardPauseStopsTimeAndStoresTheOptions()
        {
            Session session = StartRound();
            // Pausing sets the time scale to 0; the keyboard view includes the sensitivity boost
            // controls.
            string shown = session.Do("wait 4", "press Cancel", "show");
            Assert.Contains("Slider SensitivityBoostAfter", shown);
            Assert.Contains("Button ButtonResetToDefault", shown);
            Assert.Equal(0f, Time.timeScale);
            Vector3 position = Director.Player.transform.position;
            // Forward input while paused must leave the position unchanged.
            session.Do("axis Vertical 1", "wait 0.5", "axis Vertical 0");
            Assert.Equal(position, Director.Player.transform.position);

            // The horizontal slider at 0.5 gives a look sensitivity of (25, 15); the music volume
            // is both saved and applied to the playing GameMusic.
            shown = session.Do("set HorizontalLookSensitivity 0.5", "set MusicVolumeSlider 0.3", "click ButtonResume", "show");
            Assert.DoesNotContain("TextPaused", shown);
            Assert.Equal(1f, Time.timeScale);
            Near(new Vector2(25f, 15f), UserSettings.GetLookSensitivity());
            Assert.Equal(0.3f, UserSettings.GetMusicVolume(), 3);
            Assert.Contains("GameMusic (Music, volume 0.3)", shown);

            // Resetting restores the horizontal slider to 0.3, music to 0.5 and the boost slider
            // to 3, read back as (3, 1).
            shown = session.Do("press Cancel", "click ButtonResetToDefault", "show");
            Assert.Contains("Slider HorizontalLookSensitivity = 0.3", shown);
            Assert.Equal(0.5f, UserSettings.GetMusicVolume(), 3);
            Assert.Contains("Slider SensitivityBoost = 3", shown);
            Near(new Vector2(3f, 1f), UserSettings.GetSensitivityBoost());
            // Leaving to the menu from the pause view must restore the time scale to 1.
            Assert.Contains("scene: StartScreen", session.Do("click ButtonMainMenu", "show"));
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void R4_TouchPauseViewFromTheHudButton()
        {
            // On touch the pause view opens from a HUD button and has no boost controls; the
            // vertical slider at 0.2 gives (15, 10).
            Session session = StartRound(flavour: Flavour.Touch);
            string shown = session.Do("wait 4", "click ButtonPause", "show");
            Assert.Contains("Slider VerticalLookSensitivitySlider = 0.3", shown);
            Assert.DoesNotContain("SensitivityBoost", shown);
            Assert.Equal(0f, Time.timeScale);
            session.Do("set VerticalLookSensitivitySlider 0.2", "click ButtonResume");
            Assert.Equal(1f, Time.timeScale);
            Near(new Vector2(15f, 10f), UserSettings.GetLookSensitivity());
        }

        [Fact]
        public void R5_AdsAfterTheRoundStartAndAtTheEndAtMostOneIn30Seconds()
        {
            var output = new StringWriter();
            Session session = StartRound(output: output);
            // No ad 1.5 s in, one by 2.5 s, just after the round has started.
            session.Do("wait 1.5");
            Assert.Equal(0, Ads(output));
            session.Do("wait 1");
            Assert.Equal(1, Ads(output));
            // Winning within 30 s of that ad must not show a second one.
            Director.FinalObject().Interact(Director.Player);    // won within 30 s: no second ad
            session.Do("wait 7");
            Assert.Equal(1, Ads(output));

            // A fresh writer counts only this run; after 33 s the end ad is allowed, giving the
            // start ad plus the end ad, 2 in all.
            output = new StringWriter();
            session = StartRound(output: output);
            session.Do("wait 33");
            Director.FinalObject().Interact(Director.Player);
            session.Do("wait 2.5");
            Assert.Equal(2, Ads(output));
        }

        /// <summary>
        /// Passes when the vectors differ by less than 0.01 in length; the actual value is the
        /// failure message.
        /// </summary>
        private static void Near(Vector2 expected, Vector2 actual) => Assert.True((expected - actual).magnitude < 0.01f, actual.ToString());

        /// <summary>
        /// Counts each "ad shown" in the captured log; the test relies on each ad logging that text
        /// once.
        /// </summary>
        private static int Ads(StringWriter output) => Regex.Matches(output.ToString(), "ad shown").Count;
    }

    internal static class RoundTestExtensions
    {
        /// <summary>
        /// Reads the director's m_FinalObject member through Inspector.Get by name, so renaming
        /// that member breaks this helper and the R5 test.
        /// </summary>
        public static InteractiveObject FinalObject(this GameplayDirector director) =>
            (InteractiveObject)Inspector.Get(director, "m_FinalObject");
    }
}
