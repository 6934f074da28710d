/*
 * Base for components attached to an agent. The explicit IAgentComponent lifecycle calls forward
 * to protected virtual hooks that subclasses override. Initialize records the owning Agent before
 * its hook runs, and Deinitialize clears it after its hook, so Owner is set inside every hook from
 * initialize through deinitialize.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public abstract class AgentComponent : BaseBehaviour, IAgentComponent
    {
        public Agent Owner { get; private set; }

        protected virtual void OnInitialize(Agent agent)
        {            
        }

        protected virtual void OnSpawn(Agent agent)
        {
        }

        protected virtual void OnRespawn(Agent agent)
        {
        }

        protected virtual void OnDespawn(Agent agent)
        {
        }

        protected virtual void OnDeinitialize(Agent agent)
        {            
        }

        void IAgentComponent.Initialize(Agent agent)
        {
            Owner = agent;
            OnInitialize(agent);
        }

        void IAgentComponent.Spawn(Agent agent)
        {
            OnSpawn(agent);
        }

        void IAgentComponent.Respawn(Agent agent)
        {
            OnRespawn(agent);
        }

        void IAgentComponent.Despawn(Agent agent)
        {
            OnDespawn(agent);
        }

        void IAgentComponent.Deinitialize(Agent agent)
        {
            OnDeinitialize(agent);
            Owner = null;
        }
    }
}
