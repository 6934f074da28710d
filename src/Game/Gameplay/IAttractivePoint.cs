/*
 * Exposes a point in the scene only through its Unity Transform.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public interface IAttractivePoint
    {
        Transform Transform { get; }
    }
}
