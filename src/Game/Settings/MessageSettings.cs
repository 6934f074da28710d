using System;
using Game.Attributes;
using UnityEngine;

namespace Game.Settings
{
    /// <summary>
    /// One timed message; Text and TextID are both kept, and which wins is up to the reader of this
    /// data.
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
