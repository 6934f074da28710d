/*
 * Physics item that plays a one-shot sound and sends a noise message when the player walks into
 * its trigger. If it has a rigidbody, it then pushes itself along the player's facing direction.
 * The director must call Initialize first, which caches the rigidbody and the starting pose that
 * Reset puts back. MakeNoise is shared with subclasses and keeps a per-item cooldown, so repeated
 * touches within m_ReactivationDelay seconds stay silent.
 */
namespace Game.Gameplay
{
    using UnityEngine;

    [RequireComponent(typeof(Collider))]
    public class NoiseMakingItem : BaseBehaviour, IAttractivePoint, IGameplayObject
    {
        [SerializeField]
        private AudioClip m_Sound;

        /// <summary>
        /// Seconds after a successful noise before MakeNoise will sound again.
        /// </summary>
        [SerializeField]
        private float m_ReactivationDelay = 2;

        /// <summary>
        /// Impulse magnitude applied along the player's forward vector on contact.
        /// </summary>
        [SerializeField]
        private float m_Force = 5;

        protected Rigidbody m_Rigidbody;
        protected GameplayDirector m_Director;

        protected Vector3 m_PositionBackup;
        protected Quaternion m_RotationBackup;

        private float m_NextActivationTime;
        private bool m_IsInitialized;

        //-------------------------------------------------------
        public virtual bool IsFinished
        {
            // Subclasses override this to stop trigger handling once they have done their work;
            // the base item never finishes.
            get { return false; }
        }

        //-------------------------------------------------------
        protected virtual void OnReset()
        {
            transform.position = m_PositionBackup;
            transform.rotation = m_RotationBackup;
        }

        //-------------------------------------------------------
        protected virtual void OnInitialized()
        {
        }

        //-------------------------------------------------------
        protected virtual void OnPlayerTriggerEnter(Collider playerCollider)
        {
            this.MakeNoise();

            if (m_Rigidbody == null)
            {
                return;
            }

            Vector3 dir = playerCollider.transform.forward;
            m_Rigidbody.AddForce(dir * m_Force, ForceMode.Impulse);
        }

        //-------------------------------------------------------
        private void OnTriggerEnter(Collider other)
        {
            // Checked before the tag test, so a finished subclass ignores every collider.
            if (this.IsFinished)
            {
                return;
            }

            if (!other.CompareTag("Player"))
            {
                return;
            }

            this.OnPlayerTriggerEnter(other);
        }

        //-------------------------------------------------------
        Transform IAttractivePoint.Transform
        {
            get { return this.transform; }
        }

        //-------------------------------------------------------
        bool IGameplayObject.IsInitialized
        {
            get { return m_IsInitialized; }
        }

        //-------------------------------------------------------
        GameplayDirector IGameplayObject.GameplayDirector
        {
            get { return m_Director; }
        }

        //-------------------------------------------------------
        void IGameplayObject.Initialize(GameplayDirector director)
        {
            m_Director = director;
            m_IsInitialized = true;

            m_Rigidbody = this.GetComponent<Rigidbody>();

            // The backup is taken at initialize time, so OnReset restores the pose the item had
            // when the director set it up.
            m_PositionBackup = this.Position;
            m_RotationBackup = this.transform.rotation;

            this.OnInitialized();
        }

        //-------------------------------------------------------
        void IGameplayObject.Deinitialize()
        {
        }

        //-------------------------------------------------------
        void IGameplayObject.Reset()
        {
            this.OnReset();
        }

        //-------------------------------------------------------
        protected void MakeNoise()
        {
            if (m_Sound == null)
            {
                return;
            }

            // Cooldown: with a delay of 2 and a noise at 5.0 s, calls before 7.0 s return with no
            // sound and no message.
            if (m_NextActivationTime > Time.timeSinceLevelLoad)
            {
                return;
            }

            // While the game isn't running, the noise is skipped and the cooldown is not started.
            if (!m_Director.IsGameRunning)
            {
                return;
            }

            m_Director.AudioManager.Noises.PlayOneShot(m_Sound);
            this.SetNextActivationTime();
            // Sent only after the sound actually plays, so calls blocked by the cooldown report
            // nothing.
            this.ReportNoise();
        }

        //-------------------------------------------------------
        protected void SetNextActivationTime()
        {
            m_NextActivationTime = Time.timeSinceLevelLoad + m_ReactivationDelay;
        }

        //-------------------------------------------------------
        protected void ReportNoise()
        {
            Messages.Send(MessageID.Noise.Appeared, this);
        }
    }
}
