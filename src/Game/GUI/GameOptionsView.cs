/*
 * An options screen with a dropdown of the configured difficulties and a toggle for extra locks.
 * Every change is written straight into UserSettings. The dropdown options are built in array
 * order during initialization, so dropdown index i always maps to m_Difficulties[i]. Each time the
 * view opens, it preselects a difficulty from the current game mode, but only the first time or
 * when the mode has changed since the last open. This means a player's pick survives reopening the
 * view within the same mode.
 */
using Game.Localization;
using Game.Settings;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.GUI
{
    public class GameOptionsView : View
    {
        private Dropdown m_Dropdown;
        private Text m_Description;
        private Toggle m_ToggleExtraLocks;
        private DificultySettings[] m_Difficulties;
        /// <summary>
        /// These two fields cache the state seen at the last open. SetInitialValues uses them to
        /// skip overwriting the player's choice.
        /// </summary>
        private bool m_IsInitialized;
        private EGameMode m_LastGameMode;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            m_Dropdown = GetComponentInChildren<Dropdown>(true);
            m_Description = this.GetComponentInChildren<Text>("TextDescription", true);
            m_ToggleExtraLocks = this.GetComponentInChildren<Toggle>("ToggleExtraLocks", true);
            m_Difficulties = SettingsManager.Instance.GameSettings.Dificulties;

            m_ToggleExtraLocks.onValueChanged.AddListener(OnToggleExtraLocksValueChanged);

            m_Dropdown.onValueChanged.AddListener(OnDropdownValueChanged);
            GenerateDropdownOptions();
        }

        protected override void OnDeinitialize()
        {
            base.OnDeinitialize();

            // Null checks let deinitialization run even when a control was not found during
            // initialization.
            if (m_ToggleExtraLocks != null)
            {
                m_ToggleExtraLocks.onValueChanged.RemoveAllListeners();
            }

            if (m_Dropdown != null)
            {
                m_Dropdown.onValueChanged.RemoveAllListeners();
            }
        }

        protected override void OnOpen()
        {
            base.OnOpen();

            SetInitialValues();
        }

        private void OnDropdownValueChanged(int index)
        {
            // A dropdown can report -1 when nothing is selected. That index would be out of range
            // for the array.
            if (index < 0) return;

            var settings = m_Difficulties[index];
            SelectDifficulty(settings);
        }

        private void OnToggleExtraLocksValueChanged(bool value)
        {
            UserSettings.SetExtraLocks(value);
        }

        private void GenerateDropdownOptions()
        {
            var options = new List<Dropdown.OptionData>();

            foreach (var dificulty in m_Difficulties)
            {
                var text = LocalizationManager.Instance.GetText(dificulty.LabelID);
                options.Add(new Dropdown.OptionData(text));
            }

            m_Dropdown.ClearOptions();
            m_Dropdown.AddOptions(options);
        }

        private void SelectDifficulty(DificultySettings settings)
        {
            UserSettings.SetDifficulty(settings.Type);

            var description = LocalizationManager.Instance.GetText(settings.DescriptionID);
            m_Description.text = GetFormatedText(description);
        }

        private void SetInitialValues()
        {
            var gameMode = UserSettings.GameMode;

            if(m_IsInitialized && gameMode == m_LastGameMode)
            {
                return;
            }

            m_IsInitialized = true;

            // Normal mode preselects the difficulty at index 1; any other mode preselects index 2.
            // The settings array must therefore hold at least three entries.
            var valueIndex = gameMode == EGameMode.Normal ? 1 : 2;
            // Unity's Dropdown raises no change event when it is given the index it already has.
            // The difficulty is therefore applied explicitly on the next line as well.
            m_Dropdown.value = valueIndex;
            SelectDifficulty(m_Difficulties[valueIndex]);
            m_ToggleExtraLocks.isOn = UserSettings.GetExtraLocks();
            m_LastGameMode = gameMode;
        }

        private static string GetFormatedText(string text)
        {
            // Each period becomes three line breaks, so every sentence sits on its own spaced
            // line. For example, "A. B." becomes "A\n\n\n B\n\n\n".
            return text.Replace(".", "\n\n\n");
        }
    }
}
