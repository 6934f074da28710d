/*
 * Collectable weapon. Taking it hides the pickup and equips and draws m_WeaponTarget. Dropping
 * puts the gun away and shows the pickup at the camera position. The base drop then unparents it,
 * re-enables shining and starts the ground check.
 */
using UnityEngine;

namespace Game.Gameplay {
	public class WeaponInteractiveObject : CollectableInteractiveObject {
        [SerializeField]
        private GameObject m_WeaponTarget;

        protected override void OnTake(Player player) {
            gameObject.SetActive(false);

            player.WeaponManager.SetWeapon(m_WeaponTarget);
            player.WeaponManager.DrawGun();
        }

        protected override void OnDrop(Player player) {
            SetIsKinematic(false);

            transform.position = player.Camera.transform.position;
            gameObject.SetActive(true);

            player.WeaponManager.gun_Putdown(false, true);
            base.OnDrop(player);
        }
	} // WeaponInteractiveObject
} // namespace Game.Gameplay
