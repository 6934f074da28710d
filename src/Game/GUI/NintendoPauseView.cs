/*
 * In-game pause screen for gamepad play. It pauses the gameplay director on open and shows sliders
 * for music volume, look sensitivity and two look-assistant boost values.
 * ShowControlsInInitialState fills the sliders from UserSettings and the director. Music volume is
 * applied live while the slider is dragged, while sensitivity and the boost values are written
 * back only in OnClose. With a gamepad, MaintainFocus keeps a control selected by restoring the
 * last selected object whenever the selection is lost. Resetting to defaults goes through the
 * director and then refills the sliders.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Gameplay;
using Game.Settings;

namespace Game.GUI
{
    public class NintendoPauseView : View
    {
        #region Fields

        private Slider m_HorizontalLookSensitivity;
        private Slider m_VerticalLookSensitivity;
        private Slider m_MusicVolume;
        private Slider m_SensitivityBoost;
        private Slider m_SensitivityBoostAfter;
        private Toggle m_ToggleLookAssistant;
        private Button m_ButtonExitToMenu;
        private Button m_ButtonResume;
        private Button m_ButtonResetToDefault;
        /// <summary>
        /// Upper bound of look sensitivity per axis. The sensitivity sliders hold a 0 to 1 fraction
        /// of this value.
        /// </summary>
        private Vector2 m_MaxLookSensitivity;
        /// <summary>
        /// Last non-null selection seen by MaintainFocus. It is restored when the event system has
        /// no selection.
        /// </summary>
        private GameObject m_LastSelectedGO;
        /// <summary>
        /// Player settings taken from the director on each open. They supply the ranges for the two
        /// boost sliders.
        /// </summary>
        private PlayerSettings m_PlayerSettings;

        #endregion 

        protected override void OnInitialize()
        {
            base.OnInitialize();

            m_HorizontalLookSensitivity = this.GetComponentInChildren<Slider>("HorizontalLookSensitivity", true);
            m_VerticalLookSensitivity = this.GetComponentInChildren<Slider>("VerticalLookSensitivity", true);
            m_SensitivityBoost = this.GetComponentInChildren<Slider>("SensitivityBoost", true);
            m_SensitivityBoostAfter = this.GetComponentInChildren<Slider>("SensitivityBoostAfter", true);
            m_MusicVolume = this.GetComponentInChildren<Slider>("MusicVolumeSlider", true);
            m_ButtonResume = this.GetComponentInChildren<Button>("ButtonResume", true);
            m_ButtonExitToMenu = this.GetComponentInChildren<Button>("ButtonMainMenu", true);
            m_ButtonResetToDefault = this.GetComponentInChildren<Button>("ButtonResetToDefault", true);
            // Cached once here. Every conversion between slider fraction and stored sensitivity
            // uses this value.
            m_MaxLookSensitivity = SettingsManager.Instance.GameSettings.GetSensitivity().Max;

            m_MusicVolume.onValueChanged.AddListener(OnMusicVolumeValueChanged);
            m_ButtonResume.onClick.AddListener(OnButtonResumeClicked);
            m_ButtonExitToMenu.onClick.AddListener(OnButtonMainMenuClicked);
            m_ButtonResetToDefault.onClick.AddListener(OnButtonResetToDefaultClicked);
        }

        protected override void OnDeinitialize()
        {
            base.OnDeinitialize();

            if (m_MusicVolume != null)
            {
                m_MusicVolume.onValueChanged.RemoveAllListeners();
            }

            if (m_ButtonResume != null)
            {
                m_ButtonResume.onClick.RemoveAllListeners();
            }

            if (m_ButtonExitToMenu != null)
            {
                m_ButtonExitToMenu.onClick.RemoveAllListeners();
            }
            
            if (m_ButtonResetToDefault != null)
            {
                m_ButtonResetToDefault.onClick.RemoveAllListeners();
            }

            if (m_ToggleLookAssistant != null)
            {
                m_ToggleLookAssistant.onValueChanged.RemoveAllListeners();
            }
        }

        protected override void OnOpen()
        {
            base.OnOpen();

            GameplayDirector gameplayDirector = Frontend.GameplayDirector;

            // This must be set before ShowControlsInInitialState, because the boost slider setup
            // reads it.
            m_PlayerSettings = gameplayDirector.GameSettings.Player;

            gameplayDirector.Pause(true);

            ShowControlsInInitialState();
        }

        protected override void OnClose()
        {
            GameplayDirector gameplayDirector = Frontend.GameplayDirector;

            // Slider fractions are clamped to [0.01, 1] and scaled by the maximum. With a maximum
            // x of 5, a slider at 0 gives 0.05 and one at 0.5 gives 2.5, so sensitivity never
            // reaches zero.
            float x = Mathf.Clamp(m_HorizontalLookSensitivity.value, 0.01f, 1.0f) * m_MaxLookSensitivity.x;
            float y = Mathf.Clamp(m_VerticalLookSensitivity.value, 0.01f, 1.0f) * m_MaxLookSensitivity.y;

            gameplayDirector.Pause(false);
            gameplayDirector.SetLookSensitivity(new Vector2(x, y));
            gameplayDirector.MusicVolume = m_MusicVolume.value;

            // Boost values are saved after unpausing. base.OnClose runs last, after every value
            // has been written.
            SaveGamepadSpecificChanges();

            base.OnClose();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // Cancel closes the view on button release, not on press.
            if (Input.GetButtonUp("Cancel"))
            {
                Close();
            }

            // Focus is only kept for gamepads. With other controllers an empty selection is left
            // as it is.
            if (Frontend.ControllerType == EControllerType.Gamepad)
            {
                MaintainFocus();
            }
        }

        #region EventCallbacks

        private void OnMusicVolumeValueChanged(float value)
        {
            Frontend.GameplayDirector.MusicVolume = value;
        }

        private void OnButtonMainMenuClicked()
        {
            ExitToMainMenu();
        }

        private void OnButtonResumeClicked()
        {
            Close();
        }

        private void OnButtonResetToDefaultClicked()
        {
            // After the director resets the options, the sliders are refilled from the reset
            // values and gamepad focus returns to the music slider.
            Frontend.GameplayDirector.ResetOptionsToDefault();

            ShowControlsInInitialState();
        }

        #endregion

        private void SetFocus(Selectable selectable)
        {
            // Focus is only forced for gamepads, so other controllers start with no control
            // pre-selected.
            if (Frontend.ControllerType != EControllerType.Gamepad)
                return;

            selectable.Select();
            selectable.OnSelect(null);
        }
        #region SettingsDisplay

        private void SetSliderLookSensitivity()
        {
            Vector2 v = UserSettings.GetLookSensitivity();

            // Inverse of OnClose: the stored absolute sensitivity is divided by the maximum. For
            // example, 2.5 with a maximum of 5 shows as 0.5.
            m_HorizontalLookSensitivity.value = v.x / m_MaxLookSensitivity.x;
            m_VerticalLookSensitivity.value   = v.y / m_MaxLookSensitivity.y;
        }

        private void SetSliderSensitivityBoost()
        {
            Vector2 sensitivityBoost = UserSettings.GetSensitivityBoost();

            SensitivityAssistantSettings settings = m_PlayerSettings.GamepadSettings.HorizontalLookAssistant;

            // The range comes from the horizontal look assistant. It is set before the value
            // because a Slider clamps its value to its current range.
            m_SensitivityBoost.minValue = settings.SpeedBoostRange.Min;
            m_SensitivityBoost.maxValue = settings.SpeedBoostRange.Max;

            // Only the x component is shown. SaveGamepadSpecificChanges keeps the stored y.
            m_SensitivityBoost.value = sensitivityBoost.x;
        }

        private void SetSliderSensitivityBoostAfter()
        {
            Vector2 sensitivityBoostAfter = UserSettings.GetSensitivityBoostAfter();

            SensitivityAssistantSettings settings = m_PlayerSettings.GamepadSettings.HorizontalLookAssistant;

            // Same order as the boost slider, using the after-boost range.
            m_SensitivityBoostAfter.minValue = settings.SpeedBoostAfterRange.Min;
            m_SensitivityBoostAfter.maxValue = settings.SpeedBoostAfterRange.Max;

            m_SensitivityBoostAfter.value = sensitivityBoostAfter.x;
        }

        private void SetSliderMusicVolume()
        {
            // Setting value also raises onValueChanged when the value changes, which writes the
            // same volume back to the director.
            m_MusicVolume.value = Frontend.GameplayDirector.MusicVolume;
        }

        #endregion

        private void ExitToMainMenu()
        {
            GameplayDirector gameplayDirector = Frontend.GameplayDirector;

            // Unpauses before ending the game through the scene, which is expected to be a
            // GameScene here.
            gameplayDirector.Pause(false);

            (Frontend.Scene as GameScene).FinishGame(false, true);
        }

        private void MaintainFocus()
        {
            // A non-null selection is remembered. When there is none, the remembered control is
            // selected again so gamepad navigation keeps a starting point.
            GameObject active = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;

            if (active != null)
            {
                m_LastSelectedGO = active;
            }
            else
            {
                FocusLastSelectedGameObject();
            }
        }

        private void FocusLastSelectedGameObject()
        {
            if (m_LastSelectedGO == null)
                return;

            // Reselection uses the same Select and OnSelect(null) pair as SetFocus. The remembered
            // object must carry a Selectable.
            Selectable selectable = m_LastSelectedGO.GetComponent<Selectable>();

            selectable.Select();
            selectable.OnSelect(null);
        }

        private void SaveGamepadSpecificChanges()
        {
            GameplayDirector gameplayDirector = Frontend.GameplayDirector;

            // Uses the director's controller type rather than Frontend's. With any controller
            // other than a gamepad, the boost sliders are not saved.
            if (gameplayDirector.ControllerType != EControllerType.Gamepad)
                return;

            Vector2 sensitivityBoost = UserSettings.GetSensitivityBoost();
            Vector2 sensitivityBoostAfter = UserSettings.GetSensitivityBoostAfter();

            // Only x is replaced by the slider value. y keeps its stored value before both vectors
            // go to the director.
            sensitivityBoost.x = m_SensitivityBoost.value;
            sensitivityBoostAfter.x = m_SensitivityBoostAfter.value;

            gameplayDirector.SetSensitivityBoost(sensitivityBoost);
            gameplayDirector.SetSensitivityBoostAfter(sensitivityBoostAfter);
        }

        private void ShowControlsInInitialState()
        {
            // Music volume and look sensitivity are filled before the boost sliders, which need
            // m_PlayerSettings from OnOpen.
            SetSliderMusicVolume();
            SetSliderLookSensitivity();
            SetSliderSensitivityBoost();
            SetSliderSensitivityBoostAfter();

            SetFocus(m_MusicVolume);
        }
    }
}
