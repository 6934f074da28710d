/*
 * Agent spawn point for the player, drawn as a blue gizmo sphere in the editor.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class PlayerSpawnPoint : AgentSpawnPoint
    {
        protected override Color GetGizmoColor()
        {
            return Color.blue;
        }
    }
}
