/*
 * Scene and scene object contracts; each object's Initialize and Start receive the IScene.
 */
namespace Game.Gameplay
{
    public interface IScene
    {
        bool IsReady { get; }

        void Initialize();

        void Start();
    }

    public interface ISceneObject
    {
        bool IsReadyForActivation { get; }

        void Initialize(IScene scene);

        void Start(IScene scene);
    }
}
