/*
 * Serializable player tuning: touchpad and gamepad look sensitivity, a gamepad look assistant for
 * each axis, walk and crouch speeds, and the enemy paralyse range.
 */
using System;
using UnityEngine;

namespace Game.Settings
{
    [Serializable]
    public class SensitivitySettings
    {
        /// <summary>
        /// Defaults to 15 on both axes, with a maximum of 50 on both axes.
        /// </summary>
        public Vector2 Default  = new Vector2(15, 15);
        public Vector2 Max      = new Vector2(50, 50);
    }

    [Serializable]
    public class SensitivityAssistantSettings
    {
        /// <summary>
        /// The inspector Range limits and the FloatRange defaults agree, 0–1 and 0–10; keep them in
        /// step when changing either.
        /// </summary>
        [Tooltip( "Aktivuje navysaovani sensitivity, kdyz Input >= zadana hodnota" )]
        [Range( 0.1f, 1 )]
        public float SpeedBoostAt;

        [Tooltip( "Aktivuje navysovani Sensitivity po uplynuti doby [Sec]" )]
        [Range( 0, 1 )]
        public float DefaultSpeedBoostAfter;

        [Tooltip( "Min / Max hranice pro nastavovani hracem" )]
        public FloatRange SpeedBoostAfterRange  = new FloatRange(0, 1);

        [Tooltip( "Rychlost jakou se Sensitivita modifikuje v case" )]
        [Range(0, 10)]
        public float DefaultSpeedBoost          = 3;

        [Tooltip( "Min / Max hranice pro nastavovani hracem" )]
        public FloatRange SpeedBoostRange       = new FloatRange( 0, 10 );

        [Tooltip( "Vystupni Sensitivita nepresahne tuto hranici" )]
        public float MaxOutput = 500;
    }

    /// <summary>
    /// One assistant per look axis, so horizontal and vertical can be tuned separately.
    /// </summary>
    [Serializable]
    public class GamepadSettings
    {
        public SensitivityAssistantSettings HorizontalLookAssistant;
        public SensitivityAssistantSettings VerticalLookAssistant;
    }

    [Serializable]
    public class PlayerSettings
    {
        #region Fields

        [Header( "Look" )]

        public SensitivitySettings  TouchpadLookSensitivity;
        public SensitivitySettings  GamepadLookSensitivity;
        public GamepadSettings      GamepadSettings;

        [Header( "Movement" )]

        public float WalkSpeed  = 4;
        public float CrouchSpeed= 2;

        [Header("Enemy reactions")]
        public float ParalyseRange = 2;

        #endregion //Fields

    }
}
