/*
 * Pairs a scary-object activation type with its reuse time, read by
 * GameSettings.GetScaryObjectReuseTime.
 */
using Game.Gameplay;
using System;

namespace Game.Settings
{
    [Serializable]
    public class ScaryObjectActivation
    {
        public ScaryObject.EActivationType Type;
        public float ReuseTime;
    }
}
