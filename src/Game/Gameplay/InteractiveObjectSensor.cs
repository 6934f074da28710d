/*
 * Picks the interactive object the player's camera is aimed at and keeps it as the active
 * interaction, sending Enter and Leave messages as it changes. Scans run about every 0.15 s. With
 * no active object the sensor searches the director's list; otherwise it re-checks the current
 * object with the same distance, facing, holding and cast tests. Both paths share the hit buffer
 * and the m_ObjectsToCheck list filled by a sphere cast along the camera's forward, and both
 * favour collectables over the object under the centre ray. In tutorials the sensor also reports
 * entering and leaving a pickup zone around nearby collectables.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Gameplay
{
    public class InteractiveObjectSensor : AgentComponent
    {
        /// <summary>
        /// The cast is wider than the centre ray, so objects just beside the aim point still count.
        /// </summary>
        [SerializeField] private float m_SphereCastRadius = 0.1f;

        private Player m_Player;
        private float m_InteractiveDistance;
        private float m_ScanDistance;
        /// <summary>
        /// Kept squared so range checks can compare sqrMagnitude without a square root, e.g. a 5 m
        /// scan distance gives 25.
        /// </summary>
        private float m_ScanDistanceSqr;
        private float m_PickupZoneDistance;
        /// <summary>
        /// Set in OnSpawn to 1.5 times the interactive distance, e.g. 2 m gives 3 m. The sphere
        /// cast and the centre ray both use it.
        /// </summary>
        private float m_RaycastMaxDistance;
        private float m_ScanInterval = 0.15f;
        private float m_NextScanTime;
        private float m_NextCollectableReport;
        private bool m_IsInPickupZone;
        private CollectableInteractiveObject m_LastCollectable;

        /// <summary>
        /// A fixed buffer for SphereCastNonAlloc; hits beyond 20 are not returned.
        /// </summary>
        private RaycastHit[] m_Hits = new RaycastHit[20];
        private List<InteractiveObject> m_ObjectsToCheck = new List<InteractiveObject>(8);
        /// <summary>
        /// The object last announced with an Enter message; null while nothing is targeted.
        /// </summary>
        private InteractiveObject m_ActiveInteraction;

        /// <summary>
        /// As a Unity layer mask, 256 selects only layer 8 for every cast and ray here.
        /// </summary>
        private readonly int InteractiveLayerMask = 256;

        protected override void OnSpawn(Agent agent)
        {
            base.OnSpawn(agent);

            m_Player = agent as Player;
            Game.Settings.InteractiveObjectSettings settings = m_Player.GameplayDirector.GameSettings.InteractiveObjects;
            m_InteractiveDistance = settings.InteractiveDistance;
            m_RaycastMaxDistance = m_InteractiveDistance * 1.5f;
            m_ScanDistance = settings.ScanDistance;
            m_ScanDistanceSqr = m_ScanDistance * m_ScanDistance;

            m_PickupZoneDistance = settings.PickupZoneDistance;
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            m_NextCollectableReport -= Time.deltaTime;

            // While the countdown is positive it only ticks down, so a scan happens about every
            // 0.15 s plus one frame.
            if (m_NextScanTime > 0.0f)
            {
                m_NextScanTime -= Time.deltaTime;
                return;
            }

            // The interval is reset before the null checks, so a missing player or director also
            // waits a full interval before retrying.
            m_NextScanTime = m_ScanInterval;

            if (m_Player == null)
                return;

            if (m_Player.GameplayDirector == null)
                return;

            // Searching and re-checking are exclusive within one scan. A Leave from re-checking
            // lets the next scan search again.
            if (m_ActiveInteraction == null)
            {
                ScanForInteraction();
            }
            else
            {
                UpdateActiveInteractionState();
            }

            CheckPickupZone();
        }

        /// <summary>
        /// Looks for a new target. Each listed object only decides whether a cast is made; the cast
        /// and ray themselves follow the camera's forward, so the chosen object can differ from the
        /// list entry that passed the filters.
        /// </summary>
        private void ScanForInteraction()
        {
            List<InteractiveObject> interactives = m_Player.GameplayDirector.InteractiveObjects;
            Camera camera = m_Player.Camera;
            Vector3 cameraPosition = camera.transform.position;
            Vector3 cameraForward = camera.transform.forward;

            // Default from the list
            for (int i = 0; i < interactives.SafeCount(); ++i)
            {
                InteractiveObject obj = interactives[i];

                // Objects not offering interaction, and the item the player holds, are skipped.
                if (obj.ShowInteraction == false)
                {
                    continue;
                }

                if (IsPlayerHoldingItem(obj))
                {
                    continue;
                }

                // This is the vector from the camera to the object. Its squared length is tested
                // against the squared scan distance.
                Vector3 distanceToPlayer = obj.Position - cameraPosition;

                if (distanceToPlayer.sqrMagnitude > m_ScanDistanceSqr)
                    continue;

                // A negative dot product with the camera's forward means the object lies behind
                // the camera.
                bool isToTheBack = Vector3.Dot(cameraForward, distanceToPlayer) < 0;

                if (isToTheBack)
                {
                    continue;
                }

                m_ObjectsToCheck.Clear();

                int hitCount = Physics.SphereCastNonAlloc(cameraPosition, m_SphereCastRadius, cameraForward, m_Hits, m_RaycastMaxDistance, InteractiveLayerMask);

                if (hitCount == 0)
                {
                    continue;
                }

                CollectSphereCastObjects(hitCount);

                InteractiveObject targetLookingAt = GetTargetLookingAt();
                CollectableInteractiveObject lookingAtCollectable = targetLookingAt as CollectableInteractiveObject;

                // Collectables have a priority
                // 1) Collectable targeted
                // 2) Objects nearby
                // 3) Collectable nearby?
                // 4) targetLookingAt

                CollectableInteractiveObject collectable = GetCollectableItem(m_ObjectsToCheck);

                // The choice order is: a collectable under the centre ray; then the first
                // collectable among the cast hits, if an interactive-layer ray reaches it first;
                // then whatever the centre ray hit. The first two end the search. The third sets
                // the target but keeps looping, and SetActiveInteraction ignores repeats of the
                // same object.
                if (lookingAtCollectable != null)
                {
                    SetActiveInteraction(lookingAtCollectable);
                    return;
                }
                else if (collectable != null && collectable != m_ActiveInteraction && CheckIsVisible(collectable))
                {
                    SetActiveInteraction(collectable);
                    return;
                }
                else if (targetLookingAt != null)
                {
                    SetActiveInteraction(targetLookingAt);
                }
            }
        }

        /// <summary>
        /// Re-checks the current target. Any failed test sends Leave and clears it. This method
        /// never switches directly to another object; a new one is found on a later search.
        /// </summary>
        private void UpdateActiveInteractionState()
        {
            Camera camera = m_Player.Camera;
            Vector3 cameraPosition = camera.transform.position;
            Vector3 cameraForward = camera.transform.forward;
            Vector3 distanceToPlayer = m_ActiveInteraction.Position - cameraPosition;

            if (IsPlayerHoldingItem(m_ActiveInteraction))
            {
                CleanActiveInteraction();
                return;
            }

            if (distanceToPlayer.sqrMagnitude > m_ScanDistanceSqr)
            {
                CleanActiveInteraction();
                return;
            }

            bool isToTheBack = Vector3.Dot(cameraForward, distanceToPlayer) < 0;

            if (isToTheBack)
            {
                CleanActiveInteraction();
                return;
            }

            int hitCount = Physics.SphereCastNonAlloc(cameraPosition, m_SphereCastRadius, cameraForward, m_Hits, m_RaycastMaxDistance, InteractiveLayerMask);

            // An empty cast drops the target even if the object is still in range.
            if (hitCount == 0)
            {
                CleanActiveInteraction();
                return;
            }

            CollectSphereCastObjects(hitCount);

            InteractiveObject targetLookingAt = GetTargetLookingAt();
            CollectableInteractiveObject lookingAtCollectable = targetLookingAt as CollectableInteractiveObject;

            // Collectables have a priority
            // 1) Collectable targeted
            // 2) Objects nearby
            // 3) targetLookingAt

            CollectableInteractiveObject collectable = GetCollectableItem(m_ObjectsToCheck);

            // A collectable under the centre ray keeps the target only if it is that same object.
            if (lookingAtCollectable != null)
            {
                if (lookingAtCollectable != m_ActiveInteraction)
                {
                    CleanActiveInteraction();
                }
            }
            else if (collectable == m_ActiveInteraction)
            {
                // The active object is still the first collectable among the cast hits, so it
                // stays even when the centre ray misses it.
                return;
            }
            else if (collectable != null && collectable != m_ActiveInteraction && CheckIsVisible(collectable))
            {
                // A different visible collectable in the cast displaces the current target, and a
                // later search then selects it.
                CleanActiveInteraction();
                return;
            }
            else if (targetLookingAt == null)
            {
                CleanActiveInteraction();
            }
            else
            {
                // A non-collectable target survives only while the centre ray keeps hitting it.
                if (targetLookingAt != m_ActiveInteraction)
                {
                    CleanActiveInteraction();
                }
            }
        }

        /// <summary>
        /// Maps each hit collider to an InteractiveObject found on the collider's object or its
        /// direct parent. Cast order is kept and the held item is skipped. Several colliders of one
        /// object add it more than once.
        /// </summary>
        private void CollectSphereCastObjects(int count)
        {
            m_ObjectsToCheck.Clear();

            for (int i = 0; i < count; ++i)
            {
                RaycastHit hit = m_Hits[i];
                GameObject target = hit.collider.gameObject;
                InteractiveObject obj = target.GetComponent<InteractiveObject>();

                if (obj == null && target.transform.parent != null)
                {
                    obj = target.transform.parent.GetComponent<InteractiveObject>();
                }

                if (obj == null)
                {
                    continue;
                }

                if (IsPlayerHoldingItem(obj))
                {
                    continue;
                }

                m_ObjectsToCheck.Add(obj);
            }
        }

        /// <summary>
        /// Returns the first collectable in list order, which is the cast's hit order, or null.
        /// </summary>
        private static CollectableInteractiveObject GetCollectableItem(List<InteractiveObject> items)
        {
            for (int i = 0; i < items.Count; ++i)
            {
                CollectableInteractiveObject collectable = items[i] as CollectableInteractiveObject;

                if (collectable != null)
                {
                    return collectable;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the object for the closest interactive-layer hit of the centre ray, looking one
        /// level up the hierarchy, or null.
        /// </summary>
        private InteractiveObject GetTargetLookingAt()
        {
            Camera camera = m_Player.Camera;
            Vector3 cameraPosition = camera.transform.position;
            Vector3 cameraForward = camera.transform.forward;

            RaycastHit hit;

            bool touched = Physics.Raycast(cameraPosition, cameraForward, out hit, m_RaycastMaxDistance, InteractiveLayerMask);

            if (!touched)
            {
                return null;
            }

            GameObject target = hit.collider.gameObject;
            InteractiveObject obj = target.GetComponent<InteractiveObject>();

            if (obj == null && target.transform.parent != null)
            {
                obj = target.transform.parent.GetComponent<InteractiveObject>();
            }

            return obj;
        }

        /// <summary>
        /// Only objects implementing IPlayerItem can be held; the test compares them by reference
        /// with the player's current item.
        /// </summary>
        private bool IsPlayerHoldingItem(InteractiveObject obj)
        {
            IPlayerItem item = obj as IPlayerItem;

            if (item == null)
            {
                return false;
            }

            return m_Player.HoldingItem == item;
        }

        /// <summary>
        /// An object counts as visible when the first interactive-layer collider on the straight
        /// line from the camera to its Position resolves to that object. Only other interactive
        /// objects can block it, and a line that hits nothing yields false.
        /// </summary>
        private bool CheckIsVisible(InteractiveObject obj)
        {
            Vector3 cameraPosition = m_Player.Camera.transform.position;
            Vector3 distance = obj.Position - cameraPosition;

            RaycastHit hit;

            bool touched = Physics.Raycast(cameraPosition, distance, out hit, distance.magnitude, InteractiveLayerMask);

            if (!touched)
            {
                return false;
            }

            GameObject target = hit.collider.gameObject;
            InteractiveObject targetObject = target.GetComponent<InteractiveObject>();

            if (targetObject == null && target.transform.parent != null)
            {
                targetObject = target.transform.parent.GetComponent<InteractiveObject>();
            }

            return targetObject == obj;
        }

        private void SetActiveInteraction(InteractiveObject interactiveObject)
        {
            if (m_ActiveInteraction == interactiveObject)
            {
                return;
            }

            if (interactiveObject.ShowInteraction == false)
            {
                return;
            }

            m_ActiveInteraction = interactiveObject;

            Messages.Send(MessageID.InteractiveObject.Enter, m_ActiveInteraction, m_Player);
        }

        private void CleanActiveInteraction()
        {
            // Sent with the object being left, before the field is cleared.
            Messages.Send(MessageID.InteractiveObject.Leave, m_ActiveInteraction, null);

            m_ActiveInteraction = null;
        }

        /// <summary>
        /// Works only in the tutorial. It finds the first listed collectable that offers
        /// interaction, is not spawn-system managed, and lies within the pickup distance and in
        /// front of the camera. It sends Enter or Leave only when the inside state flips.
        /// </summary>
        private void CheckPickupZone()
        {
            if (m_Player.GameplayDirector.IsTutorial == false)
            {
                return;
            }

            List<InteractiveObject> interactives = m_Player.GameplayDirector.InteractiveObjects;
            Camera camera = m_Player.Camera;
            Vector3 cameraPosition = camera.transform.position;
            Vector3 cameraForward = camera.transform.forward;
            bool isInside = false;

            for (int i = 0; i < interactives.SafeCount(); ++i)
            {
                CollectableInteractiveObject obj = interactives[i] as CollectableInteractiveObject;

                if (obj == null) //Only Collect items should trigger this!
                {
                    continue;
                }

                if (obj.ShowInteraction == false)
                {
                    continue;
                }

                if (obj.UseSpawnSystem)
                {
                    continue;
                }

                Vector3 distanceToPlayer = obj.Position - cameraPosition;

                // This test uses the true distance, e.g. 1.2 m against a 1.5 m pickup distance
                // counts as inside.
                if (distanceToPlayer.magnitude > m_PickupZoneDistance)
                {
                    continue;
                }

                bool isToTheBack = Vector3.Dot(cameraForward, distanceToPlayer) < 0;

                if (isToTheBack)
                {
                    continue;
                }

                isInside = true;
                m_LastCollectable = obj;
                break;
            }

            if (isInside && !m_IsInPickupZone)
            {
                Messages.Send(MessageID.InteractiveObject.PickupZoneEnter, this, m_LastCollectable);
            }
            else if (!isInside && m_IsInPickupZone)
            {
                // Reports the collectable found on the last inside scan, then forgets it.
                Messages.Send(MessageID.InteractiveObject.PickupZoneLeave, this, m_LastCollectable);

                m_LastCollectable = null;
            }

            m_IsInPickupZone = isInside;
        }
    }
}
