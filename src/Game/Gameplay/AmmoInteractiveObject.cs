/*
 * Collectable ammo pickup. Taking it hides the object and adds the refill amount to the player's
 * weapon manager. The refill is clamped to at least one, so a refill of 0 or less still adds 1.
 */
using System;
using UnityEngine;

namespace Game.Gameplay {
	public class AmmoInteractiveObject : CollectableInteractiveObject, IStorableItem {
        [Space]
        [Header("Ammo Interactive Object")]
        [SerializeField]
        private int m_RefillAmmount = 1;

        protected override void OnTake(Player player) {
            gameObject.SetActive(false);

            int ammo = Mathf.Max(1, m_RefillAmmount);
            player.WeaponManager.AddAmmos(ammo, true);
        }

        /// <summary>
        /// Unlike the base check, this override does not ask whether the player already holds an
        /// item, so ammo can be taken with full hands.
        /// </summary>
        protected override bool OnCanInteract(Agent agent) {
            if (agent is Enemy) { return false; }
            return true;
        }
	} // AmmoInteractiveObject
} // namespace Game.Gameplay
