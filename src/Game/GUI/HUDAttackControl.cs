/*
 * HUD button that makes the player attack, either on a click or when the "WeaponShoot" input is
 * pressed. It appears when a weapon is armed and hides when the weapon is disarmed. Its hint is
 * shown and hidden only on gamepad.
 */
namespace Game.GUI {
	public class HUDAttackControl : HUDButtonControl {
		public HUDAttackControl() {
		}

		public void ArmWeapon(HDK_FireWeapon weapon) {
			Show();
		}

		public void DisarmWeapon(HDK_FireWeapon weapon) {
			Hide();
		}

		protected override void OnButtonClicked() {
			base.OnButtonClicked();
			WeaponAttack();
		}

		protected override void OnUpdate() {
			base.OnUpdate();
			// Polled each frame while the control is active; a paused game (timeScale 0) never
			// triggers it.
			if (IsInputButtonDown("WeaponShoot")) {
				WeaponAttack();
			}
		}

		protected override void OnShow() {
			base.OnShow();
			// forces hint to display only for virtual gamepad
			if (ControllerType == EControllerType.Gamepad) {
				ShowHint();
			}
		}

		protected override void OnHide() {
			base.OnHide();
			// forces hint to hide only for virtual gamepad
			if (ControllerType == EControllerType.Gamepad) {
				HideHint();
			}
		}

		private void WeaponAttack() {
			Frontend.GameplayDirector.Player.Attack();
		}
	}
}
