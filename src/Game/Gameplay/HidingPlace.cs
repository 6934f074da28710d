/*
 * Hiding spot the player can enter while inside its trigger box. Trigger enter and exit store or
 * clear the Player and send area messages. Use may fire an attached scary object and then sends
 * the enter message. Leave sends the leave message and restores the camera holder rotation saved
 * at initialization. CanLeave stays false while the scary object runs.
 */
using UnityEngine;

using Game.Attributes;
using Game.Localization;
using Game.Gameplay.AI;

namespace Game.Gameplay {
    [RequireComponent(typeof(BoxCollider))]
    public class HidingPlace : BaseBehaviour, IGameplayObject {
        [SerializeField]
        private Transform m_CameraHolder;
        [SerializeField]
        private ScaryObject m_ScaryObject;

        private GameplayDirector m_Director;
        private Quaternion m_CameraHolderRotation;
        private bool m_IsInitialized;

        public Player Player { get; private set; }
        public AIWaypoint[] AIWaypoints { get; private set; }
        public Transform CameraHolder { get { return m_CameraHolder; } }
        public bool CanLeave { get { return GetCanLeave(); } }

        #region IGameplayObject
        bool IGameplayObject.IsInitialized { get { return m_IsInitialized; } }
        GameplayDirector IGameplayObject.GameplayDirector { get { return m_Director; } }
        
        void IGameplayObject.Initialize(GameplayDirector director) {
            m_Director = director;
            // Only waypoints on active children are collected, and only once at initialization;
            // waypoints activated later are not included.
            AIWaypoints = GetComponentsInChildren<AIWaypoint>(false);
            // Leave restores this rotation, undoing any rotation of the holder made while hidden.
            m_CameraHolderRotation = m_CameraHolder.localRotation;
            m_IsInitialized = true;
        }

        void IGameplayObject.Deinitialize() { }
        void IGameplayObject.Reset() {}
        #endregion

        public void Use() {
            TryActivateScaryObject();
            Messages.Send(MessageID.HidingPlace.Enter, this);
        }

        public void Leave() {
            Messages.Send(MessageID.HidingPlace.Leave, this);
            m_CameraHolder.localRotation = m_CameraHolderRotation;
        }

        private void OnTriggerEnter(Collider other) {
            if (!other.CompareTag("Player")) { return; }
            // Player is read from the tagged collider's own object and is null if no Player
            // component is there.
            Player = other.GetComponent<Player>();
            Messages.Send(MessageID.HidingPlace.AreaEnter, this);
        }

        private void OnTriggerExit(Collider other) {
            if (!other.CompareTag("Player")) { return; }
            Messages.Send(MessageID.HidingPlace.AreaLeave, this);
            // Player is cleared after the message is sent, so listeners can still read it.
            Player = null;
        }

        private void TryActivateScaryObject() {
            if (m_ScaryObject == null) { return; }
            // A scary object that is not ready is skipped silently, and Use still sends the enter
            // message.
            if (!m_ScaryObject.IsActivationReady) { return; }
            m_ScaryObject.Activate();
        }

        private bool GetCanLeave() {
            if (m_ScaryObject == null) { return true; }
            return !m_ScaryObject.IsRunning;
        }

        void OnDrawGizmos() {
            // The gizmo draws only the first collider that is a trigger; a non-trigger box here is
            // not the hiding area, and without a trigger box nothing is drawn.
            BoxCollider[] boxColliders = GetComponents<BoxCollider>();
            BoxCollider boxCollider = null;
            for (int i = 0; i < boxColliders.SafeLength(); i++) {
                if (boxColliders[i].isTrigger) {
                    boxCollider = boxColliders[i];
                    break;
                }
            }

            if (boxCollider == null) { return; }

            Gizmos.color = new Color(0, 255, 0, 0.25f);
            // The gizmo matrix applies the object's position, rotation and scale, so the
            // collider's local center and size are drawn where the collider lies.
            Matrix4x4 rotationMatrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
            Gizmos.matrix = rotationMatrix;
            Gizmos.DrawCube(boxCollider.center, boxCollider.size);
        }
    } // class HidingPlace
} // namespace Game.Gameplay
