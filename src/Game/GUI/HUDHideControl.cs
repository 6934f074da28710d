/*
 * Button for entering or leaving a hiding place. It is opened through Show(hidingPlace), which
 * stores the place and reveals either the button or the gamepad hint. Every frame it hides itself
 * while the player is in a trap or no place is set. Otherwise it reads the "Hide" input and shows
 * the control only while the place reports CanLeave. Hide clears the stored place, so later clicks
 * do nothing.
 */
using Game.Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace Game.GUI {
	public class HUDHideControl : HUDButtonControl {
		private Image m_ImageHide;
		private Image m_ImageUnhide;
		private HidingPlace m_HidingPlace;

		public HUDHideControl() {
		}

		/// <summary>
		/// The base Show runs first, so OnShow's gamepad button hiding happens before this sets the
		/// button or hint.
		/// </summary>
		public void Show(HidingPlace hidingPlace) {
			Show();
			m_HidingPlace = hidingPlace;
			if (ControllerType != EControllerType.Gamepad) {
				SetButtonActive(true);
			} else {
				ShowHint();
			}
		}

		protected override void OnInitialize() {
			base.OnInitialize();
			// The images are fetched only when ControllerType is not gamepad at initialize time;
			// SwapImageContent on keyboard relies on them.
			if (ControllerType != EControllerType.Gamepad) {
				m_ImageHide = this.GetComponentInChildren<Image>("ImageHide", true);
				m_ImageUnhide = this.GetComponentInChildren<Image>("ImageUnhide", true);
				SwapImageContent(false);
			}
		}

		protected override void OnButtonClicked() {
			ActivateHidingPlace();
		}

		protected override void OnHide() {
			base.OnHide();
			HideHint();
			m_HidingPlace = null;
		}

		protected override void OnUpdate() {
			base.OnUpdate();
			// IsPlayerInsideTrap is also true when no place or player is set. That early return
			// keeps the CanLeave read below from running without a hiding place.
			if (IsPlayerInsideTrap()) {
				HideHint();
				SetButtonActive(false);
				return;
			}
			if (IsInputButtonDown("Hide")) {
				ActivateHidingPlace();
			}
			ShowControl(m_HidingPlace.CanLeave);
		}

		private void SwapImageContent(bool isHiden) {
			if (ControllerType != EControllerType.Gamepad) {
				m_ImageHide.gameObject.SetActive(isHiden == false);
				m_ImageUnhide.gameObject.SetActive(isHiden);
			} else {
				ShowHint(isHiden == false);
			}
		}

		private void ShowControl(bool show) {
			if (m_HidingPlace == null) {
				return;
			}
			if (ControllerType == EControllerType.Gamepad) {
				if (show) {
					// The positive text is shown while the player is not hidden, and the negative
					// text while hidden.
					ShowHint(Frontend.GameplayDirector.Player.IsHidden == false);
				} else {
					HideHint();
				}
			} else {
				SetButtonActive(show);
			}
		}

		private void ActivateHidingPlace() {
			if (m_HidingPlace == null) {
				return;
			}
			Player player = m_HidingPlace.Player;
			if (player == null) {
				return;
			}
			// CanLeave gates both entering and leaving.
			if (m_HidingPlace.CanLeave == false) {
				return;
			}
			if (player.IsHidden == false) {
				player.UseHidingPlace(m_HidingPlace);
			} else {
				player.LeaveHidingPlace(m_HidingPlace);
			}
			// After toggling, the images or hint match the new state. ShowControl(false) hides the
			// control until the next OnUpdate calls ShowControl(CanLeave) again.
			SwapImageContent(player.IsHidden);
			ShowControl(false);
		}

		private bool IsPlayerInsideTrap() {
			if (m_HidingPlace == null) {
				return true;
			}
			Player player = m_HidingPlace.Player;
			if (player == null) {
				return true;
			}
			return player.IsInsideTrap;
		}
	}
}
