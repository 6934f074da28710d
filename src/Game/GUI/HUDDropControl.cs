/*
 * Drop button. A click or the "Drop" input sends a drop-item request message instead of acting on
 * the player directly, and the hint follows visibility.
 */
using Game.Gameplay;
using UnityEngine;

namespace Game.GUI {
	public class HUDDropControl : HUDButtonControl {
		public HUDDropControl() {
		}

		protected override void OnButtonClicked() {
			base.OnButtonClicked();
			DropItem();
		}

		protected override void OnUpdate() {
			base.OnUpdate();
			if (IsInputButtonDown("Drop")) {
				DropItem();
			}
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

		private void DropItem() {
			// This control is the sender, and the payload is null.
			Messages.Send(MessageID.HUD.DropItemRequest, this, null);
		}
	}
}
