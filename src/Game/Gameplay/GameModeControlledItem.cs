/*
 * Activates its game object on initialization only when the director's game mode equals the
 * configured one, and deactivates it otherwise.
 */
using UnityEngine;

namespace Game.Gameplay {
    public class GameModeControlledItem : BaseBehaviour, IGameplayObject {
        [SerializeField]
        private EGameMode m_GameMode;

        private GameplayDirector m_Director;

        #region IGameplayObject
        /// <summary>
        /// There is no separate flag: having a stored director counts as initialized.
        /// </summary>
        bool IGameplayObject.IsInitialized { get { return m_Director != null; } }
        GameplayDirector IGameplayObject.GameplayDirector { get { return m_Director; } }

        void IGameplayObject.Initialize(GameplayDirector director) {
            m_Director = director;

            bool enable = director.GameMode == m_GameMode;
            SetActive(enable);
        }

        void IGameplayObject.Deinitialize() { }
        void IGameplayObject.Reset() { }
        #endregion IGameplayObject
    }
}
