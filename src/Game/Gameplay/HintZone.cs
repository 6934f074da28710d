/*
 * Reports hint-zone enter and exit messages for the player, optionally holding them back until a
 * linked interaction is finished. Entering clears the reported flag. If the interaction is
 * unfinished, the enter report is deferred, and OnUpdate sends it on the first frame the
 * interaction is finished while the player is still inside. Exit is reported only when the zone is
 * not blocked.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class HintZone : Trigger
    {
        [SerializeField] private EHintZone m_Zone;
        [SerializeField] private InteractiveObject m_FinishedInteraction;

        public EHintZone HintType => m_Zone;
        public bool IsPlayerInside { get; private set; }

        /// <summary>
        /// Guards OnUpdate so the deferred enter message goes out once per visit.
        /// </summary>
        private bool m_IsEnterReported;

        protected override void OnTriggerEnter(Collider other)
        {
            base.OnTriggerEnter(other);

            if (!other.CompareTag("Player"))
            {
                return;
            }

            // Only the player's entry allows a new enter report.
            m_IsEnterReported = false;
            IsPlayerInside = true;

            if (IsBLockedByInteraction())
            {
                return;
            }

            ReportHintZoneEnter();
        }

        protected override void OnTriggerExit(Collider other)
        {
            base.OnTriggerExit(other);

            if (!other.CompareTag("Player"))
            {
                return;
            }

            IsPlayerInside = false;

            // While the zone is blocked, leaving sends no exit message.
            if (IsBLockedByInteraction())
            {
                return;
            }

            Messages.Send(MessageID.Hint.ZoneExit, this, null);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (!IsPlayerInside)
            {
                return;
            }

            if (m_IsEnterReported)
            {
                return;
            }

            if (IsBLockedByInteraction())
            {
                return;
            }

            ReportHintZoneEnter();
        }

        private bool IsBLockedByInteraction()
        {
            // Without a linked interaction, the zone is never blocked.
            if (m_FinishedInteraction == null)
            {
                return false;
            }

            bool isBlocked = !m_FinishedInteraction.IsFinished;

            return isBlocked;
        }

        private void ReportHintZoneEnter()
        {
            Messages.Send(MessageID.Hint.ZoneEnter, this, null);

            m_IsEnterReported = true;
        }
    }
}
