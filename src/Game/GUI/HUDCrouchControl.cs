/*
 * Crouch button and hint. A click asks the assigned Player to crouch. Each frame it reflects the
 * crouch state: with keyboard and mouse it swaps two images, and on gamepad it switches the hint
 * between its texts. With no Player assigned, clicks and updates do nothing.
 */
using Game.Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace Game.GUI {
	public class HUDCrouchControl : HUDButtonControl {
		private Image m_ImageCrouch;
		private Image m_ImageStand;

		public HUDCrouchControl() {
		}

		public Player Player {
			get;
			set;
		}

		protected override void OnInitialize() {
			base.OnInitialize();
			m_ImageCrouch = this.GetComponentInChildren<Image>("ImageCrouch", true);
			m_ImageStand = this.GetComponentInChildren<Image>("ImageStand", true);
		}

		protected override void OnShow() {
			base.OnShow();
			// forces hint to display only for virtual gamepad
			ShowHint();
		}

		protected override void OnHide() {
			base.OnHide();
			HideHint();
		}

		protected override void OnButtonClicked() {
			base.OnButtonClicked();
			ActivateCrouch();
		}

		protected override void OnUpdate() {
			base.OnUpdate();
			UpdateCrouchContent();
		}

		private void ActivateCrouch() {
			if (Player == null) {
				return;
			}
			Player.Crouch(false);
		}

		/// <summary>
		/// Standing shows the crouch image or the positive hint; crouching shows the stand image or
		/// the negative hint. For example, IsCrouching true sets show to false, which activates
		/// m_ImageStand or calls ShowHint(false).
		/// </summary>
		private void UpdateCrouchContent() {
			if (Player == null) {
				return;
			}
			bool isCrouching = Player.IsCrouching;
			bool show = isCrouching == false;
			if (ControllerType != EControllerType.Gamepad) {
				m_ImageCrouch.gameObject.SetActive(show);
				m_ImageStand.gameObject.SetActive(isCrouching);
			} else {
				ShowHint(show);
			}
		}
	}
}
