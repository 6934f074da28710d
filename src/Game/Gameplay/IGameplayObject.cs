/*
 * Object tied to a GameplayDirector via Initialize, with IsInitialized, Reset and Deinitialize
 * alongside.
 */
namespace Game.Gameplay
{
    public interface IGameplayObject
    {
        bool IsInitialized { get; }

        GameplayDirector GameplayDirector { get; }

        void Initialize(GameplayDirector director);
        void Deinitialize();

        void Reset();
    }
}
