/*
 * Drives walking parameters on a first-person and a third-person Animator from movement input.
 * Input callbacks set direction flags, and each update copies them into whichever Animators are
 * enabled and then clears them. The flags therefore reflect only the input received since the
 * previous update. Third person starts disabled at initialization, and first person is enabled on
 * spawn.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class PlayerAnimationComponent : AgentComponent
    {
        [SerializeField] private Animator m_FirstPerson;
        [SerializeField] private Animator m_ThirdPerson;

        /// <summary>
        /// The owning agent cast to Player; initialization dereferences it through its director, so
        /// this component expects to sit on a Player.
        /// </summary>
        private Player m_Player;
        private InputController m_InputController;

        private Vector2 m_MoveVector;
        private bool m_IsEnabledFirstPerson;
        private bool m_IsEnabledThirdPerson;
        private bool m_IsWalkingRight;
        private bool m_IsWalkingLeft;
        private bool m_IsWalking;

        public bool IsEnabledFirstPerson
        {
            get { return m_IsEnabledFirstPerson; }
            set { SetIsEnabledFirstPerson(value); }
        }

        public bool IsEnabledThirdPerson
        {
            get { return m_IsEnabledThirdPerson; }
            set { SetIsEnabledThirdPerson(value); }
        }

        /// <summary>
        /// When set, updates skip both the animator writes and the flag reset, so the last input
        /// stays stored.
        /// </summary>
        public bool IsStopped { get; set; }

        /// <summary>
        /// Reflects only input received since the last update cleared the flags.
        /// </summary>
        public bool IsMoving
        {
            get { return m_IsWalking || m_IsWalkingLeft || m_IsWalkingRight; }
        }

        protected override void OnInitialize(Agent agent)
        {
            base.OnInitialize(agent);

            m_Player = agent as Player;
            m_InputController = m_Player.GameplayDirector.Scene.InputController;
            // Paired with the removal in OnDeinitialize, so the controller stops calling back into
            // this component.
            m_InputController.RegisterMoveListener(OnInputMove);
            IsEnabledThirdPerson = false;            
        }

        protected override void OnSpawn(Agent agent)
        {
            base.OnSpawn(agent);
            IsEnabledFirstPerson = true;            
        }
        
        protected override void OnDeinitialize(Agent agent)
        {
            m_InputController.UnregisterMoveListener(OnInputMove);
            base.OnDeinitialize(agent);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (IsStopped)
                return;

            if (IsEnabledFirstPerson)
                UpdateMoveAnim(m_FirstPerson);

            if (IsEnabledThirdPerson)
                UpdateMoveAnim(m_ThirdPerson);

            ResetParams();
        }

        /// <summary>
        /// Only the sign of each axis matters: (0.5, -1) sets walking right and walking, since
        /// backward also counts as walking, but not walking left.
        /// </summary>
        private void OnInputMove(Vector2 moveVector)
        {
            m_MoveVector = moveVector;
            var moveForward = m_MoveVector.y > 0f;
            var moveBackward = m_MoveVector.y < 0f;
            m_IsWalkingRight = m_MoveVector.x > 0f;
            m_IsWalkingLeft = m_MoveVector.x < 0f;
            m_IsWalking = moveForward || moveBackward;
        }

        /// <summary>
        /// Skipped for a missing or disabled Animator, so an animator switched off through its
        /// setter is never written.
        /// </summary>
        private void UpdateMoveAnim(Animator animator)
        {
            if (animator == null)
                return;

            if (animator.enabled == false)
                return;

            animator.SetBool("IsWalkingRight", m_IsWalkingRight);
            animator.SetBool("IsWalkingLeft", m_IsWalkingLeft);
            animator.SetBool("IsWalking", m_IsWalking);
        }

        private void ResetParams()
        {
            m_IsWalking = false;
            m_IsWalkingLeft = false;
            m_IsWalkingRight = false;
            m_MoveVector = Vector2.zero;
        }

        /// <summary>
        /// A missing Animator forces the flag to false, so updates never touch it; otherwise the
        /// Animator and its GameObject are switched together.
        /// </summary>
        private void SetIsEnabledFirstPerson(bool enable)
        {
            if (m_FirstPerson == null)
            {
                m_IsEnabledFirstPerson = false;
                return;
            }

            m_IsEnabledFirstPerson = enable;
            m_FirstPerson.enabled = enable;
            m_FirstPerson.gameObject.SetActive(enable);
        }

        private void SetIsEnabledThirdPerson(bool enable)
        {
            if (m_ThirdPerson == null)
            {
                m_IsEnabledThirdPerson = false;
                return;
            }

            m_IsEnabledThirdPerson = enable;
            m_ThirdPerson.enabled = enable;
            m_ThirdPerson.gameObject.SetActive(enable);
        }
    }
}
