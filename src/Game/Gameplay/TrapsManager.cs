/*
 * Places traps at world positions using pooled instances. At initialize, a Cache that uses
 * CreateItem to build instances is filled with m_PrecacheAmount traps for each prefab ID.
 * SpawnTrap refuses positions too close to a live trap, takes a pooled instance of the first
 * prefab, positions and spawns it, and tracks it until its Despawned callback removes it.
 * DespawnAll asks every tracked trap to despawn.
 */
#region Using Statements

using System.Collections.Generic;
using UnityEngine;

#endregion

namespace Game.Gameplay
{
    /// <summary>
    /// Traps manager
    /// </summary>
    public class TrapsManager : GameplayManager
    {
        #region Members

        /// <summary>
        /// Cache
        /// </summary>
        private Cache m_Cache = null;

        /// <summary>
        /// Spawned
        /// </summary>
        private List<Trap> m_SpawnedTraps = new List<Trap>();

        #endregion

        #region Serialize members

        /// <summary>
        /// Prefabs
        /// </summary>
        [SerializeField]
        private Trap[] m_Prefabs = null;

        /// <summary>
        /// Precache amount
        /// </summary>
        [SerializeField]
        private int m_PrecacheAmount = 6;

        #endregion


        #region Ineherited

        /// <summary>
        /// Initialize
        /// </summary>
        protected override void OnInitialize(GameplayDirector director)
        {
            base.OnInitialize(director);

            // Create cache
            m_Cache = new Cache(CreateItem, 1);

            // Must follow the cache's creation, since pre-caching fills that cache.
            PreCacheItems();
        }

        #endregion

        #region API

        /// <summary>
        /// Spawns trap
        /// </summary>
        public Trap SpawnTrap(Vector3 position)
        {
            // Check position
            if (!IsPositionValid(position))
            {
                // A position less than 0.25 from any tracked trap yields null and leaves the
                // tracked list unchanged.
                return null;
            }

            // Get trap
            Trap trap = GetTrap();

            // Set position
            trap.Position = position;

            // Bind callbacks
            trap.Despawned = OnDespawned;

            // Spawn
            trap.Spawn();

            // Add to spawn traps
            m_SpawnedTraps.Add(trap);

            // Return new instance
            return trap;
        }

        /// <summary>
        /// Despawns all traps
        /// </summary>
        public void DespawnAll()
        {
            // Walks from the end, so that if a trap's Despawned callback removes it from
            // m_SpawnedTraps during the loop, the indices still to be visited stay valid.
            int i = m_SpawnedTraps.SafeCount();
            while (i-- > 0)
            {
                m_SpawnedTraps[i].Despawn();
            }
        }

        /// <summary>
        /// Checks if position is valid
        /// </summary>
        public bool IsPositionValid(Vector3 position)
        {
            // Only traps still tracked count. For example, with a trap at (0,0,0), a request at
            // (0.2,0,0) is 0.2 away and is rejected, while one at (0.3,0,0) is accepted.
            for (int i = 0; i < m_SpawnedTraps.Count; i++)
            {
                float distance = Vector3.Distance(position, m_SpawnedTraps[i].Position);
                if (distance < 0.25f)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Listens to spawn traps despawn events
        /// </summary>
        private void OnDespawned(Trap trap)
        {
            // Once removed here, the trap no longer blocks nearby positions in IsPositionValid.
            m_SpawnedTraps.Remove(trap);
            // Unbinding means a later despawn of this instance does not call into the manager;
            // SpawnTrap binds the callback again when the instance is reused.
            trap.Despawned = null;           
        }

        /// <summary>
        /// Creates item
        /// </summary>
        private ICacheableObject CreateItem(string itemID)
        {
            // Get prefab
            Trap prefab = GetPrefab(itemID);
            // An ID with no matching prefab makes the factory return null instead of an instance.
            if (prefab == null)
            {
                return null;
            }

            // Create new instance
            Trap item = GameObject.Instantiate<Trap>(prefab, transform);
            // Each instance is initialized with the director once, when it is created, and then
            // parked inactive until it is spawned.
            item.Initialize(GameplayDirector);
            item.SetActive(false);

            // Return new item
            return item;
        }

        /// <summary>
        /// Gets prefab with give id.
        /// </summary>
        private Trap GetPrefab(string id)
        {
            int count = m_Prefabs.SafeLength();
            for (int i = 0; i < count; i++)
            {
                Trap prefab = m_Prefabs[i];
                // Viewing the prefab through its interface gives access to its ID; empty entries
                // in the array are skipped.
                ICacheableObject cacheable = prefab;
                if (cacheable == null)
                {
                    continue;
                }
                // IDs are compared as exact strings, and the first prefab with a matching ID wins.
                if (cacheable.ID == id)
                {
                    return prefab;
                }
            }
            return null;
        }

        /// <summary>
        /// Precaches some items
        /// </summary>
        private void PreCacheItems()
        {
            // Zero or a negative amount skips pre-caching, so the cache starts empty.
            if (m_PrecacheAmount <= 0)
            {
                return;
            }

            // Loop prefabs
            for (int i = 0; i < m_Prefabs.SafeLength(); i++)
            {
                // Asks the cache for m_PrecacheAmount instances of each prefab's ID; with two
                // prefabs and the default of 6, that requests six for each ID.
                ICacheableObject prefab = m_Prefabs[i];
                m_Cache.CreateItems(prefab.ID, m_PrecacheAmount);
            }
        }

        /// <summary>
        /// Gets trap
        /// </summary>
        private Trap GetTrap()
        {
            if (m_Prefabs.SafeLength() == 0)
            {
                return null;
            }
            // Always uses the first prefab's ID, so SpawnTrap only ever places that kind of trap.
            ICacheableObject prefab = m_Prefabs[0];
            return m_Cache.Get(prefab.ID) as Trap;
        }

        /// <summary>
        /// Gets trap of trap id
        /// </summary>
        private Trap GetTrap(string trapID)
        {
            if (m_Prefabs.SafeLength() == 0)
            {
                return null;
            }
            // Looks the trap up by the given ID rather than always using the first prefab.
            return m_Cache.Get(trapID) as Trap;
        }

        #endregion
    }
}
