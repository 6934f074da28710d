/*
 * Door-like object whose open state lives only in the Animator's "open" bool. Each interaction
 * toggles it with a sound. The Force methods change it, with sound, only when it differs. A
 * director reset closes it silently. With no Animator it always reads as closed.
 */
using UnityEngine;

namespace Game.Gameplay {
	public class OpenableInteractiveObject : AnimatedInteractiveObject {
        [Space]
        [Header("Openable Interactive Object")]
        [SerializeField]
        private AudioClip m_OpenSound;
        [SerializeField]
        private AudioClip m_CloseSound;

        public bool IsOpen { get { return GetBoolAnimParam("open"); } }

        public void ForceOpen() {
            if (IsOpen) { return; }
            Open(false);
        }

        public void ForceClose() {
            if (!IsOpen) { return; }
            Close(false);
        }

        /// <summary>
        /// base.OnInteraction is not called, so the parent's "interaction" bool is never set for
        /// this object.
        /// </summary>
        protected override void OnInteraction(Agent agent) {
            bool isOpen = GetBoolAnimParam("open");
            if (isOpen) {
                Close(false);
            } else {
                Open(false);
            }
        }

        protected override bool CanBeUsedByAI(Agent agent) {
            if (!IsUsableByAI) { return false; }
            
            bool isOpen = GetBoolAnimParam("open");
            // AI can only open it: an open object refuses enemies.
            return !isOpen;
        }

        protected override void OnReset() {
            base.OnReset();

            if (!IsOpen) { return; }
            Close(true);
        }

        private void Open(bool silent = false) {
            SetAnimParam("open", true);
            if (silent) { return; }
            PlayOneShot(m_OpenSound);
        }

        private void Close(bool silent = false) {
            SetAnimParam("open", false);
            if (silent) { return; }
            PlayOneShot(m_CloseSound);
        }
	} // OpenableInteractiveObject
} // namespace Game.Gameplay
