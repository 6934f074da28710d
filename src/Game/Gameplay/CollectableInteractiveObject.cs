/*
 * Item that a player picks up, carries and drops. An interaction by a player with empty hands
 * passes the item to player.TakeItem. The IPlayerItem Take, Drop and Spawn methods then move it
 * between the player's item holder, the world and spawn points. After a drop, FixedUpdate watches
 * for ground contact, then plays the drop sound and may send a noise message that attracts AI.
 */
using UnityEngine;
using Game.Attributes;

namespace Game.Gameplay {
	public class CollectableInteractiveObject : InteractiveObject, IPlayerItem, IAttractivePoint {
        [Space]
        [Header("Collectable Interactive Object")]
        [SerializeField]
        private string m_ItemID;
        [SerializeField]
        private bool m_UseSpawnSystem;
        [SerializeField]
        private AudioClip m_TakeSound;
        [SerializeField]
        private AudioClip m_DropSound;
        [Range(0f, 1f)]
        [SerializeField]
        private float m_AttractAIOnDropChance;

        private Rigidbody m_RigidBody;
        private Collider m_Collider;

        private AnimatedShiningObject m_ShiningItem;

        private bool m_IsFalling;

        [Header("Raycasting")]
        [SerializeField]
        private float m_GroundRaycastDistance = 0.15f;
        private int m_GroundLayerMask;
        private bool m_IsCollisionSet;

        public bool UseSpawnSystem { get { return m_UseSpawnSystem; } }
        /// <summary>
        /// Returning null makes the base interaction play no activation sound for collectables. The
        /// take sound is played in Take instead.
        /// </summary>
        public override AudioClip ActivationSound { get { return null; } }

        public void Shine(bool isShining) {
            // Shine forces the change even on a shining child set to manual control; take and drop
            // leave such a child alone.
            EnableShining(isShining, true);
        }

        protected virtual void OnTake(Player player) {
            SetIsKinematic(true);
            EnableShining(false, false);

            // With worldPositionStays false, the local values are then zeroed so the item sits
            // exactly at the holder with unit scale.
            transform.SetParent(player.ItemHolder, false);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        protected virtual void OnDrop(Player player) {
            SetIsKinematic(false);
            EnableShining(true, false);
            transform.SetParent(null);
        }

        protected virtual void OnGroundHit() {
            PlayOneShot(m_DropSound);

            // For example, with a chance of 0.3, a roll of 0.25 sends the noise message and 0.4
            // does not. A chance of 0 or less never sends one, and 1 always does.
            if (m_AttractAIOnDropChance <= 0) { return; }

            float rnd = UnityEngine.Random.Range(0f, 1f);
            if (rnd <= m_AttractAIOnDropChance) {
                Messages.Send(MessageID.Noise.Appeared, this);
            }
        }

        protected virtual void OnSpawn(SpawnPoint spawnPoint) {
            transform.position = spawnPoint.Position;
            if (m_ShiningItem != null) {
                // Only reached when a shining child exists. The spawn point must then be an
                // ItemSpawnPoint.
                m_ShiningItem.IsEnabled = (spawnPoint as ItemSpawnPoint).IsShiningAfterSpawn;
            }
        }

        protected override void OnInitialized() {
            base.OnInitialized();
            m_RigidBody = GetComponent<Rigidbody>();
            m_Collider = GetComponent<Collider>();

            m_ShiningItem = GetComponentInChildren<AnimatedShiningObject>(true);

            // Ground detection only sees colliders on the Default layer.
            m_GroundLayerMask = LayerMask.GetMask("Default");
        }

        protected override void OnInteraction(Agent agent) {
            base.OnInteraction(agent);

            Player player = agent as Player;
            if (player == null) { return; }
            player.TakeItem(this);
        }

        protected override bool OnCanInteract(Agent agent) {
            Player player = agent as Player;
            if (player == null) { return false; }

            // A player already carrying an item cannot take another one.
            return player.HoldingItem == null;
        }

        #region IPlayerItem
        Transform IPlayerItem.Transform { get { return transform; } }
        string IPlayerItem.ItemID { get { return m_ItemID; } }
        bool IPlayerItem.UseSpawnSystem { get { return m_UseSpawnSystem; } }

        void IPlayerItem.Take(Player player) {
            OnTake(player);
            PlayOneShot(m_TakeSound);

            // Collision with the player is switched off only once; the pair stays ignored after
            // later drops. Inactive children count, as OnTake may have hidden the item.
            if (!m_IsCollisionSet) {
                Physics.IgnoreCollision(player.Collider, GetComponentInChildren<Collider>(true), true);
                m_IsCollisionSet = true;
            }
        }

        void IPlayerItem.Drop(Player player) {
            OnDrop(player);
            // The flag starts the ground check in FixedUpdate. Spawn does not set it, so spawned
            // items play no drop sound.
            m_IsFalling = true;
        }

        void IPlayerItem.Spawn(SpawnPoint spawnPoint) {
            OnSpawn(spawnPoint);
        }
        #endregion

        private void FixedUpdate() {
            if (!m_IsFalling) { return; }

            RaycastHit hit;
            // A sphere of radius 0.1 is cast straight down for m_GroundRaycastDistance (0.15 by
            // default), ignoring triggers. The flag clears on the first hit, so the drop sound and
            // noise roll happen once per drop.
            bool didHit = Physics.SphereCast(Position, 0.1f, Vector3.down, out hit, m_GroundRaycastDistance, m_GroundLayerMask, QueryTriggerInteraction.Ignore);
            if (!didHit) { return; }
            
            m_IsFalling = false;
            OnGroundHit();
        }

        protected void SetIsKinematic(bool isKinematic) {
            if (m_RigidBody == null) { return; }
            m_RigidBody.isKinematic = isKinematic;
        }

        protected void SetIsColliderTrigger(bool isTrigger) {
            if (m_Collider == null) { return; }
            m_Collider.isTrigger = isTrigger;
        }

        /// <summary>
        /// force bypasses the manual-control setting of the shining child. With no shining child,
        /// nothing happens.
        /// </summary>
        private void EnableShining(bool enable, bool force = false) {
            if (m_ShiningItem == null) { return; }
            if (m_ShiningItem.IsManualControl && !force) { return; }
            m_ShiningItem.IsEnabled = enable;
        }
	} // CollectableInteractiveObject
} // namespace Game.Gameplay
