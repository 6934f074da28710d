/*
 * When a Player-tagged collider enters, sends the tutorial trigger message with this trigger's
 * tutorial type, then deactivates its own game object.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class TutorialTrigger : Trigger
    {
        [SerializeField] private ETutorialType m_Tutorial;

        public ETutorialType Tutorial => m_Tutorial;

        protected override void OnTriggerEnter(Collider other)
        {
            base.OnTriggerEnter(other);

            if (!other.CompareTag("Player"))
            {
                return;
            }

            Messages.Send(MessageID.Tutorial.TriggerEnter, this, Tutorial);
            SetActive(false);
        }
    }
}
