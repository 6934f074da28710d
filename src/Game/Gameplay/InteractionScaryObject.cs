/*
 * Scary object that drives a linked interactive object. An openable one is forced open or closed
 * according to m_OpenType, and any other one gets a remote interaction. For openables, readiness
 * also requires the state that the action changes, so a Close action waits until the object is
 * open. It never reports running, so a previous activation doesn't block readiness.
 */
namespace Game.Gameplay
{
    using UnityEngine;

    public class InteractionScaryObject : ScaryObject
    {
        [SerializeField]
        private InteractiveObject m_Interaction;

        [SerializeField]
        private EOpenActionType m_OpenType;

        //--------------------------------------------------------------
        public enum EOpenActionType
        {
            Any,
            Open,
            Close
        }

        //--------------------------------------------------------------
        public override bool IsRunning
        {
            get { return false; }
        }

        //--------------------------------------------------------------
        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        //--------------------------------------------------------------
        protected override void OnActivate(Collider playerCollider)
        {
            base.OnActivate(playerCollider);

            // Openables are handled fully by TryActivateOpenable; only non-openables reach the
            // remote interaction below.
            if (this.TryActivateOpenable())
            {
                return;
            }

            m_Interaction.RemoteInteraction(null);
        }

        //--------------------------------------------------------------
        protected override bool GetIsActivationReady()
        {

            if (!base.GetIsActivationReady())
            {
                return false;
            }

            OpenableInteractiveObject openable = m_Interaction as OpenableInteractiveObject;
            if (openable == null)
            {
                return true;
            }

            if (m_OpenType == EOpenActionType.Close)
            {
                return openable.IsOpen;
            }

            if (m_OpenType == EOpenActionType.Open)
            {
                return !openable.IsOpen;
            }

            // Any accepts either state; activation then toggles it.
            return true;
        }

        //--------------------------------------------------------------
        private bool TryActivateOpenable()
        {
            OpenableInteractiveObject openableObject = m_Interaction as OpenableInteractiveObject;
            if (openableObject == null)
            {
                return false;
            }

            // Toggles towards the opposite state unless m_OpenType forbids that direction; with
            // Any, a closed object opens and an open one closes.
            if (!openableObject.IsOpen)
            {
                if (m_OpenType != EOpenActionType.Close)
                {
                    openableObject.ForceOpen();
                }
            }
            else
            {
                if (m_OpenType != EOpenActionType.Open)
                {
                    openableObject.ForceClose();
                }
            }

            // Returns true even when nothing was forced, so an openable never receives the remote
            // interaction.
            return true;
        }
    }
}
