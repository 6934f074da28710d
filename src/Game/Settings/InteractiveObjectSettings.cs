/*
 * Distance thresholds for interactive objects, defaulting to 3 for scanning, 2 for interaction and
 * 1.5 for pickup.
 */
using System;
using UnityEngine;

namespace Game.Settings
{
    [Serializable]
    public class InteractiveObjectSettings
    {
        #region Fields

        public float ScanDistance           = 3f;
        public float InteractiveDistance    = 2f;
        public float PickupZoneDistance     = 1.5f;

        #endregion //Fields

    }
}
