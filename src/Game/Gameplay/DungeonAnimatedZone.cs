/*
 * Makes a box trigger that plays the idle animation of every HangingBody beneath it while a
 * Player-tagged collider is inside, and stops them when such a collider leaves. The bodies are
 * gathered when the gameplay director initializes the zone. Deinitialize and Reset leave that list
 * untouched. The editor gizmo draws the collider's box in the object's own space.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Settings;

namespace Game.Gameplay
{
    [RequireComponent(typeof(BoxCollider))]
    public class DungeonAnimatedZone : BaseBehaviour, IGameplayObject
    {
        private GameplayDirector m_Director;
        private bool m_IsInitialized;
        private List<HangingBody> m_Bodies = new List<HangingBody>(4);

        bool IGameplayObject.IsInitialized => m_IsInitialized;
        GameplayDirector IGameplayObject.GameplayDirector => m_Director;

        void IGameplayObject.Initialize(GameplayDirector director)
        {
            m_Director = director;
            // Children are collected only here, so bodies added later are not animated, and a
            // second Initialize appends the same bodies again.
            m_Bodies.AddRange(GetComponentsInChildren<HangingBody>());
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
            if (!IsPlayer(other))
            {
                return;
            }

            StartAnimations();
        }

        private void OnTriggerExit(Collider other)
        {
            if (!IsPlayer(other))
            {
                return;
            }

            StopAnimations();
        }

        private bool IsPlayer(Collider collider)
        {
            // The check uses the tag only, so any collider tagged Player starts or stops the
            // animations.
            return collider.CompareTag("Player");
        }

        private void StartAnimations()
        {
            foreach (HangingBody body in m_Bodies)
            {
                body.Idle();
            }
        }

        private void StopAnimations()
        {
            foreach (HangingBody body in m_Bodies)
            {
                body.Stop();
            }
        }

        private void OnDrawGizmos()
        {
            BoxCollider col = GetComponent<BoxCollider>();

            Gizmos.color = new Color(255.0f, 255.0f, 0.0f, 0.25f);
            // Using TRS with lossyScale lets the collider's local center and size be drawn with
            // the object's position, rotation and scale.
            Matrix4x4 cubeTransform = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
            Gizmos.matrix = cubeTransform;
            Gizmos.DrawCube(col.center, col.size);
        }
    }
}
