/*
 * Base for agent weapons. It caches the agent's AudioSource at initialization and plays clips,
 * optionally looped. Attack only calls the overridable OnAttack hook.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public abstract class Weapon : AgentComponent
    {
        protected virtual void OnAttack()
        {
        }

        protected AudioSource Audio { get; private set; }

        public void Attack()
        {
            OnAttack();
        }

        protected override void OnInitialize(Agent agent)
        {
            base.OnInitialize(agent);

            Audio = GetComponent<AudioSource>();
        }

        protected void PlaySound(AudioClip clip, bool isLoop = false)
        {
            Audio.PlayClip(clip, isLoop);
        }
    }
}
