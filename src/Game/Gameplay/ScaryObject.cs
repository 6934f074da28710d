/*
 * Base for scripted scares. An object is ready when it is enabled, any look-at condition is met,
 * it is not running and it has activations left; ScaryObjectManager then decides whether Activate
 * may proceed. Activation comes from child Trigger components subscribed at initialize time, or,
 * for an object without any, from the manager's periodic range scan. Each activation counts toward
 * a limit and starts a duration countdown in OnUpdate. It also plays the activation sound and can
 * start player breathing and camera shake. Subclasses supply IsRunning and the OnActivate and
 * OnDeactivate hooks.
 */
namespace Game.Gameplay
{
    using System;
    using UnityEngine;

    public abstract class ScaryObject : BaseBehaviour, IGameplayObject
    {
        /// <summary>
        /// Category the manager uses to look up the reuse cooldown; Immediate never starts a
        /// cooldown.
        /// </summary>
        public enum EActivationType
        {
            Immediate,
            Often,
            Normal,
            Rare
        }

        //--------------------------------------------------------------
        [SerializeField]
        private EActivationType m_ActivationType;

        //--------------------------------------------------------------
        [SerializeField]
        private EnemyCondition m_EnemyCondition;

        //--------------------------------------------------------------
        [Space]
        [SerializeField]
        private IntRange m_Activations;

        /// <summary>
        /// Seconds an activation lasts; with 0, IsExpired never becomes true.
        /// </summary>
        [SerializeField]
        private float m_Duration = 0;

        /// <summary>
        /// Distance band from the player in which the manager's scan may activate this object; also
        /// drawn as two wire spheres when there are no triggers.
        /// </summary>
        [SerializeField]
        private FloatRange m_Range;

        [Header("Look At")]
        [SerializeField]
        private Transform m_LookAt;

        /// <summary>
        /// Loosens the look-at test from a dot product of 0.7 to 0.5.
        /// </summary>
        [SerializeField]
        private bool m_IsDirectionOnly = false;

        [Header("Sound")]
        [SerializeField]
        private AudioClip m_ActivationSound;

        /// <summary>
        /// A positive delay plays the activation sound through the scary audio source's own clip,
        /// replacing whatever clip it held.
        /// </summary>
        [SerializeField]
        private float m_SoundDelay = 0;

        [Header("Player")]
        [SerializeField]
        private PlayerBreathing m_Breathing;

        [SerializeField]
        private PlayerCameraShake m_CameraShake;

        /// <summary>
        /// Limit taken from m_Activations at initialize; a value of 0 becomes int.MaxValue, meaning
        /// unlimited.
        /// </summary>
        private int m_MaxActivations;
        private int m_CurrentActivations;

        private float m_TimeLeft;
        /// <summary>
        /// Child Trigger components found at initialize; a non-empty set makes the object
        /// self-activated, so the manager's scan skips it.
        /// </summary>
        private Trigger[] m_Triggers;

        //--------------------------------------------------------------
        [Serializable]
        public class EnemyCondition
        {
            /// <summary>
            /// Requires the enemy and the player to differ in height by at least 1.6 units.
            /// </summary>
            public bool IsDifferentFloor;
            public bool TeleportEnemy;
            public bool CleanTarget;
            public float MinDistance;
        }

        //--------------------------------------------------------------
        [Serializable]
        public class PlayerBreathing
        {
            /// <summary>
            /// A Duration of 0 disables breathing, a negative value uses the scare's m_Duration,
            /// and a positive one is used as it is.
            /// </summary>
            public float Duration;
            public float Delay;
        }

        //--------------------------------------------------------------
        [Serializable]
        public class PlayerCameraShake
        {
            /// <summary>
            /// Follows the same duration rule as PlayerBreathing.
            /// </summary>
            public float Duration;
            public float Delay;
        }

        //--------------------------------------------------------------
        public EActivationType ActivationType
        {
            get { return m_ActivationType; }
        }

        //--------------------------------------------------------------
        public GameplayDirector GameplayDirector { get; private set; }

        //--------------------------------------------------------------
        public FloatRange Range
        {
            get { return m_Range; }
        }

        //--------------------------------------------------------------
        public EnemyCondition EnemyConditions
        {
            get { return m_EnemyCondition; }
        }

