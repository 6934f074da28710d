/*
 * Plays a shine animation when the local player looks toward the object, at most once per
 * cooldown. The director's Initialize caches the director and the Animator and applies the default
 * enabled state; it must run before updates and before IsEnabled is set. Each update clears the
 * animator's "on" bool and sets it again only when the object lies within half the camera field of
 * view and the cooldown has passed.
 */
using UnityEngine;

namespace Game.Gameplay {
    [RequireComponent(typeof(Animator), typeof(Flare))]
    public class AnimatedShiningObject : BaseBehaviour, IGameplayObject {
        [SerializeField]
        private float m_Cooldown = 4f;
        [SerializeField]
        private bool m_IsEnabledDefault = true;
        [SerializeField]
        private bool m_IsManualControl;

        private GameplayDirector m_Director;
        private Animator m_Animator;
        private float m_NextActivationTime;
        private bool m_IsEnabled = true; 
        private bool m_IsInitialized;

        public bool IsEnabled {
            get { return m_IsEnabled; }
            set { SetIsEnabled(value); }
        }

        public bool IsManualControl { get { return m_IsManualControl; } }

        #region IGameplayObject
        bool IGameplayObject.IsInitialized { get { return m_IsInitialized; } }
        GameplayDirector IGameplayObject.GameplayDirector { get { return m_Director; } }

        void IGameplayObject.Initialize(GameplayDirector director) {
            m_Director = director;
            m_Animator = GetComponentInChildren<Animator>(true);
            IsEnabled = m_IsEnabledDefault;
            m_IsInitialized = true;
        }

        void IGameplayObject.Deinitialize() { }
        void IGameplayObject.Reset() { }
        #endregion IGameplayObject

        protected override void OnUpdate() {
            base.OnUpdate();
            if (!IsEnabled) { return; }
            // Clearing "on" every frame turns it into a one-frame pulse. For example, with a
            // cooldown of 4, firing at 10.2 means the next firing is at 14.2 or later.
            m_Animator.SetBool("on", false);
            if (!IsPlayerLookingAtObject()) { return; }

            float currentTime = Time.timeSinceLevelLoad;
            if (currentTime < m_NextActivationTime) { return; }
            m_Animator.SetBool("on", true);
            m_NextActivationTime = currentTime + m_Cooldown;
        }

        private bool IsPlayerLookingAtObject() {
            Player player = m_Director.Player;
            if (player == null) { return false; }

            // The angle runs from the player's forward to the direction of the object, with no
            // occlusion test. An object 40° off forward counts as seen with a field of view of 90
            // (limit 45).
            float angle = Vector3.Angle(player.Forward, transform.position - player.Position);
            return angle < player.Camera.fieldOfView * 0.5f;
        }

        private void SetIsEnabled(bool value) {
            m_IsEnabled = value;
            // While the Animator is inactive, only the flag changes. Disabling clears "on" so a
            // running shine stops.
            if (!m_Animator.isActiveAndEnabled) { return; }
            if (!value) {
                m_Animator.SetBool("on", false);
            }
        }
    }
} // namespace Game.Gameplay
