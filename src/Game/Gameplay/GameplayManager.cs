/*
 * Base class for gameplay managers. Initialize stores the director and then calls the OnInitialize
 * hook, so overrides can already read GameplayDirector. StartGameplay forwards to the
 * OnStartGameplay hook; both hooks do nothing unless overridden.
 */
namespace Game.Gameplay
{
    /// <summary>
    /// Gamepaly manager base
    /// </summary>
    public abstract class GameplayManager : BaseBehaviour
    {
        #region Members

        /// <summary>
        /// Gets gameplay director
        /// </summary>
        protected GameplayDirector GameplayDirector { get; private set; }

        #endregion

        #region Virtuals

        /// <summary>
        /// Initialize
        /// </summary>
        protected virtual void OnInitialize(GameplayDirector director) { }

        /// <summary>
        /// On start gameplay
        /// </summary>
        protected virtual void OnStartGameplay() { }

        #endregion

        #region API

        /// <summary>
        /// Initialize
        /// </summary>
        public void Initialize(GameplayDirector director)
        {
            // Assigned before the hook, so subclasses that use GameplayDirector inside
            // OnInitialize see the director.
            GameplayDirector = director;
            OnInitialize(director);
        }

        /// <summary>
        /// Starts game play
        /// </summary>
        public void StartGameplay()
        {
            OnStartGameplay();
        }

        #endregion
    }
}