        //--------------------------------------------------------------
        public bool IsSelfActivation
        {
            get { return m_Triggers.SafeLength() > 0; }
        }

        //--------------------------------------------------------------
        public bool IsActivationReady
        {
            get { return this.GetIsActivationReady(); }
        }

        //--------------------------------------------------------------
        public bool IsExpired
        {
            // m_TimeLeft counts down from m_Duration, so this is true once the time has run out or
            // after Deactivate.
            get { return m_Duration > 0 && m_TimeLeft <= 0; }
        }

        //--------------------------------------------------------------
        public abstract bool IsRunning
        {
            get;
        }

        //--------------------------------------------------------------
        protected virtual void OnInitialize()
        {
        }

        //--------------------------------------------------------------
        protected virtual void OnDeinitialize()
        {
        }

        //--------------------------------------------------------------
        protected virtual void OnActivate(Collider player)
        {
        }

        //--------------------------------------------------------------
        protected virtual void OnDeactivate()
        {
        }

        //--------------------------------------------------------------
        protected virtual void OnReset()
        {
        }

        //--------------------------------------------------------------
        protected virtual bool GetIsActivationReady()
        {
            // A disabled component is never ready, whichever way activation is attempted.
            if (!this.isActiveAndEnabled)
            {
                return false;
            }

            if (!this.IsLookingAtPoint())
            {
                return false;
            }

            // Blocks reactivation while a previous run is still going or once the limit is used
            // up.
            return !this.IsRunning && m_CurrentActivations < m_MaxActivations;
        }

        //--------------------------------------------------------------
        public bool Activate(Collider collider = null)
        {
            // The manager rechecks readiness and, for non-sound objects, the per-type cooldown and
            // enemy distance; it may also retarget or teleport the enemy.
            if (!this.GameplayDirector.ScaryManager.CanActivate(this))
            {
                return false;
            }

            // Counted only after the manager agrees, so refused attempts don't use up activations.
            m_CurrentActivations++;
            // Counted down by OnUpdate.
            m_TimeLeft = m_Duration;
            // The subclass hook runs before the sound and player effects; the collider is null
            // when the manager's scan activates the object.
            this.OnActivate(collider);

            AudioSource source = this.GameplayDirector.AudioManager.Scary;
            if (m_SoundDelay <= 0)
            {
                // Without a delay the clip plays as a one-shot, which leaves the source's current
                // clip untouched.
                source.PlayOneShot(m_ActivationSound);
            }
            else
            {
                source.clip = m_ActivationSound;
                source.PlayDelayed(m_SoundDelay);
            }

            if (m_Breathing.Duration != 0)
            {
                // Example: Breathing.Duration -1 with m_Duration 4 breathes for 4 s; Duration 2
                // breathes for 2 s.
                float duration = m_Breathing.Duration > 0 ? m_Breathing.Duration : m_Duration;
                this.GameplayDirector.Player.StartBreathing(duration, m_Breathing.Delay);
            }

            if (m_CameraShake.Duration != 0)
            {
                float duration = m_CameraShake.Duration > 0 ? m_CameraShake.Duration : m_Duration;
                this.GameplayDirector.Player.StartCameraShake(duration, m_CameraShake.Delay);
            }

            return true;
        }

        //--------------------------------------------------------------
        public void Deactivate()
        {
            // Ends the countdown early; OnUpdate skips values that are not positive.
            m_TimeLeft = 0;
            this.OnDeactivate();
        }

        //--------------------------------------------------------------
        public bool IsInRange(Vector3 targetPosition)
        {
            return m_Range.IsInRange(Vector3.Distance(targetPosition, this.Position));
        }

        //--------------------------------------------------------------
        bool IGameplayObject.IsInitialized
        {
            get { return this.GameplayDirector != null; }
        }

        //--------------------------------------------------------------
        GameplayDirector IGameplayObject.GameplayDirector
        {
            get { return this.GameplayDirector; }
        }

        //--------------------------------------------------------------
        void IGameplayObject.Initialize(GameplayDirector director)
        {
            this.GameplayDirector = director;
            m_Triggers = GetComponentsInChildren<Trigger>();

            m_MaxActivations = m_Activations.GetValue();
            // Example: a value of 0 gives unlimited activations, and a value of 3 allows three.
            m_MaxActivations = m_MaxActivations == 0 ? int.MaxValue : m_MaxActivations;
            m_CurrentActivations = 0;

            // Subclass setup runs before the triggers are registered, so no trigger event can
            // reach the object before it is set up.
            this.OnInitialize();

            this.RegisterTriggers();
        }

