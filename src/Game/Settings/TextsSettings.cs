/*
 * Localized text IDs for the start, respawn and enemy-knocked-down texts.
 */
using System;
using Game.Attributes;
using UnityEngine;

namespace Game.Settings
{
    [Serializable]
    public class TextsSettings
    {
        #region Fields

        [LocalizeID]
        public int StartTextID;
        [LocalizeID]
        public int RespawnTextID;
        [LocalizeID]
        public int EnemyKnockedDownTextID;

        #endregion //Fields

    }
}
