/*
 * Tutorial configuration: entries per tutorial type plus timing thresholds, and the entry type
 * holding an icon, a localized description, a display duration and a maximum display count.
 */
using Game.Attributes;
using UnityEngine;

namespace Game.Settings
{
    [System.Serializable]
    public class TutorialSettings
    {
        #region Fields

        /// <summary>
        /// GameSettings.GetTutorialData returns the first entry of a type, so later duplicates are
        /// ignored.
        /// </summary>
        public TutorialData[] Data;
        public float MinMovementTime = 2;
        public float MinLookRotation = 360;
        public float StartDelay = 2;
        #endregion //Fields

    }
    [System.Serializable]
    public class TutorialData
    {
        #region Fields

        public ETutorialType    Type;
        public Sprite           IconButton;
        [LocalizeID]
        public int              DescriptionID;
        public bool             IsOnDemand;
        public float            DisplayDuration;
        public int              MaxDisplayCount;

        #endregion //Fields
    }

}
