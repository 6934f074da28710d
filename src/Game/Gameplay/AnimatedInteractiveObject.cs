/*
 * Interactive object that drives an Animator. On interaction it sets the bool "interaction" to
 * true. Subclasses read and write animator parameters through helpers that do nothing when no
 * Animator was found.
 */
using UnityEngine;
using Game.Attributes;

namespace Game.Gameplay {
	public class AnimatedInteractiveObject : InteractiveObject {
        private Animator m_Animator;

        protected override void OnInitialized() {
            base.OnInitialized();
            // The Animator is looked up on this object first and then on its children. If neither
            // has one, every setter does nothing and every getter returns its fallback.
            m_Animator = GetComponent<Animator>();
            if (m_Animator == null) {
                m_Animator = GetComponentInChildren<Animator>();
            }
        }

        protected override void OnInteraction(Agent agent) {
            base.OnInteraction(agent);
            SetAnimParam("interaction", true);
        }

        protected void SetAnimParam(string param, bool value) {
            if (m_Animator == null) { return; }
            m_Animator.SetBool(param, value);
        }

        protected void SetAnimParam(string param, int value) {
            if (m_Animator == null) { return; }
            m_Animator.SetInteger(param, value);
        }

        protected void SetAnimParam(string param, float value) {
            if (m_Animator == null) { return; }
            m_Animator.SetFloat(param, value);
        }

        protected bool GetBoolAnimParam(string param) {
            if (m_Animator == null) { return false; }
            return m_Animator.GetBool(param);
        }

        protected int GetIntAnimParam(string param) {
            // With no Animator, the int and float getters return int.MinValue and float.MinValue.
            // The bool getter returns false, which looks the same as an unset parameter.
            if (m_Animator == null) { return int.MinValue; }
            return m_Animator.GetInteger(param);
        }

        protected float GetFloatAnimParam(string param) {
            if (m_Animator == null) { return float.MinValue; }
            return m_Animator.GetFloat(param);
        }
	} // AnimatedInteractiveObject
} // namespace Game.Gameplay