        //--------------------------------------------------------------
        void IGameplayObject.Reset()
        {
            this.OnReset();
        }

        //--------------------------------------------------------------
        void IGameplayObject.Deinitialize()
        {
            this.OnDeinitialize();

            // Unsubscribes from the same trigger array cached at initialize.
            this.UnregisterTriggers();
        }

        //--------------------------------------------------------------
        protected override void OnUpdate()
        {
            base.OnUpdate();

            // Stays at or below zero until the next Activate, which keeps IsExpired true after a
            // timed run ends.
            if (m_TimeLeft <= 0)
            {
                return;
            }

            m_TimeLeft -= Time.deltaTime;
        }

        //--------------------------------------------------------------
        protected virtual void OnTriggerActivatorEnter(Trigger trigger, Collider other)
        {
            if (!other.CompareTag("Player"))
            {
                return;
            }

            if (!this.Activate(other))
            {
                return;
            }

            // The trigger is told only when the activation actually happened.
            trigger.AddActivation();
        }

        //--------------------------------------------------------------
        private void RegisterTriggers()
        {
            for (int i = 0; i < m_Triggers.SafeLength(); i++)
            {
                Trigger trigger = m_Triggers[i];
                // Each Initialize needs a matching Deinitialize; a second Initialize alone would
                // add the handler twice, so one entry could attempt activation twice.
                trigger.Enter += this.OnTriggerActivatorEnter;
            }
        }

        //--------------------------------------------------------------
        private void UnregisterTriggers()
        {
            for (int i = 0; i < m_Triggers.SafeLength(); i++)
            {
                Trigger trigger = m_Triggers[i];
                trigger.Enter -= this.OnTriggerActivatorEnter;
            }
        }

        //--------------------------------------------------------------
        private bool IsLookingAtPoint()
        {
            // No look-at target means there is no view requirement.
            if (m_LookAt == null)
            {
                return true;
            }

            Camera camera = this.GameplayDirector.Player.Camera;
            Vector3 camPos = camera.transform.position;
            Vector3 camDir = camera.transform.forward.To2D();

            // Both flattened with To2D, so height differences and the camera's pitch don't change
            // the angle.
            Vector3 lookAtDirection = this.m_LookAt.position.To2D() - camPos.To2D();
            float dot = Vector3.Dot(camDir.normalized, lookAtDirection.normalized);
            // The dot of two unit vectors is the cosine of the angle between them: 0.7 allows
            // about 45 degrees either side, and 0.5 allows 60 degrees.
            float threshold = m_IsDirectionOnly ? 0.5f : 0.7f;
            bool isLookingAway = dot < threshold;

            return !isLookingAway;
        }

        //--------------------------------------------------------------
        private void OnDrawGizmos()
        {
            this.DrawGizmos(new Color(Color.red.r, Color.red.g, Color.red.b, 0.5f));
        }

        //--------------------------------------------------------------
        private void OnDrawGizmosSelected()
        {
            this.DrawGizmos(new Color(Color.magenta.r, Color.magenta.g, Color.magenta.b, 0.8f));
        }

        //--------------------------------------------------------------
        private void DrawGizmos(Color color)
        {
            Gizmos.color = color;
            Gizmos.DrawIcon(transform.position, "ghost.png");

            // Lines connect each trigger to the object so the activation source is visible in the
            // editor.
            int count = m_Triggers.SafeLength();
            for (int i = 0; i < count; i++)
            {
                Trigger trigger = m_Triggers[i];
                if (trigger == null)
                {
                    continue;
                }

                Gizmos.DrawLine(trigger.Position, this.Position);
            }

            if (transform == null)
            {
                return;
            }

            if (count == 0)
            {
                Gizmos.DrawWireSphere(transform.position, m_Range.Min);
                Gizmos.DrawWireSphere(transform.position, m_Range.Max);
            }

            if (m_LookAt != null)
            {
                GizmoUtils.DrawArrowForGizmo(this.Position, m_LookAt.position - this.Position, 0.25f, 20);
            }
        }
    }
}
