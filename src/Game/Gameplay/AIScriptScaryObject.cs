/*
 * Spawns one NPC at each non-null configured spawn point when the scary object activates. It
 * counts as running while it is not expired and at least one of those NPCs still reports a running
 * script. The first IsRunning query that finds none running deactivates the object itself, which
 * also empties the list.
 */
namespace Game.Gameplay
{
    using System.Collections.Generic;
    using UnityEngine;

    public class AIScriptScaryObject : ScaryObject
    {
        [SerializeField]
        private NPCSpawnPoint[] m_Spawnpoints;

        /// <summary>
        /// NPCs spawned by the latest activation; refilled on each OnActivate and emptied on
        /// deactivation.
        /// </summary>
        private List<NPC> m_SpawnedNPCs = new List<NPC>(4);

        //--------------------------------------------------------------
        public override bool IsRunning
        {
            get { return this.GetIsRunning(); }
        }

        //--------------------------------------------------------------
        protected override void OnActivate(Collider playerCollider)
        {
            base.OnActivate(playerCollider);
            m_SpawnedNPCs.Clear();

            for (int i = 0; i < m_Spawnpoints.SafeLength(); i++)
            {
                NPCSpawnPoint spawnpoint = m_Spawnpoints[i];
                if (spawnpoint == null)
                {
                    continue;
                }

                NPC npc = this.GameplayDirector.SpawnManager.SpawnNPC(spawnpoint);
                m_SpawnedNPCs.Add(npc);
            }
        }

        //--------------------------------------------------------------
        protected override void OnDeactivate()
        {
            base.OnDeactivate();

            m_SpawnedNPCs.Clear();
        }

        //--------------------------------------------------------------
        private bool GetIsRunning()
        {
            if (this.IsExpired)
            {
                return false;
            }

            if (m_SpawnedNPCs.Count == 0)
            {
                return false;
            }

            int i = m_SpawnedNPCs.Count;
            // Walks backward through the list; any single running script keeps the whole object
            // running.
            while (i-- > 0)
            {
                if (m_SpawnedNPCs[i].IsScriptRunning)
                {
                    return true;
                }
            }

            this.Deactivate();
            return false;
        }
    }
}
