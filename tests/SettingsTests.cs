using System;
using Game;
using Game.Localization;
using Game.Settings;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>User settings, texts and the settings asset, as the game's own joins read them.</summary>
    public class SettingsTests
    {
        [Fact]
        public void UserSettingsAreKeptBetweenRuns()
        {
            Play.Start();
            Assert.Equal(Vector2.zero, UserSettings.GetLookSensitivity());
            Assert.True(UserSettings.GetSensitivityBoost().x < 0 && UserSettings.GetSensitivityBoostAfter().y < 0);
            UserSettings.GameMode = EGameMode.Dark;
            UserSettings.SetDifficulty(EDifficulty.Hard);
            UserSettings.SetExtraLocks(true);
            UserSettings.SetLookSensitivity(new Vector2(2, 3));
            UserSettings.SetSensitivityBoost(new Vector2(4, 5));
            UserSettings.SetSensitivityBoostAfter(new Vector2(0.5f, 0.25f));
            UserSettings.SetMusicVolume(0.3f);
            UserSettings.SetIsTutorialFinished(true);
            UserSettings.SetAttempts(1);
            UserSettings.SetAttempts(1);

            Play.Start(keepSettings: true);
            Assert.Equal(EGameMode.Dark, UserSettings.GameMode);
            Assert.Equal(EDifficulty.Hard, UserSettings.GetDifficulty());
            Assert.True(UserSettings.GetExtraLocks());
            Assert.Equal(new Vector2(2, 3), UserSettings.GetLookSensitivity());
            Assert.Equal(new Vector2(4, 5), UserSettings.GetSensitivityBoost());
            Assert.Equal(new Vector2(0.5f, 0.25f), UserSettings.GetSensitivityBoostAfter());
            Assert.Equal(0.3f, UserSettings.GetMusicVolume());
            Assert.True(UserSettings.GetIsTutorialFinished());
            Assert.Equal(2, UserSettings.GetAttempts());
        }

        [Fact]
        public void ResetDifficultiesReplacesDebugAndKeepsAChoice()
        {
            Play.Start();
            UserSettings.SetDifficulty(EDifficulty.DEBUG);
            UserSettings.ResetDifficulties();
            Assert.InRange(UserSettings.GetDifficulty(), EDifficulty.Practice, EDifficulty.Hard);
            UserSettings.SetDifficulty(EDifficulty.Easy);
            UserSettings.ResetDifficulties();
            Assert.Equal(EDifficulty.Easy, UserSettings.GetDifficulty());
        }

        [Fact]
        public void TextsComeInTheSystemLanguageOrEnglish()
        {
            Play.Start();
            EngineHost.SystemLanguage = SystemLanguage.German;
            LocalizationManager.Instance.LoadSystemLanguage();
            TextsSettings texts = SettingsManager.Instance.GameSettings.Texts;
            Assert.Equal("Practice", LocalizationManager.Instance.GetText(1));
            Assert.Contains("{0}", LocalizationManager.Instance.GetText(texts.RespawnTextID));
            Assert.Contains("{0}", LocalizationManager.Instance.GetText(texts.EnemyKnockedDownTextID));
            Assert.Equal(string.Empty, LocalizationManager.Instance.GetText(0));
        }

        [Theory]
        [InlineData(Flavour.KeyboardMouse)]
        [InlineData(Flavour.Touch)]
        [InlineData(Flavour.Gamepad)]
        public void SettingsHoldEveryDifficultyAndTutorialForEachScheme(Flavour flavour)
        {
            Play.Start(flavour);
            GameSettings settings = SettingsManager.Instance.GameSettings;
            foreach (EDifficulty difficulty in new[] { EDifficulty.Practice, EDifficulty.Easy, EDifficulty.Normal, EDifficulty.Hard })
            {
                Assert.Equal(difficulty, settings.GetDificultySettings(difficulty).Type);
            }
            Assert.Null(settings.GetDificultySettings(EDifficulty.DEBUG));
            Assert.Same(flavour == Flavour.KeyboardMouse ? settings.TutorialStandalone : settings.Tutorial, settings.GetTutorialSettings());
            Assert.Same(flavour == Flavour.Gamepad ? settings.Player.GamepadLookSensitivity : settings.Player.TouchpadLookSensitivity, settings.GetSensitivity());
            foreach (ETutorialType type in Enum.GetValues(typeof(ETutorialType)))
            {
                Assert.Equal(type, settings.GetTutorialData(type).Type);
            }
        }
    }
}
