/*
 * Shows or hides its game object once, when the director initializes it. Extra locks or Easy
 * difficulty always keep it active. Otherwise it stays active only when the current difficulty is
 * at least the configured minimum.
 */
using UnityEngine;

namespace Game.Gameplay {
    public class DifficultyControlledItem : BaseBehaviour, IGameplayObject {
        [SerializeField]
        private EDifficulty m_MinDifficulty;

        private GameplayDirector m_Director;
        private bool m_IsInitialized;

        #region IGameplayObject
        bool IGameplayObject.IsInitialized { get { return m_IsInitialized; } }
        GameplayDirector IGameplayObject.GameplayDirector { get { return m_Director; } }

        void IGameplayObject.Initialize(GameplayDirector director) {
            m_Director = director;
            m_IsInitialized = true;

            if (director.IsExtraLocks) {
                SetActive(true);
                return;
            }

            if (director.Difficulty.Type == EDifficulty.Easy) {
                SetActive(true);
                return;
            }

            // The comparison follows the enum's underlying order, so a minimum above the current
            // difficulty deactivates the object.
            bool enable = m_MinDifficulty <= m_Director.Difficulty.Type;
            SetActive(enable);
        }

        void IGameplayObject.Deinitialize() { }
        void IGameplayObject.Reset() { }
        #endregion IGameplayObject
    }
}
