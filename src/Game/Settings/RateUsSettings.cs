using UnityEngine;

namespace Game.Settings
{
    /// <summary>
    /// Prompt timing, both in attempts: DisplayAfter before the first prompt, PostponeDays after
    /// "Later".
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
