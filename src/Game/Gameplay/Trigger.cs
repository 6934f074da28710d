/*
 * Forwards physics enter and exit callbacks to Enter and Leave subscribers once the gameplay
 * director has initialized this trigger. Enters can be capped by a maximum activation count, where
 * zero means no cap; the count rises only through AddActivation. Deinitialize drops all
 * subscribers and the director, after which enters are ignored again.
 */
using UnityEngine;

namespace Game.Gameplay
{
    [RequireComponent(typeof(Collider))]
    public class Trigger : BaseBehaviour, IGameplayObject
    {
        /// <summary>
        /// Public add and remove wrap the private events, so outside code can subscribe but cannot
        /// invoke or clear them.
        /// </summary>
        public event System.Action<Trigger, Collider> Enter
        {
            add
            {
                m_Enter += value;
            }
            remove
            {
                m_Enter -= value;
            }
        }

        public event System.Action<Trigger, Collider> Leave
        {
            add
            {
                m_Leave += value;
            }
            remove
            {
                m_Leave -= value;
            }
        }

        [SerializeField] private int m_MaxActivations;

        private event System.Action<Trigger, Collider> m_Enter;
        private event System.Action<Trigger, Collider> m_Leave;
        private bool m_IsInitialized;
        private int m_Activations;

        protected GameplayDirector GameplayDirector { get; private set; }

        public void AddActivation()
        {
            // The count is clamped at the cap: with a cap of 2, a third call keeps it at 2. With a
            // cap of 0, the count stays 0.
            m_Activations = Mathf.Min(m_MaxActivations, m_Activations + 1);
        }

        bool IGameplayObject.IsInitialized => m_IsInitialized;
        GameplayDirector IGameplayObject.GameplayDirector => GameplayDirector;

        void IGameplayObject.Initialize(GameplayDirector director)
        {
            GameplayDirector = director;
            m_IsInitialized = true;
        }

        void IGameplayObject.Deinitialize()
        {
            m_Enter = null;
            m_Leave = null;
            GameplayDirector = null;
            m_IsInitialized = false;
        }

        void IGameplayObject.Reset()
        {
        }

        protected virtual void OnTriggerEnter(Collider other)
        {
            // Once the count equals a nonzero cap, subscribers stop hearing enters, but exits
            // still go out.
            if (m_MaxActivations != 0 && m_Activations == m_MaxActivations)
            {
                return;
            }

            // Workaround for startup hangs
            if (GameplayDirector == null)
            {
                // Enters before Initialize or after Deinitialize are dropped.
                return;
            }

            m_Enter.SafeInvoke(this, other);
        }

        protected virtual void OnTriggerExit(Collider other)
        {
            // Exit has no cap or director check; after Deinitialize it simply has no subscribers.
            m_Leave.SafeInvoke(this, other);
        }

        protected virtual void OnTriggerStay(Collider other)
        {
        }

        private void OnDrawGizmos()
        {
            ScaryObject scaryObject = transform.GetComponent<ScaryObject>();

            if (scaryObject == null)
            {
                scaryObject = transform.parent != null ? transform.parent.GetComponent<ScaryObject>() : null;
            }

            // Green for plain triggers and magenta when a ScaryObject sits on this object or its
            // parent, both half transparent.
            Color c = (scaryObject == null) ? new Color(0, 1, 0) : Color.magenta;
            c.a = 0.5f;
            Gizmos.color = c;
            Collider col = GetComponent<Collider>();

            BoxCollider box = col as BoxCollider;
            if (box != null)
            {
                Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
                Gizmos.DrawCube(box.center, box.size);
                return;
            }

            SphereCollider sphere = col as SphereCollider;
            if (sphere != null)
            {
                // The sphere is drawn in world units without the transform's rotation or scale.
                // Colliders other than box and sphere draw nothing.
                Gizmos.DrawSphere(transform.position + sphere.center, sphere.radius);
                return;
            }
        }
    }
}
