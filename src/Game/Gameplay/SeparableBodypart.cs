/*
 * Body part that can be torn off and later restored. Separate hides and shows the configured
 * objects, sets the CharacterJoint's break force to 1 so the joint breaks under little load, and
 * activates the effects. Reset undoes the object swap and restores the local pose captured at
 * initialization. If the old joint is gone, it adds a new CharacterJoint to the remembered
 * connected body, and it then makes the joint unbreakable again.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class SeparableBodypart : Bodypart
    {
        [SerializeField] private GameObject[] ToHide;
        [SerializeField] private GameObject[] ToShow;
        [SerializeField] private GameplayEffect[] Effects;

        public void Separate()
        {
            SetObjectsActive(ToHide, false);
            SetObjectsActive(ToShow, true);
            SetJointBreakeForce(1f);
            ActivateEffects();
        }

        /// <summary>
        /// Connected body read at initialization, kept so a replacement joint can reconnect to it.
        /// </summary>
        private Rigidbody m_ConenctedObject;
        private CharacterJoint m_CharacterJoint;
        
        private Vector3 m_OriginalPosition;
        private Quaternion m_OriginalRotation;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            m_CharacterJoint = GetComponent<CharacterJoint>();
            m_ConenctedObject = m_CharacterJoint.connectedBody;
            m_OriginalPosition = transform.localPosition;
            m_OriginalRotation = transform.localRotation;
        }

        protected override void OnReset()
        {
            base.OnReset();
            SetObjectsActive(ToHide, true);
            SetObjectsActive(ToShow, false);
            // The pose comes back first, so a new joint takes its anchors from the limb in place.
            transform.localPosition = m_OriginalPosition;
            transform.localRotation = m_OriginalRotation;
            // Unity destroys a joint when it breaks, which makes this reference compare equal to
            // null.
            if(m_CharacterJoint == null)
            {
                m_CharacterJoint = gameObject.AddComponent<CharacterJoint>();
                m_CharacterJoint.connectedBody = m_ConenctedObject;
            }

            // An infinite break force means the joint never breaks.
            SetJointBreakeForce(float.PositiveInfinity);
        }

        /// <summary>
        /// Null arrays are skipped through SafeLength.
        /// </summary>
        private void SetObjectsActive(GameObject[] objects, bool isActive)
        {
            for (int i = 0; i < objects.SafeLength(); i++)
            {
                objects[i].SetActive(isActive);
            }
        }

        private void SetJointBreakeForce(float force)
        {
            if(m_CharacterJoint == null)
            {
                return;
            }

            m_CharacterJoint.breakForce = force;
            m_CharacterJoint.enableProjection = true;
        }

        private void ActivateEffects()
        {
            for (int i = 0; i < Effects.SafeLength(); i++)
            {
                var effect = Effects[i];
                
                if (effect == null)
                    continue;

                effect.Activate();
            }
        }
    }
}
