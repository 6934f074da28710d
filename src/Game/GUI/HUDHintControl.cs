/*
 * Hint with an icon and a text that switches between two localized strings. Both strings are
 * resolved once on initialize, and the hint starts inactive. Owners select a text through the
 * visibility properties and then call Show.
 */
using Game.Attributes;
using Game.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Game.GUI {
	public class HUDHintControl : GUIBehaviour {
		[HeaderAttribute("Texts")]
		[LocalizeID]
		[SerializeField]
		private int m_PositiveTextID;
		[LocalizeID]
		[SerializeField]
		private int m_NegativeTextID;

		public Sprite[] m_Icons;

		public int[] spriteWidth;
		public int[] spriteHeight;

		private Image m_Icon;
		private Text m_Text;
		private string m_PositiveText;
		private string m_NegativeText;
		private int m_SelectedTextID;

		public HUDHintControl() {
		}

		/// <summary>
		/// The getter compares the selected ID. The setter ignores the assigned value: any
		/// assignment selects the positive text. If both IDs are equal, both getters report true.
		/// </summary>
		public bool IsPositeTextVisible {
			get {
				return m_SelectedTextID == m_PositiveTextID;
			}
			set {
				SetPositiveText();
			}
		}

		public bool IsNegativeTextVisible {
			get {
				return m_SelectedTextID == m_NegativeTextID;
			}
			set {
				SetNegativeText();
			}
		}

		/// <summary>
		/// Callers holding a HUDHintControl reach this method rather than GUIBehaviour.Hide. It
		/// deactivates through OnHide.
		/// </summary>
		public void Hide() {
			OnHide();
		}

		protected override void OnInitialize() {
			base.OnInitialize();
			m_Icon = GetComponentInChildren<Image>(true);
			m_Text = GetComponentInChildren<Text>(true);
			m_PositiveText = LocalizationManager.Instance.GetText(m_PositiveTextID);
			m_NegativeText = LocalizationManager.Instance.GetText(m_NegativeTextID);
			// Starts hidden, so the hint appears only once HUDControl.ShowHint shows it.
			SetActive(false);
		}

		protected override void OnShow() {
			base.OnShow();
		}

		protected override void OnHide() {
			base.OnHide();
			SetActive(false);
		}

		private void SetPositiveText() {
			m_Text.text = m_PositiveText;
			m_SelectedTextID = m_PositiveTextID;
		}

		private void SetNegativeText() {
			m_Text.text = m_NegativeText;
			m_SelectedTextID = m_NegativeTextID;
		}
	}
}
