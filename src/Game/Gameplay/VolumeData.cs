using UnityEngine;

namespace Game.Gameplay
{
    /// <summary>
    /// One step of a volume-by-height table: up to MaxDistance of height difference the sound plays
    /// at Volume (a fraction of the source's full volume).
    /// </summary>
    [System.Serializable]
    public class VolumeData
    {
        public float MaxDistance;

        [Range(0.0f, 1.0f)]
        public float Volume = 1.0f;

        /// <summary>
        /// Steps are read in order and the first one whose MaxDistance covers the height
        /// difference is used; beyond the last step the sound is silent. No table means full
        /// volume.
        /// </summary>
        public static float GetVolume(float verticalDistance, float maxVolume, VolumeData[] data)
        {
            if (data.SafeLength() == 0)
            {
                return maxVolume;
            }

            for (int i = 0; i < data.Length; i++)
            {
                if (verticalDistance <= data[i].MaxDistance)
                {
                    return maxVolume * Mathf.Clamp01(data[i].Volume);
                }
            }

            return 0.0f;
        }
    }
}
