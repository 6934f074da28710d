/*
 * Spawn point for one NPC type that also carries AI script command data, and when selected draws
 * arrows to its waypoints and to the targets of its AddForce commands.
 */
using UnityEngine;
using Game.Gameplay.AI;

namespace Game.Gameplay
{
    public class NPCSpawnPoint : AgentSpawnPoint
    {
        #region Fields

        [SerializeField]
        private ENPCType m_NPCType;

        [SerializeField]
        private AIScriptDataList m_ScriptData;

        #endregion //Fields

        #region Properties

        public ENPCType                     Type        { get { return m_NPCType; } }
        /// <summary>
        /// Reads through m_ScriptData, which must be assigned for Commands and the selection gizmos
        /// to work.
        /// </summary>
        public AIScriptCommandData[]        Commands    { get { return m_ScriptData.Data; } }

        #endregion //Properties

        #region Protected

        protected override Color GetGizmoColor()
        {
            return ColorUtils.GetColor( 255f, 128f, 0f, 1f ); //orange
        }

        #endregion //Protected

        #region Unity

        /// <summary>
        /// Draws the enlarged 1.5× sphere, then an arrow from this point to each waypoint found on
        /// active objects at or below it.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            Gizmos.color = GetGizmoColor();
            Gizmos.DrawSphere( transform.position, GizmoRadius * 1.5f );

            var waypoints = GetComponentsInChildren< AIWaypoint >();
            var waypointsLength = waypoints.SafeLength();
            for ( int i = 0; i < waypointsLength; ++i ) {
                var waypoint = waypoints[ i ];
                if ( waypoint == this ) {
                    continue;
                }

                GizmoUtils.DrawArrowForGizmo( Position, waypoint.Position - Position, 0.25f, 20 );
            }

            var commandsLength = Commands.SafeLength();
            for ( int i = 0; i < commandsLength; ++i ) {
                var command = Commands[ i ];
                // Only AddForce commands with an assigned Destination get a red wire sphere at the
                // target and an arrow from this point.
                if ( command.Type != ECommandType.AddForce ) {
                    continue;
                }

                var destination = command.Destination;
                if ( destination == null ) {
                    continue;
                }

                GizmoUtils.DrawWireSphere( destination.position, 0.1f, Color.red );
                GizmoUtils.DrawArrowForGizmo( transform.position, destination.position - transform.position, 0.25f, 20 );
            }
        }

        #endregion //Unity
    }
}
