using System;
using Game.Attributes;
using UnityEngine;

namespace Game.Settings
{
    /// <summary>
    /// One timed message; the HUD shows the text of TextID.
    /// </summary>
    [Serializable]
    public class MessageSettings
    {

        #region Fields

        public string           Text;
        [LocalizeID]
        public int              TextID;
        public float            DisplayTime;
        public float            Delay;

        #endregion //Fields

    }
}
