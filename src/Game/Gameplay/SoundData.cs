using UnityEngine;

namespace Game.Gameplay
{
    /// <summary>
    /// A set of interchangeable clips; one of them is picked at random each time it plays.
    /// </summary>
    [System.Serializable]
    public class SoundData
    {
        public AudioClip[] Clips;

        /// <summary>
        /// Returns null when the set has no clips.
        /// </summary>
        public AudioClip GetRandomClip()
        {
            return Clips.GetRandomItem();
        }
    }
}
