/*
 * Checks localized texts and the settings asset through the game's own managers once Play.Start
 * has brought up a session. The first test sets the host's system language to German and reloads,
 * expecting English texts back as the fallback; the second, on the touch scheme, checks that every
 * difficulty and tutorial entry is found by its type.
 */
using System;
using Game;
using Game.Localization;
using Game.Settings;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Texts and the settings asset, as the game's own joins read them.</summary>
    public class SettingsTests
    {
        [Fact]
        public void TextsComeInTheSystemLanguageOrEnglish()
        {
            Play.Start();
            EngineHost.SystemLanguage = SystemLanguage.German;
            // The language is changed after the session has started, so it must be loaded again to
            // take effect.
            LocalizationManager.Instance.LoadSystemLanguage();
            TextsSettings texts = SettingsManager.Instance.GameSettings.Texts;
            // German is set, yet the English text comes back, and ID 0 maps to an empty string.
            Assert.Equal("Practice", LocalizationManager.Instance.GetText(1));
            // These texts keep a {0} placeholder to be filled by formatting.
            Assert.Contains("{0}", LocalizationManager.Instance.GetText(texts.RespawnTextID));
            Assert.Contains("{0}", LocalizationManager.Instance.GetText(texts.EnemyKnockedDownTextID));
            Assert.Equal(string.Empty, LocalizationManager.Instance.GetText(0));
        }

        [Fact]
        public void SettingsHoldEveryDifficultyAndTutorialForTheScheme()
        {
            // Touch flavour, so GetSensitivity must return the touchpad look sensitivity.
            Play.Start(Flavour.Touch);
            GameSettings settings = SettingsManager.Instance.GameSettings;
            foreach (EDifficulty difficulty in new[] { EDifficulty.Practice, EDifficulty.Easy, EDifficulty.Normal, EDifficulty.Hard })
            {
                Assert.Equal(difficulty, settings.GetDificultySettings(difficulty).Type);
            }
            // DEBUG has no difficulty entry, and the lookup gives null for it.
            Assert.Null(settings.GetDificultySettings(EDifficulty.DEBUG));
            Assert.Same(settings.Tutorial, settings.GetTutorialSettings());
            Assert.Same(settings.Player.TouchpadLookSensitivity, settings.GetSensitivity());
            foreach (ETutorialType type in Enum.GetValues(typeof(ETutorialType)))
            {
                Assert.Equal(type, settings.GetTutorialData(type).Type);
            }
        }
    }
}
