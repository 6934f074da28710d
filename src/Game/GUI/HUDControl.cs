/*
 * Base for HUD controls that can show a child HUDHintControl and read input. The hint is found
 * once on initialize and may be missing, in which case the hint calls do nothing. Input helpers
 * report nothing while the game is paused.
 */
using UnityEngine;

namespace Game.GUI {
	public abstract class HUDControl : GUIBehaviour {
		private HUDHintControl m_Hint;

		protected HUDControl() {
		}

		public EControllerType ControllerType {
			get {
				return Frontend != null ? Frontend.ControllerType : EControllerType.Unknown;
			}
		}

		/// <summary>
		/// Hints appear only on gamepad. isPositive picks which text is selected, and the hint
		/// object is activated only if it is not already active.
		/// </summary>
		public void ShowHint(bool isPositive = true) {
			if (m_Hint == null) {
				return;
			}
			// calling ShowHint for Keyboard/Mouse platform has no effect
			if (ControllerType != EControllerType.Gamepad) {
				return;
			}
			if (isPositive) {
				m_Hint.IsPositeTextVisible = true;
			} else {
				m_Hint.IsNegativeTextVisible = true;
			}
			if (m_Hint.isActiveAndEnabled == false) {
				m_Hint.Show();
			}
		}

		public void HideHint() {
			if (m_Hint == null) {
				return;
			}
			m_Hint.Hide();
		}

		protected override void OnInitialize() {
			base.OnInitialize();
			m_Hint = GetComponentInChildren<HUDHintControl>(true);
		}

		protected bool IsInputButtonDown(string buttonName) {
			// Time.timeScale of 0 is treated as paused, so no button presses register.
			if (Time.timeScale == 0.0f) {
				return false;
			}
			return Input.GetButtonDown(buttonName);
		}

		protected bool IsInputButtonUp(string buttonName) {
			if (Time.timeScale == 0.0f) {
				return false;
			}
			return Input.GetButtonUp(buttonName);
		}
	}
}
