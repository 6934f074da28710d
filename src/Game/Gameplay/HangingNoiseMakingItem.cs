/*
 * Hanging item that drops when the player first touches it or when activation is forced: its
 * rigidbody switches from kinematic to dynamic. It makes noise once it lands, or after a
 * two-second fallback. Activation sets m_IsFinished, so it fires once until a reset restores the
 * kinematic state, the flags and collisions with the activating collider. While falling,
 * FixedUpdate polls each physics step with a downward sphere cast against the Default layer.
 */
namespace Game.Gameplay
{
    using UnityEngine;

    [RequireComponent(typeof(Collider))]
    public class HangingNoiseMakingItem : NoiseMakingItem
    {
        /// <summary>
        /// Length of the downward cast when m_GroundHitTest is set; without it a fixed 1.0 is cast
        /// from the item position.
        /// </summary>
        [SerializeField]
        private float m_HitTestDistance = 0.2f;

        [SerializeField]
        private Transform m_GroundHitTest;

        private bool m_IsFinished;
        private bool m_IsFalling;
        private int m_GroundLayerMask;
        private float m_ReportTime;
        /// <summary>
        /// Kept so OnReset can restore collision with the same collider that was ignored on
        /// activation.
        /// </summary>
        private Collider m_ActivatingCollider;

        //------------------------------------------------------
        public void ForceActivation(Collider playerCollider)
        {
            // Goes straight to the activation path, skipping the Player tag and IsFinished checks
            // in the base OnTriggerEnter, so a script can drop the item.
            this.OnPlayerTriggerEnter(playerCollider);
        }

        //------------------------------------------------------
        public override bool IsFinished
        {
            get { return m_IsFinished; }
        }

        //------------------------------------------------------
        protected override void OnInitialized()
        {
            base.OnInitialized();

            m_IsFinished = false;

            m_GroundLayerMask = LayerMask.GetMask("Default");
        }

        //------------------------------------------------------
        protected override void OnReset()
        {
            base.OnReset();

            m_Rigidbody.isKinematic = true;
            m_IsFinished = false;
            m_IsFalling = false;
            m_ReportTime = 0;

            this.SetIgnoreCollider(m_ActivatingCollider, false);
        }

        //------------------------------------------------------
        protected override void OnPlayerTriggerEnter(Collider playerCollider)
        {
            if (m_IsFinished)
            {
                return;
            }

            if (m_Rigidbody != null)
            {
                m_Rigidbody.isKinematic = false;
            }

            m_IsFalling = true;
            // Fallback deadline: if no ground hit is found within two seconds of level time,
            // FixedUpdate makes the noise anyway.
            m_ReportTime = Time.timeSinceLevelLoad + 2.0f;
            m_IsFinished = true;

            m_ActivatingCollider = playerCollider;
            // Stops the falling item from hitting the player's own non-trigger colliders.
            this.SetIgnoreCollider(playerCollider, true);
        }

        //------------------------------------------------------
        private void FixedUpdate()
        {
            if (!m_IsFalling)
            {
                return;
            }

            // Example: activated at 10.0 s, the first step after 12.0 s ends the fall and makes
            // noise whether or not ground was hit.
            if (m_ReportTime < Time.timeSinceLevelLoad)
            {
                m_IsFalling = false;
                this.MakeNoise();

                return;
            }

            Vector3 pos = this.Position;
            float distance = 1.0f;

            if (m_GroundHitTest != null)
            {
                // Collider may get damaged if we cast from inside
                pos = m_GroundHitTest.position;
                distance = m_HitTestDistance;
            }

            // A radius 0.1 cast that ignores trigger colliders, so only solid Default-layer
            // geometry ends the fall.
            bool isHit = Physics.SphereCast(pos, 0.1f, Vector3.down, out RaycastHit hit, distance, m_GroundLayerMask, QueryTriggerInteraction.Ignore);
            if (!isHit)
            {
                return;
            }

            m_IsFalling = false;
            this.MakeNoise();
        }

        //------------------------------------------------------
        private void SetIgnoreCollider(Collider activator, bool ignoreActivator)
        {
            if (activator == null)
            {
                return;
            }

            Collider[] colliders = this.GetComponentsInChildren<Collider>();
            for (int i = 0; i < colliders.Length; i++)
            {
                Collider collider = colliders[i];
                if (collider.isTrigger)
                {
                    continue;
                }

                Physics.IgnoreCollision(collider, activator, ignoreActivator);
            }
        }
    }
}
