/*
 * Adds an on-screen Button to a HUD control. On initialize it finds the first child Button and
 * routes its clicks first to the OnButtonClicked hook, then to ButtonClicked subscribers. On
 * gamepad the button object is hidden whenever the control is shown.
 */
using Game.Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace Game.GUI {
	public class HUDButtonControl : HUDControl {
		protected Button m_Button;

		public HUDButtonControl() {
		}

		private event System.Action<HUDButtonControl> m_ButtonClicked;
		public event System.Action<HUDButtonControl> ButtonClicked { add { m_ButtonClicked += value; } remove { m_ButtonClicked -= value; } }

		protected virtual void OnButtonClicked() {
		}

		protected override void OnInitialize() {
			base.OnInitialize();
			m_Button = GetComponentInChildren<Button>(true);
			// Subclasses need base.OnInitialize to run, or m_Button stays null and clicks never
			// reach the hooks.
			m_Button.onClick.AddListener(OnButtonClicked_Internal);
		}

		protected override void OnShow() {
			base.OnShow();
			// on gamepad the on-screen button is hidden
			if (ControllerType == EControllerType.Gamepad) {
				SetButtonActive(false);
			}
		}

		protected override void OnDeinitialize() {
			base.OnDeinitialize();
			// Without a button nothing was subscribed, so there is nothing to detach and the
			// subscriber list is left as it is.
			if (m_Button == null) {
				return;
			}
			m_Button.onClick.RemoveAllListeners();
			// Drops every external subscriber as well, so handlers must be added again after
			// re-initializing.
			m_ButtonClicked = null;
		}

		protected void SetButtonActive(bool isActive) {
			if (m_Button == null) {
				return;
			}
			m_Button.gameObject.SetActive(isActive);
		}

		/// <summary>
		/// The subclass hook runs before external subscribers are told.
		/// </summary>
		private void OnButtonClicked_Internal() {
			OnButtonClicked();
			if (m_ButtonClicked == null) {
				return;
			}
			m_ButtonClicked(this);
		}
	}
}
