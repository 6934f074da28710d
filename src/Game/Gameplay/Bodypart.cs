/*
 * Body part of an agent. It records its owner before calling the initialize hook, and
 * ResetToDefault only forwards to an overridable reset hook that subclasses fill in.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class Bodypart : BaseBehaviour
    {
        public Agent Owner { get; private set; }

        public void Initialize(Agent agent)
        {
            Owner = agent;
            OnInitialize();
        }

        public void ResetToDefault()
        {
            OnReset();
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnReset()
        {
        }
    }
}
