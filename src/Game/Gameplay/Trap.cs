/*
 * Cached trap that, once spawned, waits for the player to enter its trigger. It then freezes the
 * player's movement, marks them inside the trap, plays its trigger animation and sound, and sends
 * trap and noise messages. It catches at most one player per spawn and despawns on its own after
 * m_Duration seconds; Deactivate does the same with a despawn sound. Despawning frees the player,
 * resets the animator over two frames and hands the trap back to its cache through the cache-set
 * delegate. It then raises Despawned.
 */
namespace Game.Gameplay
{
    using System;
    using System.Collections;
    using UnityEngine;

    [RequireComponent(typeof(Collider))]
    public class Trap : BaseBehaviour, IGameplayObject, ICacheableObject, IAttractivePoint
    {
        [SerializeField]
        private float m_Duration = 30.0f;

        [SerializeField]
        private float m_DisarmDuration = 3.0f;

        /// <summary>
        /// Cache key returned through ICacheableObject.ID.
        /// </summary>
        [SerializeField]
        private string m_TrapID = "trap";

        [SerializeField]
        private Sounds m_Sounds;

        /// <summary>
        /// Level-time deadline set by Spawn; OnUpdate despawns once it is reached.
        /// </summary>
        private float m_EndTime;
        private Player m_Player;
        private GameplayDirector m_Drirector;
        /// <summary>
        /// Assigned by the cache; ReturnToCache calls it, so it must be set before any despawn.
        /// </summary>
        private ReturnToCacheDelegate m_ReturnToCache;
        private AudioSource m_AudioSource;

        private Animator m_Animator;
        private int m_AnimParamID = Animator.StringToHash("activate");
        private int m_AnimCLipID = Animator.StringToHash("ArmatureAction");
        private bool m_IsInitialized;
        /// <summary>
        /// Set on the first catch so later entries during the same spawn are ignored; only Spawn
        /// clears it.
        /// </summary>
        private bool m_IsFinished;
        /// <summary>
        /// Not null while a despawn is in progress; used to restart a despawn and to stop OnUpdate
        /// from starting another.
        /// </summary>
        private Coroutine m_DespawnCoroutine;

        //---------------------------------------------------------
        public Player Victim
        {
            get { return m_Player; }
        }

        //---------------------------------------------------------
        public float DisarmDuration
        {
            get { return m_DisarmDuration; }
        }

        //---------------------------------------------------------
        public bool IsActive
        {
            get { return this.isActiveAndEnabled; }
        }

        //---------------------------------------------------------
        public Action<Trap> Despawned { get; set; }

        //---------------------------------------------------------
        [Serializable]
        public class Sounds
        {
            public AudioClip Spawned;
            public AudioClip Triggered;
            public AudioClip Despawned;
        }

        //---------------------------------------------------------
        public void Initialize(GameplayDirector director)
        {
            // Repeat calls are ignored, so a trap reused from the cache keeps its first director
            // and animator.
            if (m_IsInitialized)
            {
                return;
            }

            m_Drirector = director;
            m_Animator = this.GetComponentInChildren<Animator>();

            m_IsInitialized = true;
        }

        //---------------------------------------------------------
        public void Spawn()
        {
            m_IsFinished = false;
            // Example: spawned at 12 s with a 30 s duration, the trap despawns at 42 s unless
            // deactivated earlier.
            m_EndTime = Time.timeSinceLevelLoad + m_Duration;
            this.SetActive(true);

            // The spawn sound plays only if a clip is set and the object has an AudioSource.
            this.PlaySound(m_Sounds.Spawned);
        }

        //---------------------------------------------------------
        public void Deactivate()
        {
            this.PlaySound(m_Sounds.Despawned);
            this.Despawn();
        }

        //---------------------------------------------------------
        public void Despawn()
        {
            // Releases a caught player before the delayed cleanup, so movement returns at once.
            if (m_Player != null)
            {
                m_Player.EnableMovement();
                m_Player.IsInsideTrap = false;
                m_Player = null;
            }

            if (m_DespawnCoroutine != null)
            {
                // A despawn already under way is restarted rather than run twice.
                this.StopCoroutine(m_DespawnCoroutine);
            }

            m_DespawnCoroutine = this.StartCoroutine(this.Despawn_Coroutine());
        }

