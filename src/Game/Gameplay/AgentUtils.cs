/*
 * Finds the NPC nearest to an agent, by straight-line distance, among the NPCs its gameplay
 * director lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Gameplay
{
    public static class AgentUtils
    {
        #region Public

        public static NPC GetClosestNPC( Agent agent )
        {
            float nearestDistance = float.MaxValue;
            List< NPC > npcs = agent.GameplayDirector.NPCs;
            NPC closest = null;
            for ( int i = 0; i < npcs.SafeCount(); ++i ) {
                var npc = npcs[ i ];
                // Skips the agent itself when it is one of the NPCs, so an NPC never picks itself.
                if ( npc == agent ) {
                    continue;
                }

                float distance = Vector3.Distance( agent.Position, npc.Position );
                // The strict comparison keeps the first of equally distant NPCs; with no other
                // NPC, null is returned.
                if ( distance >= nearestDistance ) {
                    continue;
                }

                nearestDistance = distance;
                closest = npc;
            }

            return closest;
        }

        #endregion //Public
    }
}
