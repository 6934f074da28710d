/*
 * Pause screen for standalone play. It pauses the gameplay director, unlocks the cursor and shows
 * music volume, look sensitivity and, when present, two look-assistant boost sliders.
 * ShowControlsInInitialState fills the sliders. Music volume is applied live, and sensitivity,
 * volume and boost values are written back in OnClose, which also locks the cursor again. Cancel
 * closes the view only after a short input lock has run out. The boost sliders are skipped
 * wherever IsSliderReady finds them missing or inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Gameplay;
using Game.Settings;

namespace Game.GUI
{
    public class StandalonePauseView : View
    {
        /// <summary>
        /// Seconds after opening during which Cancel is ignored, counted in unscaled time.
        /// </summary>
        private const float INPUT_LOCK_TIME = 0.1f;

        #region Fields

        private Slider m_HorizontalLookSensitivity;
        private Slider m_VerticalLookSensitivity;
        private Slider m_MusicVolume;
        private Slider m_SensitivityBoost;
        private Slider m_SensitivityBoostAfter;
        private Button m_ButtonExitToMenu;
        private Button m_ButtonResume;
        private Button m_ButtonResetToDefault;
        private Vector2 m_MaxLookSensitivity;
        private PlayerSettings m_PlayerSettings;
        /// <summary>
        /// Remaining lock time. OnOpen sets it to INPUT_LOCK_TIME and GetIsInputLocked counts it
        /// down.
        /// </summary>
        private float m_InputLockTime;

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
            // Cached once. The fraction conversion in both directions uses it.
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
        }

        protected override void OnOpen()
        {
            base.OnOpen();

            GameplayDirector gameplayDirector = Frontend.GameplayDirector;

            // Set before ShowControlsInInitialState, because the boost slider setup reads it.
            m_PlayerSettings = gameplayDirector.GameSettings.Player;

            gameplayDirector.Pause(true);

            ShowControlsInInitialState();

            // Restarts the Cancel lock on every open, so a Cancel press within the first 0.1 s
            // does not close the view.
            m_InputLockTime = INPUT_LOCK_TIME;

            InputUtils.UnlockCorsor();
        }

        protected override void OnClose()
        {
            GameplayDirector gameplayDirector = Frontend.GameplayDirector;

            // The fraction is clamped to [0.01, 1] and multiplied by the maximum. A slider at 0.2
            // with a maximum x of 5 gives 1.0, and a slider at 0 gives 0.05.
            float x = Mathf.Clamp(m_HorizontalLookSensitivity.value, 0.01f, 1.0f) * m_MaxLookSensitivity.x;
            float y = Mathf.Clamp(m_VerticalLookSensitivity.value, 0.01f, 1.0f) * m_MaxLookSensitivity.y;

            gameplayDirector.Pause(false);
            gameplayDirector.SetLookSensitivity(new Vector2(x, y));
            gameplayDirector.MusicVolume = m_MusicVolume.value;

            SaveGamepadSpecificChanges();

            // The cursor is locked again only after every value is written, and before
            // base.OnClose.
            InputUtils.LockCorsor();

            base.OnClose();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // Unlocked every frame while the view is open, so any lock applied in between is
            // undone.
            InputUtils.UnlockCorsor();

            // GetIsInputLocked is evaluated first, so the countdown advances every frame and not
            // only when Cancel is pressed.
            if (!GetIsInputLocked() && Input.GetButtonDown("Cancel"))
            {
                Close();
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
            // Refills the sliders from the reset values. The boost sliders are refilled only if
            // IsSliderReady accepts them.
            Frontend.GameplayDirector.ResetOptionsToDefault();

            ShowControlsInInitialState();
        }

        #endregion

        #region Settings

        private void SetSliderLookSensitivity()
        {
            Vector2 v = UserSettings.GetLookSensitivity();

            m_HorizontalLookSensitivity.value = v.x / m_MaxLookSensitivity.x;
            m_VerticalLookSensitivity.value   = v.y / m_MaxLookSensitivity.y;
        }

        private void SetSliderSensitivityBoost()
        {
            // Returns early when the slider is missing or inactive, leaving its range and value
            // untouched.
            if (!IsSliderReady(m_SensitivityBoost))
                return;

            Vector2 sensitivityBoost = UserSettings.GetSensitivityBoost();

            SensitivityAssistantSettings settings = m_PlayerSettings.GamepadSettings.HorizontalLookAssistant;

            // The range comes from the horizontal look assistant and is set before the value,
            // because a Slider clamps its value to its current range.
            m_SensitivityBoost.minValue = settings.SpeedBoostRange.Min;
            m_SensitivityBoost.maxValue = settings.SpeedBoostRange.Max;

            // Only x is shown; y stays as stored in UserSettings.
            m_SensitivityBoost.value = sensitivityBoost.x;
        }

        private void SetSliderSensitivityBoostAfter()
        {
            if (!IsSliderReady(m_SensitivityBoostAfter))
                return;

            Vector2 sensitivityBoostAfter = UserSettings.GetSensitivityBoostAfter();

            SensitivityAssistantSettings settings = m_PlayerSettings.GamepadSettings.HorizontalLookAssistant;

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
            // GameScene.
            gameplayDirector.Pause(false);

            (Frontend.Scene as GameScene).FinishGame(false, true);
        }

        private void SaveGamepadSpecificChanges()
        {
            // Both boost sliders must be present and active, and the director must report a
            // gamepad, before anything is saved.
            if (!IsSliderReady(m_SensitivityBoost))
                return;

            if (!IsSliderReady(m_SensitivityBoostAfter))
                return;

            GameplayDirector gameplayDirector = Frontend.GameplayDirector;

            if (gameplayDirector.ControllerType != EControllerType.Gamepad)
                return;

            Vector2 sensitivityBoost = UserSettings.GetSensitivityBoost();
            Vector2 sensitivityBoostAfter = UserSettings.GetSensitivityBoostAfter();

            // Replaces only the x components. The stored y components pass through unchanged.
            sensitivityBoost.x = m_SensitivityBoost.value;
            sensitivityBoostAfter.x = m_SensitivityBoostAfter.value;

            gameplayDirector.SetSensitivityBoost(sensitivityBoost);
            gameplayDirector.SetSensitivityBoostAfter(sensitivityBoostAfter);
        }

        private void ShowControlsInInitialState()
        {
            SetSliderMusicVolume();
            SetSliderLookSensitivity();
            SetSliderSensitivityBoost();
            SetSliderSensitivityBoostAfter();
        }
        
        private bool GetIsInputLocked()
        {
            // Returns false once the time is used up. Otherwise it counts down by unscaled delta
            // time, independent of Time.timeScale, and reports locked for this frame. At 60 frames
            // per second, 0.1 s locks about six frames.
            if (m_InputLockTime <= 0f)
                return false;

            m_InputLockTime = Mathf.Max(0f, m_InputLockTime - Time.unscaledDeltaTime);

            return true;
        }

        private static bool IsSliderReady(Slider slider)
        {
            // activeSelf checks only the slider's own active flag, not its parents'.
            return slider != null && slider.gameObject.activeSelf;
        }
    }
}
