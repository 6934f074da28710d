/*
 * Runs spawning for a level. Initialize sorts the scene's spawn points into player, enemy,
 * reserved-item and common-item lists, chooses the enemy variant by game mode and pre-fills the
 * NPC pool; every spawn method depends on that. Player and enemy are single objects placed again
 * on each spawn. An item takes one point and moves it to the used list, so that point is never
 * chosen again. NPCs move between a cache of deactivated instances and the spawned list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Gameplay
{
    public class SpawnManager : GameplayManager
    {
        #region Fields

        /// <summary>
        /// These objects are used as they are, never instantiated; Initialize picks one of the two
        /// enemies and reuses it on every spawn.
        /// </summary>
        [SerializeField]
        private Player m_Player;

        [SerializeField]
        private Enemy m_EnemyZombie;

        [SerializeField]
        private Enemy m_EnemyButcher;

        /// <summary>
        /// Each prefab is cloned PreCacheAmount times during Initialize; on a cache miss the first
        /// prefab of the wanted type is cloned.
        /// </summary>
        [Header( "NPCs" )]
        [SerializeField]
        private NPC[] m_NPCPrefabs;

        private List< PlayerSpawnPoint >    m_PlayerSpawnPoints         = new List< PlayerSpawnPoint >( 2 );
        private List< EnemySpawnPoint >     m_EnemySpawnPoints          = new List< EnemySpawnPoint >( 8 );

        /// <summary>
        /// Points that already received an item; they are out of both the reserved and common
        /// lists.
        /// </summary>
        private List< ItemSpawnPoint >      m_UsedItemSpawnPoints       = new List< ItemSpawnPoint >( 64 );
        /// <summary>
        /// Scratch list that each SpawnItem call clears and refills with the candidates for that
        /// item.
        /// </summary>
        private List< ItemSpawnPoint >      m_AvailableItemSpawnPoints  = new List< ItemSpawnPoint >( 32 );
        /// <summary>
        /// Points with a non-empty AllowedItems list, matched against an item's ID.
        /// </summary>
        private List< ItemSpawnPoint >      m_ReservedItemSpawnPoints   = new List< ItemSpawnPoint >( 32 );
        /// <summary>
        /// Points with no AllowedItems, used by any item that has no reserved match.
        /// </summary>
        private List< ItemSpawnPoint >      m_CommonItemSpawnPoints     = new List< ItemSpawnPoint >( 32 );

        /// <summary>
        /// ReturnToCache moves an NPC from m_SpawnedNPCs into this list, and GetNPCFromCache takes
        /// it back out.
        /// </summary>
        private List< NPC >                 m_NPCCache                  = new List<NPC>(4);
        private List< NPC >                 m_SpawnedNPCs               = new List< NPC >( 4 );

        #endregion //Fields

        #region Properties

        public Player                       Player      { get; private set; }
        public Enemy                        Enemy       { get; private set; }

        /// <summary>
        /// Returns the live list, not a copy, so callers see later spawns and despawns.
        /// </summary>
        public List< NPC >                  NPCs        { get { return m_SpawnedNPCs; } }

        #endregion //Properties

        #region Public

        /// <summary>
        /// Loads spawn points, then initializes the chosen Player and Enemy and pre-caches NPCs,
        /// all with the director set by the base Initialize.
        /// </summary>
        public void Initialize( GameplayDirector director, SpawnPoint[] spawnPoints )
        {
			Initialize( director );

			LoadSpawnPoints( spawnPoints );

			Player = m_Player;
			// Dark mode takes the butcher enemy; any other mode takes the zombie.
			Enemy = (director.GameMode == EGameMode.Dark) ? m_EnemyButcher : m_EnemyZombie;

			Player.Initialize( GameplayDirector );
			Enemy.Initialize( GameplayDirector );

			InitializeNPCs();
		}

        public Player SpawnPlayer()
		{
			// Picks a random player point and initializes Player again, which RespawnPlayer does
			// not; RespawnPlayer also sends Respawned instead of Spawned.
			var spawnPoint = m_PlayerSpawnPoints.GetRandomItem();
			Player.Initialize( GameplayDirector );
			Player.Spawn( spawnPoint );

			Messages.Send( MessageID.Player.Spawned, this, Player );

            return Player;
		}
		public void RespawnPlayer()
		{
			var spawnPoint = m_PlayerSpawnPoints.GetRandomItem();
			Player.Spawn( spawnPoint );

			Messages.Send( MessageID.Player.Respawned, this, Player );
		}

        public Enemy SpawnEnemy()
		{
			// Picks an enemy point at random; an empty list leaves the outcome to GetRandomItem.
			var spawnPoint = m_EnemySpawnPoints.GetRandomItem();
			
            // With no enemy chosen in Initialize, null is returned and no Spawned message is sent.
            if(Enemy == null) {
                return null;
            }

            Enemy.Initialize( GameplayDirector );
			Enemy.Spawn( spawnPoint );

			Messages.Send( MessageID.Enemy.Spawned, this, Enemy );

            return Enemy;
		}

        public NPC SpawnNPC( NPCSpawnPoint spawnPoint )
        {
            // Reuses a cached NPC of the point's type, or clones the first matching prefab; a type
            // with no prefab yields null.
            var npc = GetNPCFromCache( spawnPoint.Type );
            npc.Initialize( GameplayDirector );
            npc.Spawn( spawnPoint );

            m_SpawnedNPCs.Add( npc );

            return npc;
        }
        public void DespawnNPC( NPC npc )
        {
            // Despawns and deactivates the NPC, moving it back to the cache for the next SpawnNPC
            // of its type.
            npc.Despawn();
            ReturnToCache( npc );
        }

		public void SpawnItem( IPlayerItem item )
		{
            // Items that opt out of the spawn system are left where they are.
            if( !item.UseSpawnSystem ) {
                return;
            }

			var isCommonSpawnPoint = false;
			m_AvailableItemSpawnPoints.Clear();

			// Items without an ID never consider reserved points.
			if (!item.ItemID.IsNullOrEmpty()) {
				GetReservedItemSpawnPoints( item, m_AvailableItemSpawnPoints );
			}

			// Without a reserved point the common points are used, and a common point is what gets
			// consumed.
			if( m_AvailableItemSpawnPoints.Count == 0 ) {
				m_AvailableItemSpawnPoints.AddRange( m_CommonItemSpawnPoints );
				isCommonSpawnPoint = true;
			}

			if (m_AvailableItemSpawnPoints.Count == 0) {
				return;
			}

			// Int Random.Range excludes the maximum, so three candidates give index 0, 1 or 2.
			var randomIndex = UnityEngine.Random.Range( 0, m_AvailableItemSpawnPoints.Count );
			var spawnPoint = m_AvailableItemSpawnPoints[ randomIndex ];

			// The chosen point leaves its source list for the used list, so no later call picks it
			// again.
			if ( isCommonSpawnPoint ) {
				m_CommonItemSpawnPoints.Remove( spawnPoint );
			} else {
				m_ReservedItemSpawnPoints.Remove( spawnPoint );
			}

			m_UsedItemSpawnPoints.Add( spawnPoint );

			// ParentOverride wins, then the point's own parent; the item is reparented only if one
			// exists.
			var parent = spawnPoint.ParentOverride != null ? spawnPoint.ParentOverride : spawnPoint.transform.parent;
			if (parent != null) {
				item.Transform.SetParent( parent );
			}

			item.Spawn(spawnPoint);
		}

        public void TeleportEnemyToStartingPoint()
        {
            // Requires at least one enemy point; the first one loaded serves as the starting
            // point.
            var spawnpoint = m_EnemySpawnPoints[0];
            Enemy.Respawn(spawnpoint);
        }
        public void TeleportEnemyToFarestSpawnpoint()
        {

            var spawnpoint = GetFarestSpawnPointFromPlayer();
            Enemy.Respawn(spawnpoint);
        }

        #endregion //Public

        #region Private

        /// <summary>
        /// Item points are filed first; the loop then skips them and sorts each remaining point by
        /// type cast into the enemy or player list. NPC points match neither cast.
        /// </summary>
        private void LoadSpawnPoints( SpawnPoint[] spawnPoints )
        {
            LoaItemSpawnPoints( spawnPoints );

            for( int i = 0; i < spawnPoints.Length; ++i ) {
                var spawnpoint = spawnPoints[ i ];
                if ( spawnpoint is ItemSpawnPoint ) {
                    continue;
                }
            
                if ( m_EnemySpawnPoints.AddNotNull( spawnpoint as EnemySpawnPoint ) ) {
                    continue;
                }

                if ( m_PlayerSpawnPoints.AddNotNull( spawnpoint as PlayerSpawnPoint) ) {
                    continue;
                } 
            }
        }
		
		private void LoaItemSpawnPoints( SpawnPoint[] spawnPoints )
		{
			// Iterates from the last element to the first, so both lists end up in reverse array
			// order.
			for ( int i = spawnPoints.SafeLength(); i-- > 0; ) {
				var spawnpoint = spawnPoints[ i ] as ItemSpawnPoint;
				if ( spawnpoint == null ) {
					continue;
				}

				var allowedItemsLength = spawnpoint.AllowedItems.SafeLength();
				if ( allowedItemsLength > 0 ) {
					m_ReservedItemSpawnPoints.Add( spawnpoint );
				} else {
					m_CommonItemSpawnPoints.Add( spawnpoint );
				}
			}
		}

        /// <summary>
        /// Appends each reserved point whose AllowedItems contains the item's exact ID, at most
        /// once per point; the result also counts entries already in the list, which SpawnItem
        /// clears beforehand.
        /// </summary>
        private bool GetReservedItemSpawnPoints( IPlayerItem item, List<ItemSpawnPoint> spawnpoints )
        {
            for( var i = 0; i < m_ReservedItemSpawnPoints.SafeCount(); ++i )
            {
                var spawnpoint = m_ReservedItemSpawnPoints[ i ];
                var allowedItems = spawnpoint.AllowedItems;


                if ( allowedItems.SafeLength() == 0 ) {
                    continue;
                }

                for( int j = 0; j < allowedItems.Length; ++j )
                {
                    if ( allowedItems[ j ] != item.ItemID ) {
                        continue;
                    }

                    spawnpoints.Add( spawnpoint );
                    break;
                }
            }

            return spawnpoints.Count > 0;
        }

        /// <summary>
        /// On ties the later point wins, and an empty list returns null.
        /// </summary>
        private EnemySpawnPoint GetFarestSpawnPointFromPlayer()
        {
            // Starting at float.MinValue lets the first point win at once; distances 5, 9, 2 pick
            // the point at 9.
            var farthestDistance = float.MinValue;
            EnemySpawnPoint farthestPoint = null;

            foreach (var spawnpoint in m_EnemySpawnPoints)
            {
                var distance = Vector3.Distance(spawnpoint.Position, Player.Position);
                if (distance < farthestDistance) {
                    continue;
                }

                farthestDistance = distance;
                farthestPoint = spawnpoint;
                    
            }
       

            return farthestPoint;
        }

        /// <summary>
        /// Clones each prefab PreCacheAmount times under this object, appending the index to its
        /// name (3 gives 0, 1, 2), and caches every clone deactivated.
        /// </summary>
        private void InitializeNPCs()
        {
            for ( int i = 0; i < m_NPCPrefabs.SafeLength(); ++i )
            {
                var npc = m_NPCPrefabs[ i ];
                for ( int j = 0; j < npc.PreCacheAmount; ++j )
                {
                    var npcClone = Instantiate( npc, transform );
                    npcClone.name = "{0} {1}".FormatWith( npcClone.name, j );
                    npcClone.Initialize( GameplayDirector );
                    ReturnToCache( npcClone );
                }
            }
        }

        private void ReturnToCache( NPC npc )
        {
            npc.SetActive( false );
            m_SpawnedNPCs.Remove( npc );
            m_NPCCache.Add( npc );
        }

        private NPC GetNPCFromCache( ENPCType npcType )
        {
            // Searches from the end, so the most recently cached NPC of the type is reused first.
            for ( int i = m_NPCCache.Count; i-- > 0; )
            {
                var npc = m_NPCCache[ i ];
                if ( npc.Type != npcType ) {
                    continue;
                }

                m_NPCCache.RemoveAt( i );
                return npc;
            }

            var npcPrefab = System.Array.Find( m_NPCPrefabs, ( obj ) => { return obj.Type == npcType; } );
            if ( npcPrefab == null ) {
                return null;
            }

            // On a cache miss a new clone is made and initialized but not renamed or deactivated;
            // SpawnNPC then adds it to the spawned list.
            var npcClone = Instantiate( npcPrefab, transform );
            npcClone.Initialize( GameplayDirector );
            return npcClone;
        }
        #endregion //Private
    }
}
