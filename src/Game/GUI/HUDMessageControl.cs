/*
 * Shows a timed text message on the HUD, from either a localized message setting or a raw string.
 * Each Show clears the previous text and fade state. It then sets absolute end and fade-start
 * times from timeSinceLevelLoad and fades the text in. OnUpdate starts the fade-out once and hides
 * the control at the end time, so a new message replaces the current one and restarts its timing.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Localization;

namespace Game.GUI
{
    public class HUDMessageControl : GUIBehaviour
    {
        [SerializeField]
        private float m_TextFadeTime = 0.5f;

        private Text  m_Text;
        private float m_DisplayEndTime;
        private float m_FadeOutTime;
        /// <summary>
        /// Keeps the fade-out to a single start for each message; ResetControl clears it.
        /// </summary>
        private bool  m_isFadingOut;

        public void Show(Settings.MessageSettings message)
        {
            Show();

            // A null message returns after the base Show, without resetting the text or the
            // timing.
            if (message == null)
            {
                return;
            }

            ResetControl();

            gameObject.SetActive(true);

            m_DisplayEndTime = message.DisplayTime + Time.timeSinceLevelLoad;
            // The fade-out starts m_TextFadeTime before the end. For example, a display time of 5 at time
            // 10 gives an end of 15 and a fade start of 14.5.
            m_FadeOutTime = m_DisplayEndTime - m_TextFadeTime;

            m_Text.text = LocalizationManager.Instance.GetText(message.TextID);
            m_Text.CrossFadeAlpha(1f, m_TextFadeTime, false);
        }

        /// <summary>
        /// Same steps as the settings overload, but the string is shown as given, not localized.
        /// Example: duration 3 at time 20 with a fade of 0.5 ends at 23 and starts fading at 22.5.
        /// </summary>
        public void Show(string message, float duration = 5f)
        {
            Show();

            if (message.IsNullOrEmpty())
            {
                return;
            }

            ResetControl();

            gameObject.SetActive(true);

            m_DisplayEndTime = duration + Time.timeSinceLevelLoad;
            m_FadeOutTime = m_DisplayEndTime - m_TextFadeTime;

            m_Text.text = message;
            m_Text.CrossFadeAlpha(1f, m_TextFadeTime, false);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The first Text among the children; every Show path writes through it.
            m_Text = GetComponentInChildren<Text>();

            SetActive(false);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // The display end time stays at or below 0 until the first message, so the control does
            // nothing before that.
            if (m_DisplayEndTime <= 0f)
            {
                return;
            }

            // The flag makes the fade-out start only on the first frame past the fade time.
            if (m_isFadingOut == false && m_FadeOutTime < Time.timeSinceLevelLoad)
            {
                m_Text.CrossFadeAlpha(0f, m_TextFadeTime, false);
                m_isFadingOut = true;
            }

            if (m_DisplayEndTime > Time.timeSinceLevelLoad)
            {
                return;
            }

            // Reached once timeSinceLevelLoad passes the display end time.
            Hide();
        }

        private void ResetControl()
        {
            m_Text.text = string.Empty;

            m_isFadingOut = false;
            // A zero duration makes the text transparent at once, so the next fade-in starts from
            // nothing.
            m_Text.CrossFadeAlpha(0f, 0f, false);
        }
    }
}
