/*
 * Empty abstract base shared by the player, enemy and NPC spawn points, setting them apart from
 * item points.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public abstract class AgentSpawnPoint : SpawnPoint
    {
    }
}
