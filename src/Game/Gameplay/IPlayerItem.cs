/*
 * Player item identified by ItemID, taken and dropped by a Player, and spawnable at a SpawnPoint.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public interface IPlayerItem
    {
        string ItemID { get; }

        Transform Transform { get; }

        bool UseSpawnSystem { get; }

        void Take(Player player);
        void Drop(Player player);

        void Spawn(SpawnPoint spawnPoint);
    }
}
