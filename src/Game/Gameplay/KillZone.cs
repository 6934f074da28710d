/*
 * Holds at most one enemy reference while enemies enter and leave the box, and listens for
 * activation messages once the director initializes it. When the linked activator is activated and
 * is not an open openable object, a living tracked enemy is killed and a knocked-down message
 * carries this zone's room number.
 */
using UnityEngine;
using Game.Settings;

namespace Game.Gameplay
{
    /// <summary>
    /// Kills the enemy standing in the box when the linked activator is used while it is closed, and
    /// tells the HUD the room it was knocked down in.
    /// </summary>
    [RequireComponent(typeof(BoxCollider))]
    public class KillZone : BaseBehaviour, IGameplayObject
    {
        [SerializeField] private InteractiveObject m_Activator;
        [SerializeField] private int m_RoomNumber;

        private GameplayDirector m_Director;
        /// <summary>
        /// Only the latest enemy to enter is kept, and any enemy leaving clears it, even while
        /// another is still inside.
        /// </summary>
        private Enemy m_EnemyInside;
        private bool m_IsInitialized;

        bool IGameplayObject.IsInitialized => m_IsInitialized;
        GameplayDirector IGameplayObject.GameplayDirector => m_Director;

        void IGameplayObject.Initialize(GameplayDirector director)
        {
            m_Director = director;
            Messages.Subscribe(MessageID.InteractiveObject.Activated, this, OnInteractiveObjectActivated);
            m_IsInitialized = true;
        }

        void IGameplayObject.Deinitialize()
        {
        }

        void IGameplayObject.Reset()
        {
        }

        private void OnTriggerEnter(Collider other)
        {
            // GetComponentInParent also searches ancestors, so colliders on an enemy's child
            // objects count.
            Enemy enemy = other.GetComponentInParent<Enemy>();

            if (enemy == null)
            {
                return;
            }

            m_EnemyInside = enemy;
        }

        private void OnTriggerExit(Collider other)
        {
            Enemy enemy = other.GetComponentInParent<Enemy>();

            if (enemy == null)
            {
                return;
            }

            m_EnemyInside = null;
        }

        private void OnInteractiveObjectActivated(object sender, object data)
        {
            InteractiveObject source = sender as InteractiveObject;

            if (source == null)
            {
                return;
            }

            // Activations of other objects are ignored. An unset activator matches no sender, so
            // nothing is ever killed.
            if (source != m_Activator)
            {
                return;
            }

            OpenableInteractiveObject openable = m_Activator as OpenableInteractiveObject;

            // An activator that is not openable always goes on to the kill check.
            if (openable != null && openable.IsOpen)
            {
                return;
            }

            // Dead enemies are neither killed again nor reported.
            if (m_EnemyInside != null && m_EnemyInside.IsAlive)
            {
                m_EnemyInside.Kill();
                Messages.Send(MessageID.Enemy.KnockedDown, m_EnemyInside, m_RoomNumber);
            }
        }

        private void OnDrawGizmos()
        {
            BoxCollider col = GetComponent<BoxCollider>();

            Gizmos.color = new Color(255.0f, 0.0f, 0.0f, 0.25f);
            Matrix4x4 cubeTransform = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
            Gizmos.matrix = cubeTransform;
            Gizmos.DrawCube(col.center, col.size);
        }
    }
}
