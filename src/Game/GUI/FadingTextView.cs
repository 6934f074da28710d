/*
 * A text popup that fades in and out. Each time it opens it plays a sound and sets a close time;
 * once that time passes it closes itself with a fade. The text's alpha follows the fade alpha that
 * the base class reports.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.GUI
{
    public class FadingTextView : FadingView
    {
        /// <summary>
        /// Seconds to wait after opening before closing on its own. Zero or less never sets a close
        /// time, so the popup stays open.
        /// </summary>
        [SerializeField]
        private float m_AutoCloseAfter = 5f;

        [SerializeField]
        private AudioClip m_OpenSound;

        private Text m_Text;
        private float m_CloseTime;

        /// <summary>
        /// Subclasses override this to supply the text. The default returns the text already shown,
        /// so writing it back in OnOpen changes nothing.
        /// </summary>
        protected virtual string GetText()
        {
            return m_Text.text;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            m_Text = GetComponentInChildren<Text>(true);
        }

        protected override void OnOpen()
        {
            base.OnOpen();

            if (m_AutoCloseAfter > 0)
            {
                m_CloseTime = Time.timeSinceLevelLoad + m_AutoCloseAfter;
            }

            m_Text.text = GetText();
            AudioPlayOneShot(m_OpenSound);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // Returns while a fade-out close is running, so Close is not called again on every
            // frame.
            if (IsFadeOutClosing) return;

            if (m_CloseTime <= 0) return;

            // Example: opened at 12 s with a delay of 5, it closes on the first frame at or after
            // 17 s.
            if (m_CloseTime > Time.timeSinceLevelLoad) return;

            Close(true);
        }

        protected override void OnAlphaChanged(float alpha)
        {
            base.OnAlphaChanged(alpha);

            var color = m_Text.color;
            color.a = alpha;
            m_Text.color = color;
        }
    }
}
