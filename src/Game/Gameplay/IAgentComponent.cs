/*
 * Component contract whose every lifecycle call, from initialization through spawn, respawn and
 * despawn, receives an Agent.
 */
namespace Game.Gameplay
{
    public interface IAgentComponent
    {
        void Initialize(Agent agent);
        void Deinitialize(Agent agent);
        void Spawn(Agent agent);
        void Respawn(Agent agent);
        void Despawn(Agent agent);
    }
}
