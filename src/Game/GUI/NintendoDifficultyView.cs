/*
 * A difficulty picker with one toggle per difficulty plus an extra-locks toggle. When focus moves
 * onto a difficulty toggle, that toggle turns on and a sound plays. Its handler then saves the
 * difficulty to UserSettings, updates the description and records the toggle as LastSelected.
 * Submit starts the game through the NintendoStartScreen controller, Cancel returns to mode
 * selection, and the Hide button flips extra locks. The saved extra-locks value is loaded before
 * any listener is attached, so loading it neither plays a sound nor writes the value back.
 */
using Game.Localization;
using Game.Settings;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.GUI
{
    public class NintendoDifficultyView : NintendoBaseView
    {
        [SerializeField]
        private AudioClip m_ToggleSound;

        private Text m_Description;
        private DificultySettings[] m_Difficulties;
        private GameSettings m_GameSettings;

        private Toggle m_TogglePractice;
        private Toggle m_ToggleEasy;
        private Toggle m_ToggleNormal;
        private Toggle m_ToggleHard;
        private Toggle m_ToggleExtraLocks;
        /// <summary>
        /// Holds only the difficulty toggles, which OnUpdate searches for the focused one. Extra
        /// locks is left out so that focusing it never flips it.
        /// </summary>
        private Toggle[] m_Toggles;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            m_Description = this.GetComponentInChildren<Text>("TextDescription", true);
            m_ToggleExtraLocks = this.GetComponentInChildren<Toggle>("ToggleExtraLocks", true);
            m_ToggleEasy = this.GetComponentInChildren<Toggle>("ToggleEasy", true);
            m_ToggleNormal = this.GetComponentInChildren<Toggle>("ToggleNormal", true);
            m_ToggleHard = this.GetComponentInChildren<Toggle>("ToggleHard", true);
            m_TogglePractice = this.GetComponentInChildren<Toggle>("TogglePractice", true);

            m_Toggles = new[] { m_ToggleEasy, m_ToggleNormal, m_ToggleHard, m_TogglePractice };

            m_GameSettings = SettingsManager.Instance.GameSettings;
            m_Difficulties = m_GameSettings.Dificulties;

            SetInitialValues();

            m_ToggleExtraLocks.onValueChanged.AddListener(OnToggleExtraLocksValueChanged);
            m_ToggleEasy.onValueChanged.AddListener(OnToggleDifficultyEasy);
            m_ToggleNormal.onValueChanged.AddListener(OnToggleDifficultyNormal);
            m_ToggleHard.onValueChanged.AddListener(OnToggleDifficultyHard);
            m_TogglePractice.onValueChanged.AddListener(OnToggleDifficultyPractice);
        }

        protected override void OnDeinitialize()
        {
            base.OnDeinitialize();

            RemoveToggleListener(m_ToggleExtraLocks);
            RemoveToggleListener(m_ToggleEasy);
            RemoveToggleListener(m_ToggleNormal);
            RemoveToggleListener(m_ToggleHard);
            RemoveToggleListener(m_TogglePractice);
        }

        /// <summary>
        /// Replaces the base OnOpen completely. Focus goes to the toggle for the saved difficulty
        /// instead of LastSelected or DefaultControl, while the input delay is still started.
        /// </summary>
        protected override void OnOpen()
        {
            SetEnableControlTimer();

            var currentDificulty = UserSettings.GetDifficulty();
            Toggle selectToggle = null;

            switch (currentDificulty)
            {
                case EDifficulty.Practice:
                    selectToggle = m_TogglePractice;
                    break;
                case EDifficulty.Easy:
                    selectToggle = m_ToggleEasy;
                    break;
                case EDifficulty.Normal:
                    selectToggle = m_ToggleNormal;
                    break;
                case EDifficulty.Hard:
                    selectToggle = m_ToggleHard;
                    break;
            }

            // Switching every toggle off raises only "off" events, which the difficulty handlers
            // ignore. Turning one back on then fires its handler, which saves the difficulty again
            // and refreshes the description.
            ResetToggles();

            selectToggle.isOn = true;
            selectToggle.Select();
            selectToggle.OnSelect(null);
        }

        protected override void OnBack()
        {
            base.OnBack();

            Frontend.Show<NintendoModeSelectionView>();
        }

        protected override void OnNext()
        {
            base.OnNext();

            // Starting needs the frontend's screen controller to be a NintendoStartScreen, whose
            // StartGame begins the scene load.
            var screen = Frontend.ScreenController as NintendoStartScreen;
            screen.StartGame();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (IsControlEnabled)
            {
                if (Input.GetButtonDown("Hide"))
                {
                    // Flipping the value fires OnToggleExtraLocksValueChanged, which plays the
                    // toggle sound and saves the new setting.
                    m_ToggleExtraLocks.isOn = !m_ToggleExtraLocks.isOn;
                }

                if (Input.GetButtonDown("Submit"))
                {
                    Next();
                }
            }

            var currentSelectedGO = EventSystem.current.currentSelectedGameObject;

            // Focus selects the difficulty. For example, pressing down from Easy to Normal makes
            // Normal the selected object, so on the next frame Normal is turned on and its handler
            // saves Normal. The loop stops at the first toggle that matches.
            for (int i = 0; i < m_Toggles.SafeLength(); i++)
            {
                var toggle = m_Toggles[i];

                if (toggle.gameObject != currentSelectedGO) continue;

                // A toggle that is already on is left alone, so the sound plays once per change
                // rather than on every frame.
                if (!toggle.isOn)
                {
                    toggle.isOn = true;
                    Frontend.AudioSource.PlayOneShot(m_ToggleSound);
                }

                break;
            }
        }

        private void OnToggleDifficultyEasy(bool isOn)
        {
            // Ignores the "off" events raised when a toggle is cleared, so only the newly chosen
            // difficulty is saved.
            if (!isOn) return;

            SetToggle(m_ToggleEasy, EDifficulty.Easy);
        }

        private void OnToggleDifficultyNormal(bool isOn)
        {
            if (!isOn) return;

            SetToggle(m_ToggleNormal, EDifficulty.Normal);
        }

        private void OnToggleDifficultyHard(bool isOn)
        {
            if (!isOn) return;

            SetToggle(m_ToggleHard, EDifficulty.Hard);
        }

        private void OnToggleDifficultyPractice(bool isOn)
        {
            if (!isOn) return;

            SetToggle(m_TogglePractice, EDifficulty.Practice);
        }

        private void OnToggleExtraLocksValueChanged(bool value)
        {
            Frontend.AudioSource.PlayOneShot(m_ToggleSound);
            UserSettings.SetExtraLocks(value);
        }

        /// <summary>
        /// Looks up the settings entry for the enum value instead of indexing the array, so the
        /// order of the toggles does not have to match the order of the settings.
        /// </summary>
        private void SetToggle(Toggle toggle, EDifficulty dificulty)
        {
            SelectDifficulty(m_GameSettings.GetDificultySettings(dificulty));
            LastSelected = toggle;
        }

        private void SelectDifficulty(DificultySettings settings)
        {
            UserSettings.SetDifficulty(settings.Type);

            var description = LocalizationManager.Instance.GetText(settings.DescriptionID);

            m_Description.text = GetFormatedText(description);
        }

        private void SetInitialValues()
        {
            m_ToggleExtraLocks.isOn = UserSettings.GetExtraLocks();
        }

        private static string GetFormatedText(string text)
        {
            // Gives the same formatting as the options view: every period becomes three line
            // breaks.
            return text.Replace(".", "\n\n\n");
        }

        /// <summary>
        /// Accepts null so deinitialization still works when a named toggle was missing from the
        /// hierarchy.
        /// </summary>
        private static void RemoveToggleListener(Toggle toggle)
        {
            if (toggle == null) return;

            toggle.onValueChanged.RemoveAllListeners();
        }

        private void ResetToggles()
        {
            m_ToggleEasy.isOn = false;
            m_ToggleNormal.isOn = false;
            m_ToggleHard.isOn = false;
            m_TogglePractice.isOn = false;
        }
    }
}
