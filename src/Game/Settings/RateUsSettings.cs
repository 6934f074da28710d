using UnityEngine;

namespace Game.Settings
{
    /// <summary>
    /// Prompt timing; PostponeDays is a day count, DisplayAfter a count whose unit the consumer
    /// defines.
    /// </summary>
    [System.Serializable]
    public class RateUsSettings
    {
        #region Fields

        public int DisplayAfter     = 10;
        public int PostponeDays     = 15;

        #endregion //Fields

    }
}
