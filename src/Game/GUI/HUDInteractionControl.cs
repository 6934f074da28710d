/*
 * Drives the prompt for the interactive object the player is near. Show stores the object and the
 * player, and the control keeps them until OnHide sets both to null. With touch or keyboard and
 * mouse, an on-screen button appears when the object can be used or has a hint, and GetShowUseIcon
 * picks the use or place icon; with a gamepad a hint shows instead. A button click or the Interact
 * input calls ActivateInteraction. Success hides a finished object, and failure fades in a hint
 * that UpdateText later fades out.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Gameplay;

namespace Game.GUI
{
    public class HUDInteractionControl : HUDButtonControl
    {
        /// <summary>
        /// Most methods return early while this is null, so it also marks whether a prompt is
        /// active.
        /// </summary>
        private InteractiveObject m_Interaction;
        private Player m_Player;

        private Text m_TextHint;
        private Text m_TextItemName;
        private Image m_ImageUse;
        private Image m_ImagePlace;

        /// <summary>
        /// Zero means no fade-out is pending; TextReset and UpdateText both put it back to zero.
        /// </summary>
        private float m_TextFadeOutTime;

        /// <summary>
        /// Seconds left before another click may activate. For example, a click sets 0.5, and at 60
        /// fps about 30 frames of OnUpdate pass before the next click goes through.
        /// </summary>
        private float m_ButtonReactivationTime;
        private float BUTTON_REACTIVATION_DELAY = 0.5f;

        /// <summary>
        /// Seconds for the hint to fade in and to fade out.
        /// </summary>
        [SerializeField]
        private float m_TextFadeDuration = 0.25f;

        /// <summary>
        /// Seconds the hint stays fully shown before its fade-out begins.
        /// </summary>
        [SerializeField]
        private float m_TextDuration = 3f;

        /// <summary>
        /// Both fields must be set before IsInteractionControlVisible runs, because it reads them.
        /// Here the item name is written even when empty, while OnShow skips empty names.
        /// </summary>
        public void Show(InteractiveObject interaction, Player player)
        {
            m_Interaction = interaction;
            m_Player      = player;

            // Gamepads do not use the on-screen button.
            if (ControllerType != EControllerType.Gamepad)
            {
                m_Button.gameObject.SetActive(IsInteractionControlVisible());
            }
            
            m_TextItemName.gameObject.SetActive(true);
            m_TextItemName.text = interaction.ItemName;

            Show();
        }

        /// <summary>
        /// Runs OnHide directly, which also cancels the hint and drops the stored object and
        /// player.
        /// </summary>
        public void Hide()
        {
            if (m_Button != null)
            {
                m_Button.gameObject.SetActive(false);
            }

            m_TextItemName.gameObject.SetActive(false);

            OnHide();
        }

        /// <summary>
        /// Dropping an item changes what the player holds, so the button visibility and the use or
        /// place icon are worked out again. OnShow is called directly for that refresh.
        /// </summary>
        public void OnPlayerItemDropped()
        {
            if (m_Interaction == null)
            {
                return;
            }

            if (ControllerType != EControllerType.Gamepad)
            {
                m_Button.gameObject.SetActive(IsInteractionControlVisible());
            }

            OnShow();
        }

        /// <summary>
        /// Example: two clicks 0.2 s apart. The first sets the timer to 0.5 and activates; the
        /// second finds 0.3 left and returns.
        /// </summary>
        protected override void OnButtonClicked()
        {
            base.OnButtonClicked();

            if (m_ButtonReactivationTime > 0f)
            {
                return;
            }

            m_ButtonReactivationTime = BUTTON_REACTIVATION_DELAY;

            ActivateInteraction();
        }

        protected override void OnShow()
        {
            base.OnShow();

            if (m_Interaction == null)
            {
                return;
            }

            if (ControllerType != EControllerType.Gamepad)
            {
                bool showUseIcon = GetShowUseIcon();

                m_ImageUse.gameObject.SetActive(showUseIcon);
                m_ImagePlace.gameObject.SetActive(!showUseIcon);
            }
            else if (IsInteractionControlVisible())
            {
                ShowHint(true);
            }

            // An empty item name returns here and leaves the name text as it was.
            if (m_Interaction.ItemName.IsNullOrEmpty())
            {
                return;
            }

            m_TextItemName.text = m_Interaction.ItemName;
            m_TextItemName.gameObject.SetActive(true);
        }

        /// <summary>
        /// True selects the use icon and false the place icon. It returns false only when all of
        /// these hold: the player holds an item with an ID, the object has an ActivationItemID,
        /// FinishAfterActivation is true, and the two IDs match. It reads m_Player without a null
        /// check, so it relies on Show having set it.
        /// </summary>
        private bool GetShowUseIcon()
        {
            IPlayerItem playerItem = m_Player.HoldingItem;
            if (playerItem == null)
            {
                return true;
            }

            if (playerItem.ItemID.IsNullOrEmpty())
            {
                return true;
            }

            string activationItemID = m_Interaction.ActivationItemID;
            if (activationItemID.IsNullOrEmpty())
            {
                return true;
            }

            if (m_Interaction.FinishAfterActivation == false)
            {
                return true;
            }

            return (activationItemID != playerItem.ItemID);
        }

        /// <summary>
        /// After the fields are cleared, OnUpdate ignores the Interact input and OnShow returns
        /// early until the next Show.
        /// </summary>
        protected override void OnHide()
        {
            base.OnHide();

            TextReset();

            HideHint();

            m_TextItemName.text = string.Empty;
            m_TextItemName.gameObject.SetActive(false);

            m_Interaction = null;
            m_Player      = null;
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // The cooldown and the hint timing advance before the null check, so they keep running
            // on frames with no object.
            if (m_ButtonReactivationTime > 0f)
            {
                m_ButtonReactivationTime -= Time.deltaTime;
            }
            
            UpdateText();

            if (m_Interaction == null)
            {
                return;
            }

            // This input path calls ActivateInteraction without the click cooldown that
            // OnButtonClicked applies.
            if (IsInputButtonDown("Interact"))
            {
                ActivateInteraction();
            }
        }

        /// <summary>
        /// Show, OnShow and TextReset use these children, so they must exist before those run.
        /// TextReset then starts the hint fully transparent.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();

            m_TextHint       = this.GetComponentInChildren<Text> ("TextHint", true);
            m_TextItemName   = this.GetComponentInChildren<Text> ("TextItemName", true);

            m_ImageUse       = this.GetComponentInChildren<Image>("ImageUse", true);
            m_ImagePlace     = this.GetComponentInChildren<Image>("ImagePlace", true);

            TextReset();
        }

        private void TextReset()
        {
            // A duration of 0 sets the alpha at once rather than fading.
            m_TextHint.CrossFadeAlpha(0f, 0f, false);
            m_TextFadeOutTime = 0f;
        }

        /// <summary>
        /// m_TextFadeOutTime is an absolute level time. For example, a hint shown at 10s with
        /// m_TextDuration 3 starts fading at 13s over m_TextFadeDuration.
        /// </summary>
        private void UpdateText()
        {
            if (m_TextFadeOutTime == 0f)
            {
                return;
            }

            if (Time.timeSinceLevelLoad < m_TextFadeOutTime)
            {
                return;
            }

            // The fade-out starts once, and resetting the time keeps it from restarting on every
            // frame.
            m_TextHint.CrossFadeAlpha(0f, m_TextFadeDuration, false);
            m_TextFadeOutTime = 0f;
        }

        private void ShowImage(bool isUse)
        {
            m_ImageUse.gameObject.SetActive(isUse);
            m_ImagePlace.gameObject.SetActive(!isUse);
        }

        /// <summary>
        /// A successful use hides the prompt only when IsFinished is set, so reusable objects keep
        /// it. On failure, a blocker's BlockingText replaces ActivationHint only when it is
        /// non-empty. For example, an empty ActivationHint with a blocker text shows the blocker
        /// text, and if both are empty nothing is shown.
        /// </summary>
        private void ActivateInteraction()
        {
            bool interactionSucceeded = m_Interaction.Interact(m_Player);

            if (interactionSucceeded)
            {
                if (m_Interaction.IsFinished)
                {
                    Hide();
                }
            }
            else
            {
                // Show hint            
                string hint = m_Interaction.ActivationHint;

                InteractiveObject blocker = m_Interaction.GetFirstBlocker();
                if (blocker != null)
                {
                    hint = !blocker.BlockingText.IsNullOrEmpty() ? blocker.BlockingText : hint;
                }

                if (hint.IsNullOrEmpty())
                {
                    return;
                }

                m_TextHint.gameObject.SetActive(true);
                // Resetting first cancels any running fade and pending fade-out, so the new text
                // fades in from zero.
                TextReset();

                m_TextHint.text = hint;
                m_TextHint.CrossFadeAlpha(1f, m_TextFadeDuration, false);

                m_TextFadeOutTime = Time.timeSinceLevelLoad + m_TextDuration;
            }
        }

        /// <summary>
        /// An object that cannot be used still shows the control when it has an ActivationHint, so
        /// pressing it can show that hint.
        /// </summary>
        private bool IsInteractionControlVisible()
        {
            if (m_Player == null)
            {
                return false;
            }

            if (m_Interaction == null)
            {
                return false;
            }

            var canInteract  = m_Interaction.CanInteract(m_Player);
            return canInteract || !m_Interaction.ActivationHint.IsNullOrEmpty();
        }
    }
}
