/*
 * Shows a tutorial hint's localized description and button icon inside a canvas group, and changes
 * hints by fading the group out, applying the new data, then fading it back in. Setting Data stops
 * any running fade before starting a new one, so only one coroutine drives the alpha at a time. A
 * null value fades the hint out and leaves it hidden. OnInitialize looks up the child components
 * and records the icon's default size, so it must run before Data is first assigned.
 */
#region Using Statements

using Game.Localization;
using Game.Settings;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Game.GUI
{
    /// <summary>
    /// Shows tutorial text info and image
    /// </summary>
    public class TutorialView : View
    {
        #region Members

        /// <summary>
        /// Data
        /// </summary>
        private TutorialData m_Data = null;

        /// <summary>
        /// Text field
        /// </summary>
        private Text m_Text = null;

        /// <summary>
        /// Icon image
        /// </summary>
        private Image m_Icon = null;

        /// <summary>
        /// Canvas group
        /// </summary>
        private CanvasGroup m_CanvasGroup = null;

        /// <summary>
        /// Coroutine
        /// </summary>
        private Coroutine m_Coroutine = null;

        /// <summary>
        /// Default icon size
        /// </summary>
        private Vector2 m_IconSize = Vector2.zero;

        #endregion

        #region Serialize members

        /// <summary>
        /// Fade speed
        /// </summary>
        [SerializeField]
        private float m_FadeSpeed = 2.0f;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets data
        /// </summary>
        public TutorialData Data
        {
            // Returns the data from the last assignment, even while its fade-in is still running.
            get { return m_Data; }
            // Assigning always restarts the fade, even when the same data is assigned again.
            set { SetData(value); }
        }

        #endregion

        #region Inherited

        /// <summary>
        /// Initialize
        /// </summary>
        protected override void OnInitialize()
        {
            // The base view runs its own setup first; the lookups below only read this view's
            // children.
            base.OnInitialize();

            // Get components
            m_Text = MonoBehaviourExtensions.GetComponentInChildren<Text>(this, "TextDescription", true);
            // The text and icon are found by these child names, so renaming those children in the
            // hierarchy breaks the lookups.
            m_Icon = MonoBehaviourExtensions.GetComponentInChildren<Image>(this, "ImageButton", true);
            m_CanvasGroup = GetComponentInChildren<CanvasGroup>(true);
            // The authored size is kept so that non-Look hints can restore it after the 65 by 65
            // override below.
            m_IconSize = m_Icon.rectTransform.sizeDelta;
        }

        /// <summary>
        /// When view opened
        /// </summary>
        protected override void OnOpened()
        {
            // Opening starts fully transparent, so the first hint fades in from nothing rather
            // than popping in.
            base.OnOpened();

            // Reset alpha
            m_CanvasGroup.alpha = 0.0f;
        }

        /// <summary>
        /// On closed
        /// </summary>
        protected override void OnClose()
        {
            base.OnClose();

            // Reset alpha
            m_CanvasGroup.alpha = 0.0f;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Sets data
        /// </summary>
        private void SetData(TutorialData data)
        {
            m_Data = data;

            // Override icon size
            if (InputUtils.IsKeyboardMouseControl())
            {
                // The size is only touched under keyboard and mouse control; under other control
                // schemes the icon keeps whatever size it last had.
                if (m_Data != null && m_Data.Type == ETutorialType.Look)
                {
                    // Look hints get a fixed 65 by 65 icon under keyboard and mouse control.
                    m_Icon.rectTransform.sizeDelta = new Vector2(65, 65);
                }
                else
                {
                    m_Icon.rectTransform.sizeDelta = m_IconSize;
                }
            }

            // Stop routine if it's running
            if (m_Coroutine != null)
            {
                // Without this, two coroutines would push the alpha in opposite directions. The
                // new fade starts from the current alpha, so a half-visible hint fades out from
                // where it is.
                StopCoroutine(m_Coroutine);
            }

            // Start new routine
            m_Coroutine = StartCoroutine(Fade_Coroutine(data, m_FadeSpeed));
        }

        /// <summary>
        /// Iterator fade routine
        /// </summary>
        private System.Collections.IEnumerator Fade_Coroutine(TutorialData data, float speed = 2f)
        {
            // Hide it
            while (m_CanvasGroup.alpha > 0f)
            {
                // Alpha drops by deltaTime times speed each frame; with the default speed of 2,
                // going from 1 to 0 takes about half a second.
                m_CanvasGroup.alpha -= Time.deltaTime * speed;
                yield return null;
            }

            // Don't do anything
            if (data == null)
            {
                // Clearing the handle means no fade is running, so the next SetData has nothing to
                // stop.
                m_Coroutine = null;
                yield break;
            }

            // Apply localized description
            m_Text.text = LocalizationManager.Instance.GetText(data.DescriptionID);

            // Apply icon
            m_Icon.sprite = data.IconButton;
            // The icon object is hidden when the data has no sprite, so a text-only hint shows no
            // empty image.
            m_Icon.gameObject.SetActive(m_Icon.sprite != null);

            // Show it
            while (m_CanvasGroup.alpha < 1f)
            {
                // Fades in at the same rate as the fade-out, but only after the text and icon have
                // been swapped while the group is invisible.
                m_CanvasGroup.alpha += Time.deltaTime * speed;
                yield return null;
            }

            // No coroutine
            m_Coroutine = null;
        }

        #endregion
    }
}
