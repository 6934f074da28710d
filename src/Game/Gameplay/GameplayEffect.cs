/*
 * Timed effect that Activate switches on and that switches itself off once its lifetime runs out.
 * The extension lets callers activate a possibly null effect without a check.
 */
using UnityEngine;

namespace Game.Gameplay {
    public static class GameplayEffectExtensions {
        public static void SafeActivate(this GameplayEffect effect) {
            if (effect == null) { return; }
            effect.Activate();
        }
    }

    public class GameplayEffect : BaseBehaviour {
        [SerializeField]
        private float m_Lifetime = 1f;
        [SerializeField]
        private int m_PreCacheAmount = 10;

        private float m_Duration;

        public bool IsFinished { get; private set; }
        public int PreCacheAmount { get { return m_PreCacheAmount; } }

        public void Activate() {
            SetActive(true);
            m_Duration = m_Lifetime;
            IsFinished = false;
        }

        public void Deactivate() {
            SetActive(false);
            IsFinished = true;
        }

        protected override void OnUpdate() {
            base.OnUpdate();

            // A lifetime of 0 or less keeps the effect active until Deactivate is called.
            if (m_Lifetime <= 0) { return; }

            m_Duration -= Time.deltaTime;
            // The effect stays active while the remaining time is zero or more. It ends in the
            // first frame where that time drops below zero.
            if (m_Duration > 0 || m_Duration == 0) { return; }
            Deactivate();
        }
    }
}
