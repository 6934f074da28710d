/*
 * Lets the player pick the normal or dark game mode with the two buttons, a D-pad axis or
 * dedicated mode buttons. It then plays the chosen character's attack animation and sound before
 * moving on to the difficulty view. Both input paths lead into SelectMode, which stores the mode
 * in UserSettings, starts GoNext_Coroutine and sets m_IsWaitingForNextView. That flag and the
 * disabled buttons block further picks and Back until the coroutine calls Next. The flag is
 * cleared again whenever the view opens or closes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Game.GUI
{
    public class NintendoModeSelectionView : NintendoBaseView
    {
        #region Fields

        /// <summary>
        /// Character used for the dark mode. GoNext_Coroutine drives its animator and plays its
        /// sound when the dark mode is picked.
        /// </summary>
        [SerializeField]
        private CharacterData m_CharacterDark;

        [SerializeField]
        private CharacterData m_CharacterNormal;

        /// <summary>
        /// Seconds, in scaled time, that GoNext_Coroutine waits after starting the attack animation
        /// before it moves on.
        /// </summary>
        [SerializeField]
        private float m_WaitForAnimation = 2f;

        private UnityEngine.UI.Button m_ButtonNormal;

        private UnityEngine.UI.Button m_ButtonDark;

        /// <summary>
        /// The running transition coroutine. It is kept so a second pick can stop it before
        /// starting a new one, and it is set back to null when the coroutine finishes.
        /// </summary>
        private Coroutine m_GoNextCoroutine;

        /// <summary>
        /// True from a mode pick until the view is opened or closed again. While it is set,
        /// OnUpdate, OnBack and both pick handlers return early.
        /// </summary>
        private bool m_IsWaitingForNextView;

        #endregion

        #region Methods

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Both buttons are resolved once here. RegisterButtonListeners and EnableButtons then
            // use them without null checks.
            m_ButtonNormal = this.GetComponentInChildren<UnityEngine.UI.Button>("ButtonNormalMode", true);
            m_ButtonDark = this.GetComponentInChildren<UnityEngine.UI.Button>("ButtonDarkMode", true);

            RegisterButtonListeners();
        }

        protected override void OnDeinitialize()
        {
            base.OnDeinitialize();
           
            UnRegisterButtonListeners();
        }

        protected override void OnNext()
        {
            base.OnNext();

            Frontend.Show<NintendoDifficultyView>();
        }

        protected override void OnBack()
        {
            // Back is ignored while the attack animation runs, so the view is not left while the
            // coroutine is still due to call Next.
            if (m_IsWaitingForNextView == true)
                return;

            base.OnBack();
            Frontend.Show<NintendoMainMenuView>();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (IsControlEnabled == false)
                return;

            if (m_IsWaitingForNextView == true)
                return;

            // A D-pad push past 0.1 in either direction only moves the highlight: right goes to
            // the dark button and left to the normal one.
            float x = Input.GetAxis("DpadX");

            if (x > 0.1f)
            {
                SelectControl(m_ButtonDark);
            }

            if (x < -0.1f)
            {
                SelectControl(m_ButtonNormal);
            }

            // The dedicated mode buttons both highlight and confirm. Because of the else-if, a
            // frame with both buttons pressed picks normal.
            if (Input.GetButtonDown("NormalMode"))
            {
                SelectControl(m_ButtonNormal);
                SelectNormalMode();
            }
            else if (Input.GetButtonDown("DarkMode"))
            {
                SelectControl(m_ButtonDark);
                SelectDarkMode();
            }
        }

        private void SelectControl(UnityEngine.UI.Selectable control)
        {
            control.Select();
            // OnSelect(null) is called directly after Select so the button's own select handling
            // runs at once. LastSelected records the button in the base view.
            control.OnSelect(null);

            LastSelected = control;
        }

        protected override void OnOpened()
        {
            base.OnOpened();

            m_IsWaitingForNextView = false;

            EnableButtons(true);
        }

        protected override void OnClose()
        {
            base.OnClose();

            m_IsWaitingForNextView = false;
        }

        #region Event Callbacks

        private void SelectNormalMode()
        {
            // Repeats the guards from OnUpdate, because this method is also the onClick handler
            // and clicks do not pass through OnUpdate.
            if (IsControlEnabled == false)
                return;

            if (m_IsWaitingForNextView == true)
                return;

            LastSelected = m_ButtonNormal;
            SelectMode(EGameMode.Normal);
        }

        private void SelectDarkMode()
        {
            if (IsControlEnabled == false)
                return;

            if (m_IsWaitingForNextView == true)
                return;

            LastSelected = m_ButtonDark;
            SelectMode(EGameMode.Dark);
        }

        private void SelectMode(EGameMode mode)
        {
            PlayClickSound();

            UserSettings.GameMode = mode;

            // Stops any earlier transition so only one coroutine is left to call Next.
            if (m_GoNextCoroutine != null)
            {
                StopCoroutine(m_GoNextCoroutine);
            }

            m_GoNextCoroutine = StartCoroutine(GoNext_Coroutine(mode));

            m_IsWaitingForNextView = true;

            // Disabling the Button components stops further clicks until OnOpened enables them
            // again.
            EnableButtons(false);
        }

        private IEnumerator GoNext_Coroutine(EGameMode mode)
        {
            CharacterData data = (mode == EGameMode.Normal) ? m_CharacterNormal : m_CharacterDark;

            // Attack is set to 0 and held for one frame before the attack value is written. This
            // way the animator sees a change even if the previous value was the same.
            data.Animator.SetInteger("Attack", 0);
            yield return null;

            data.Animator.SetInteger("Attack", data.AttackAnim);

            Frontend.AudioSource.PlayOneShot(data.Sound);

            // WaitForSeconds follows scaled time, so Time.timeScale affects how long this delay
            // lasts.
            yield return new WaitForSeconds(m_WaitForAnimation);

            // Attack is cleared before leaving so the animator is not left on the attack value.
            data.Animator.SetInteger("Attack", 0);

            Next(true);

            m_GoNextCoroutine = null;
        }

        #endregion

        private void RegisterButtonListeners()
        {
            m_ButtonNormal.onClick.AddListener(SelectNormalMode);
            m_ButtonDark.onClick.AddListener(SelectDarkMode);
        }

        private void UnRegisterButtonListeners()
        {
            // The null checks cover buttons that were never found or have already been destroyed
            // by the time of deinitialization.
            if (m_ButtonNormal != null)
            {
                m_ButtonNormal.onClick.RemoveAllListeners();
            }

            if (m_ButtonDark != null)
            {
                m_ButtonDark.onClick.RemoveAllListeners();
            }
        }

        private void EnableButtons(bool enable)
        {
            m_ButtonNormal.enabled = enable;
            m_ButtonDark.enabled   = enable;
        }

        #endregion

        /// <summary>
        /// Marked serializable so both character entries can be filled in the inspector. AttackAnim
        /// is the value written to the animator's Attack integer.
        /// </summary>
        [System.Serializable]
        private class CharacterData
        {
            public Animator Animator;
            public int AttackAnim;
            public AudioClip Sound;
        }
    }
}
