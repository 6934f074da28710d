/*
 * Basic in-game pause screen with music volume and two look sensitivity sliders, plus Resume and
 * Main Menu buttons. Opening the view pauses the gameplay director and fills the sliders. Music
 * volume is applied while the slider moves; look sensitivity is converted from slider fractions
 * and applied together with the volume when the view closes. With a gamepad, focus starts on the
 * music slider and MaintainFocus restores the last selection whenever it is lost. With other
 * controllers, the controls' highlight graphics are hidden instead.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Gameplay;
using Game.Settings;

namespace Game.GUI
{
    public class PauseView : View
    {
        #region Fields

        private Slider m_HorizontalLookSensitivity;
        private Slider m_VerticalLookSensitivity;
        private Slider m_MusicVolume;
        private Button m_ButtonExitToMenu;
        private Button m_ButtonResume;
        /// <summary>
        /// Maximum look sensitivity per axis. The sliders show sensitivity as a fraction of this
        /// value.
        /// </summary>
        private Vector2 m_MaxLookSensitivity;
        /// <summary>
        /// Last selection seen with a gamepad. It is selected again when the selection goes empty.
        /// </summary>
        private GameObject m_LastSelectedGO;

        #endregion 

        protected override void OnInitialize()
        {
            base.OnInitialize();

            m_HorizontalLookSensitivity = this.GetComponentInChildren<Slider>("HorizontalLookSensitivitySlider", true);
            m_VerticalLookSensitivity = this.GetComponentInChildren<Slider>("VerticalLookSensitivitySlider", true);
            m_MusicVolume = this.GetComponentInChildren<Slider>("MusicVolumeSlider", true);
            m_ButtonResume = this.GetComponentInChildren<Button>("ButtonResume", true);
            m_ButtonExitToMenu = this.GetComponentInChildren<Button>("ButtonMainMenu", true);
            // Cached once. Both directions of the fraction conversion depend on it.
            m_MaxLookSensitivity = SettingsManager.Instance.GameSettings.GetSensitivity().Max;

            m_MusicVolume.onValueChanged.AddListener(OnMusicVolumeValueChanged);
            m_ButtonResume.onClick.AddListener(OnButtonResumeClicked);
            m_ButtonExitToMenu.onClick.AddListener(OnButtonMainMenuClicked);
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
        }

        protected override void OnOpen()
        {
            base.OnOpen();

            GameplayDirector gameplayDirector = Frontend.GameplayDirector;

            gameplayDirector.Pause(true);

            SetSliderMusicVolume();
            SetSliderLookSensitivity();

            // SetFocus does nothing without a gamepad, which matches the highlight hiding below.
            SetFocus(m_MusicVolume);

            if (Frontend.ControllerType != EControllerType.Gamepad)
            {
                // Without a gamepad, the target graphics of all five controls are deactivated so
                // no control shows a highlight.
                DisableControlsHighlights();
            }
        }

        protected override void OnClose()
        {
            // Each fraction is clamped to [0.01, 1] before scaling. A slider at 0 with a maximum y
            // of 3 still gives 0.03 rather than zero.
            float x = Mathf.Clamp(m_HorizontalLookSensitivity.value, 0.01f, 1.0f) * m_MaxLookSensitivity.x;
            float y = Mathf.Clamp(m_VerticalLookSensitivity.value, 0.01f, 1.0f) * m_MaxLookSensitivity.y;

            GameplayDirector gameplayDirector = Frontend.GameplayDirector;

            gameplayDirector.Pause(false);
            gameplayDirector.SetLookSensitivity(new Vector2(x, y));
            gameplayDirector.MusicVolume = m_MusicVolume.value;

            // base.OnClose runs after unpausing and applying the settings.
            base.OnClose();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // Cancel closes the view on button release.
            if (Input.GetButtonUp("Cancel"))
            {
                Close();
            }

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

        #endregion
        private void SetFocus(Selectable selectable)
        {
            if (Frontend.ControllerType != EControllerType.Gamepad)
                return;

            selectable.Select();
            selectable.OnSelect(null);
        }

        private void SetSliderLookSensitivity()
        {
            Vector2 v = UserSettings.GetLookSensitivity();

            // Stored sensitivity divided by the maximum. For example, 1.5 over 3 puts the slider
            // at 0.5.
            m_HorizontalLookSensitivity.value = v.x / m_MaxLookSensitivity.x;
            m_VerticalLookSensitivity.value   = v.y / m_MaxLookSensitivity.y;
        }

        private void SetSliderMusicVolume()
        {
            m_MusicVolume.value = Frontend.GameplayDirector.MusicVolume;
        }

        private void ExitToMainMenu()
        {
            GameplayDirector gameplayDirector = Frontend.GameplayDirector;

            // Unpauses first, then ends the game through the scene, which is expected to be a
            // GameScene.
            gameplayDirector.Pause(false);

            (Frontend.Scene as GameScene).FinishGame(false, true);
        }

        private void DisableControlsHighlights()
        {
            EnableHighlight(m_HorizontalLookSensitivity, false);
            EnableHighlight(m_VerticalLookSensitivity, false);
            EnableHighlight(m_MusicVolume, false);
            EnableHighlight(m_ButtonResume, false);
            EnableHighlight(m_ButtonExitToMenu, false);
        }

        private static void EnableHighlight(UnityEngine.UI.Selectable selectable, bool enable)
        {
            // The target graphic is the one a Selectable uses for its state transitions. Controls
            // without one are skipped.
            Graphic graphic = selectable.targetGraphic;

            if (graphic == null)
                return;

            // Deactivates the graphic's whole GameObject, not just its color.
            graphic.gameObject.SetActive(enable);
        }

        private void MaintainFocus()
        {
            // A non-null selection is remembered. When the selection goes null, the remembered
            // control is selected again.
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

            // The remembered object must still have a Selectable component.
            Selectable selectable = m_LastSelectedGO.GetComponent<Selectable>();

            selectable.Select();
            selectable.OnSelect(null);
        }
    }
}
