/*
 * When a Player-tagged collider enters, sends the tutorial zone-exit message and then deactivates
 * its own game object.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class ExitTutorialTrigger : Trigger
    {
        protected override void OnTriggerEnter(Collider other)
        {
            base.OnTriggerEnter(other);

            if (!other.CompareTag("Player"))
            {
                return;
            }

            Messages.Send(MessageID.Tutorial.ZoneExit, this, null);
            SetActive(false);
        }
    }
}
