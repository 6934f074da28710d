/*
 * Drives the "state" integer of the Animator on this same object, not on a child. Idle and Stop
 * store 1 or 0, and LateUpdate writes the stored value every frame. A player entering the trigger
 * sets 2 only briefly. Initialize must run first, since every state change goes through the cached
 * Animator.
 */
using UnityEngine;

namespace Game.Gameplay {
	public class HangingBody : BaseBehaviour, IGameplayObject {
        private GameplayDirector m_GameplayDirector;
        private Animator m_Animator;
        /// <summary>
        /// Stored state written back each LateUpdate: 0 after Stop, 1 after Idle, and 0 before
        /// either is called.
        /// </summary>
        private int m_State;

        private bool m_IsInitialized;
        bool IGameplayObject.IsInitialized { get { return m_IsInitialized; } }
        GameplayDirector IGameplayObject.GameplayDirector { get { return m_GameplayDirector; } }
        
        void IGameplayObject.Initialize(GameplayDirector director) {
            m_GameplayDirector = director;
            m_Animator = GetComponent<Animator>();
            m_IsInitialized = true;
        }

        void IGameplayObject.Deinitialize() { }
        void IGameplayObject.Reset() { }

        public void Idle() {
            SetState(1);
            m_State = 1;
        }

        public void Stop() {
            SetState(0);
            m_State = 0;
        }

        private void OnTriggerEnter(Collider other) {
            if (!other.CompareTag("Player")) { return; }
            // The player-triggered state is not stored, so LateUpdate sets the state back to
            // m_State in the same frame.
            SetState(2);
        }

        private void LateUpdate() {
            SetState(m_State);
        }

        private void SetState(int state) {
            m_Animator.SetInteger("state", state);
        }
	} // HangingBody
} // namespace Game.Gameplay
