/*
 * Agent spawn point for enemies, drawn as a red gizmo sphere in the editor.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class EnemySpawnPoint : AgentSpawnPoint
    {
        protected override Color GetGizmoColor()
        {
            return Color.red;
        }
    }
}
