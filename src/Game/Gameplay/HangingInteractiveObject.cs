/*
 * Interactive object that, unless marked static, releases its Rigidbody on interaction so it falls
 * under gravity.
 */
using UnityEngine;

namespace Game.Gameplay {
	public class HangingInteractiveObject : InteractiveObject {
        [SerializeField]
        private bool m_IsStatic;

        private Rigidbody m_Rigidbody;

        protected override void OnInitialized() {
            base.OnInitialized();
            // A non-static object needs a Rigidbody on this same object.
            m_Rigidbody = GetComponent<Rigidbody>();
        }

        protected override void OnInteraction(Agent agent) {
            base.OnInteraction(agent);

            if (m_IsStatic) { return; }

            m_Rigidbody.isKinematic = false;
            m_Rigidbody.useGravity = true;
        }
	} // HangingInteractiveObject
} // namespace Game.Gameplay