        //---------------------------------------------------------
        private IEnumerator Despawn_Coroutine()
        {
            // The frame wait lets the animator apply the cleared flag before the clip is rewound
            // to its start for the next use. A trap without an animator just waits.
            if (m_Animator != null)
            {
                m_Animator.SetBool(m_AnimParamID, false);
            }
            yield return null;
            if (m_Animator != null)
            {
                m_Animator.Play(m_AnimCLipID, -1, 0);
            }

            yield return null;

            // The trap returns to the cache before Despawned is raised, so handlers see it already
            // inactive.
            this.ReturnToCache();

            this.Despawned?.Invoke(this);
            m_DespawnCoroutine = null;
        }

        //---------------------------------------------------------
        public void ReturnToCache()
        {
            this.SetActive(false);

            m_Player = null;
            m_ReturnToCache(this);
        }

        //---------------------------------------------------------
        bool IGameplayObject.IsInitialized
        {
            get { return m_IsInitialized; }
        }

        //---------------------------------------------------------
        GameplayDirector IGameplayObject.GameplayDirector
        {
            get { return m_Drirector; }
        }

        //---------------------------------------------------------
        void IGameplayObject.Initialize(GameplayDirector director)
        {
            this.Initialize(director);
        }

        //---------------------------------------------------------
        void IGameplayObject.Deinitialize()
        {
        }

        //---------------------------------------------------------
        void IGameplayObject.Reset()
        {
        }

        //---------------------------------------------------------
        string ICacheableObject.ID
        {
            get { return m_TrapID; }
        }

        //---------------------------------------------------------
        ReturnToCacheDelegate ICacheableObject.ReturnToCache
        {
            set { m_ReturnToCache = value; }
        }

        //---------------------------------------------------------
        Transform IAttractivePoint.Transform
        {
            get { return this.transform; }
        }

        //---------------------------------------------------------
        private void OnTriggerEnter(Collider collider)
        {
            if (m_IsFinished)
            {
                return;
            }

            if (!collider.CompareTag("Player"))
            {
                return;
            }

            // not perfect, but we will take it...
            Player player = collider.GetComponentInParent<Player>();
            // A hidden player is not held, and the trap stays armed for a later entry.
            if (player.IsHidden)
            {
                return;
            }

            // Set only for a player who is not hidden, so Despawn only releases a player this trap
            // actually held.
            m_Player = player;

            this.PlayAnimation();

            Messages.Send(MessageID.Trap.Triggered, this);

            // Movement stays disabled until Despawn runs, either from the timeout or from
            // Deactivate.
            m_Player.DisableMovement();
            m_Player.IsInsideTrap = true;

            Messages.Send(MessageID.Noise.Appeared, this);
            this.PlaySound(m_Sounds.Triggered);
            m_IsFinished = true;
        }

        //---------------------------------------------------------
        protected override void OnUpdate()
        {
            base.OnUpdate();

            float time = Time.timeSinceLevelLoad;
            if (time < m_EndTime)
            {
                return;
            }

            // Time has run out but a despawn is already running; calling Despawn again would
            // restart the coroutine each frame, so it would never finish.
            if (m_DespawnCoroutine != null)
            {
                return;
            }

            this.Despawn();
        }

        //---------------------------------------------------------
        private void PlaySound(AudioClip clip)
        {
            AudioSource audio = this.GetAudioSource();
            if (audio == null)
            {
                return;
            }

            if (clip == null)
            {
                return;
            }

            // The source was fetched and cached by GetAudioSource above.
            m_AudioSource.PlayOneShot(clip);
        }

        //---------------------------------------------------------
        private AudioSource GetAudioSource()
        {
            if (m_AudioSource != null)
            {
                return m_AudioSource;
            }

            // Looked up on first use; a trap without an AudioSource stays silent and repeats the
            // lookup on each call.
            m_AudioSource = this.GetComponent<AudioSource>();
            return m_AudioSource;
        }

        //---------------------------------------------------------
        private void PlayAnimation()
        {
            if (m_Animator == null)
            {
                return;
            }

            // Despawn_Coroutine clears this flag and rewinds the clip.
            m_Animator.SetBool(m_AnimParamID, true);
        }
    }
}
