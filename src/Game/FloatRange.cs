/*
 * A serializable min and max pair that produces random floats between the two and checks whether a
 * value lies inside them; the parameterless constructor leaves both at 0.
 */
using System;

#region Using Statements
using UnityEngine;
#endregion

namespace Game
{
    /// <summary>
    /// Float range. Random values between min and max.
    /// </summary>
    [Serializable]
    public class FloatRange
    {
        #region Members

        /// <summary>
        /// Min
        /// </summary>
        public float Min;

        /// <summary>
        /// Max
        /// </summary>
        public float Max;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public FloatRange()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        public FloatRange(float min, float max)
        {
            Min = min;
            Max = max;
        }

        #endregion

        #region API

        /// <summary>
        /// Gets value
        /// </summary>
        public float GetValue()
        {
            // Uses Unity's float Random.Range, which includes both ends; for example, Min 1 and
            // Max 3 give values from 1 to 3.
            return UnityEngine.Random.Range(Min, Max);
        }

        /// <summary>
        /// Checks if value is in range
        /// </summary>
        public bool IsInRange(float value)
        {
            // Both bounds are included, and no value passes when Min is greater than Max.
            return ((value >= Min) && (value <= Max));
        }

        #endregion
    }
}
