/*
 * Serializable integer range with a random pick and an inclusive membership test.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class IntRange
    {
        #region Fields

        public int Min;
        public int Max;

        #endregion //Fields

        #region Public

        public int GetValue()
        {
            // Int Random.Range excludes Max, so Min 1 and Max 4 yield 1–3, while IsInRange(4) is
            // true.
            return UnityEngine.Random.Range(Min, Max);
        }

        public bool IsInRange(int value)
        {
            return value >= Min && value <= Max;
        }

        #endregion //Public
    }
}
