/*
 * Shows a hold-to-escape prompt while a triggered trap is active. Pressing the control or the
 * Disarm input starts a countdown from the trap's DisarmDuration. Each update subtracts elapsed
 * time while held and adds it back while released, clamped to that duration, and the progress
 * image fills as the countdown falls. Reaching zero despawns the trap and hides the prompt. A trap
 * that is missing or no longer active also hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Game.Gameplay;

namespace Game.GUI
{
    public class HUDTrapEscapeControl : HUDControl, IPointerDownHandler, IPointerUpHandler
    {
        private Trap     m_Trap;
        private Image    m_Progress;

        /// <summary>
        /// float.MinValue means no disarm has started, and any negative value makes OnUpdate skip
        /// the countdown. OnHide restores it.
        /// </summary>
        private float m_RemainingDisarmTime = float.MinValue;
        private bool m_IsPressed;

        public void TrapTriggered (Trap trap)
        {
            // OnShow resets the progress fill.
            Show();

            m_Trap = trap;
        }

        protected override void OnInitialize ()
        {
            base.OnInitialize();

            m_Progress = this.GetComponentInChildren<Image>("Progress", true);
        }

        protected override void OnShow()
        {
            base.OnShow();

            ShowHint(true);

            m_Progress.fillAmount = 0f;
        }

        protected override void OnHide()
        {
            base.OnHide();

            HideHint();

            m_RemainingDisarmTime = float.MinValue;
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            
            if (m_Trap == null || m_Trap.IsActive == false)
            {
                Hide();
                return;
            }

            if (IsInputButtonDown("Disarm"))
            {
                StartDisarmingProcess();
            }

            if (IsInputButtonUp("Disarm"))
            {
                EndDisarmingProcess();
            }

            if (m_RemainingDisarmTime < 0f)
            {
                return;
            }

            float sign = m_IsPressed ? -1f : 1f;
            // Example: with a DisarmDuration of 2, holding for 1.5 s leaves 0.5 and a fill of
            // 0.75. Releasing for 0.5 s brings it back to 1.0 and a fill of 0.5.
            m_RemainingDisarmTime = Mathf.Clamp(m_RemainingDisarmTime + Time.deltaTime * sign, 0f, m_Trap.DisarmDuration);

            m_Progress.fillAmount = 1f - m_RemainingDisarmTime / m_Trap.DisarmDuration;

            // The clamp's lower bound makes an exact zero reachable.
            if (m_RemainingDisarmTime == 0f)
            {
                m_Trap.Despawn();

                Hide();
            }
        }

        void IPointerDownHandler.OnPointerDown (PointerEventData eventData)
        {
            StartDisarmingProcess();
        }

        void IPointerUpHandler.OnPointerUp (PointerEventData eventData)
        {
            EndDisarmingProcess();
        }

        /// <summary>
        /// The countdown resets only from the not-started value or zero, so pressing again resumes
        /// partial progress instead of restarting it.
        /// </summary>
        private void StartDisarmingProcess ()
        {
            m_IsPressed = true;

            if (m_RemainingDisarmTime > 0f)
            {
                return;
            }

            m_RemainingDisarmTime = m_Trap.DisarmDuration;
        }

        private void EndDisarmingProcess ()
        {
            m_IsPressed = false;
        }
    }
}
