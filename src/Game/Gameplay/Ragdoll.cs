/*
 * Switches an agent's child rigidbodies between physics-driven and kinematic. Initialization
 * captures this object's local pose and every child Rigidbody, including inactive ones. Turning
 * the ragdoll off makes the bodies kinematic again and puts this object back at the captured local
 * position and rotation.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class Ragdoll : AgentComponent
    {
        private Vector3 m_OrgPos;
        private Quaternion m_OrgRotation;

        public Rigidbody[] Rigidbodies { get; private set; }
        
        protected override void OnInitialize(Agent agent)
        {
            base.OnInitialize(agent);

            m_OrgPos = transform.localPosition;
            m_OrgRotation = transform.localRotation;
            Rigidbodies = GetComponentsInChildren<Rigidbody>(true);
        }

        public void EnableRagdoll(bool enable)
        {
            // Null entries are skipped; enable makes the bodies non-kinematic so physics moves
            // them.
            for (int i = 0; i < Rigidbodies.SafeLength(); i++)
            {
                var rigidBody = Rigidbodies[i];
                if (rigidBody == null)
                    continue;
                rigidBody.isKinematic = !enable;
            }
            if(!enable)
            {
                transform.localPosition = m_OrgPos;
                transform.localRotation = m_OrgRotation;
            }
        }
    }
}
