/*
 * Base class for menus driven by a controller. On open it focuses the remembered control, or else
 * the default one, and starts a short delay before input is accepted. Every frame it counts that
 * delay down, maps Cancel to Back, and puts focus back on the last selected object if the event
 * system loses its selection. Subclasses respond through OnNext and OnBack. Next plays the click
 * sound unless it is told to be silent, and the default OnBack also plays it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.GUI
{
    public abstract class NintendoBaseView : View
    {
        public Selectable DefaultControl;
        public AudioClip ClickSound;

        private GameObject m_LastSelectedGO;
        /// <summary>
        /// Counts down to zero, and controls count as enabled only at zero. Example: with 0.25 s at
        /// 60 fps, about 15 frames pass before Cancel is read.
        /// </summary>
        private float m_EnableControlsTimer = 0f;

        public float EnableControlsAfter = 0.25f;

        public Selectable LastSelected
        {
            get;
            protected set;
        }

        protected bool IsAutoFocus { get; private set; }

        protected bool IsControlEnabled
        {
            get { return m_EnableControlsTimer <= 0f; }
        }

        protected virtual void OnNext() { }

        protected virtual void OnBack()
        {
            PlayClickSound();
        }

        public void Next()
        {
            Next(false);
        }

        public void Next(bool silent)
        {
            if (!silent)
            {
                PlayClickSound();
            }

            OnNext();
        }

        public void Back()
        {
            OnBack();
        }

        protected void PlayClickSound()
        {
            Frontend.AudioSource.PlayOneShot(ClickSound);
        }

        protected void SetEnableControlTimer()
        {
            m_EnableControlsTimer = EnableControlsAfter;
        }

        protected override void OnOpen()
        {
            SetEnableControlTimer();

            if (LastSelected != null)
            {
                LastSelected.Select();
                // OnSelect is called directly so the selected state is applied even when this
                // control was already the event system's selection.
                LastSelected.OnSelect(null);
                return;
            }

            if (DefaultControl == null) return;

            DefaultControl.Select();
            DefaultControl.OnSelect(null);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (m_EnableControlsTimer > 0f)
            {
                // Clamped at zero so IsControlEnabled, which tests for <= 0, becomes true exactly
                // once the delay has run out.
                m_EnableControlsTimer = Mathf.Max(m_EnableControlsTimer - Time.deltaTime, 0f);
            }

            if (IsControlEnabled && Input.GetButtonDown("Cancel"))
            {
                Back();
            }

            MaintainFocus();
        }

        private void MaintainFocus()
        {
            var curretSelectedGO = EventSystem.current.currentSelectedGameObject;

            if (curretSelectedGO != null)
            {
                m_LastSelectedGO = curretSelectedGO;
                return;
            }

            // The flag is raised only while focus is being restored, so subclass code can tell an
            // automatic refocus from a move the player made.
            IsAutoFocus = true;
            FocusLastSelectedGameObject();
            IsAutoFocus = false;
        }

        private void FocusLastSelectedGameObject()
        {
            // Nothing can be restored until some object has been selected at least once.
            if (m_LastSelectedGO == null) return;

            var selectable = m_LastSelectedGO.GetComponent<Selectable>();
            selectable.Select();
            selectable.OnSelect(null);
        }
    }
}
