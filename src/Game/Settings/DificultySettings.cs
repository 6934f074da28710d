/*
 * Per-difficulty tuning entry that GameSettings.GetDificultySettings picks by Type, with localized
 * label and description IDs.
 */
using System;
using Game.Attributes;
using UnityEngine;

namespace Game.Settings
{
    [Serializable]
    public class DificultySettings
    {
        #region Fields

        public EDifficulty Type;


        [LocalizeID]
        public int LabelID;
        [LocalizeID]
        public int DescriptionID;

        public float AISpeedBonus;
        public float CrackingFloorChance;
        /// <summary>
        /// Seconds before a knocked-down enemy reanimates; 60 by default.
        /// </summary>
        public int EnemyRespawnTime = 60;

        #endregion //Fields

    }
}
