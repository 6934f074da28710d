/*
 * Settings asset that SettingsManager loads from Resources. Its lookups pick entries by type, and
 * choose look sensitivity and the tutorial set from the detected input.
 */
using Game.Gameplay;
using UnityEngine;

namespace Game.Settings
{
    public class GameSettings : ScriptableObject
    {
        #region Fields

        [Header( "Dificulty" )]
        public DificultySettings[] Dificulties;

        [Header("Scaty Objects")]
        public ScaryObjectActivation[] ScaryActivations;

        [Header("Texts")]
        public TextsSettings Texts;

        [Header( "Messages" )]
        public MessageSettings[] Messages;

        [Header( "InteractiveObjects" )]
        public InteractiveObjectSettings InteractiveObjects;

        [Header( "Player" )]
        public PlayerSettings Player;

        [Header( "RateUs" )]
        public RateUsSettings RateUs;

        /// <summary>
        /// Tutorial serves non-keyboard control and TutorialStandalone serves keyboard and mouse;
        /// see GetTutorialSettings.
        /// </summary>
        [Header( "Tutorials" )]
        public TutorialSettings Tutorial;
        public TutorialSettings TutorialStandalone;

        [Header( "Base Logic" )]
        public int Attempts = 5;

        #endregion //Fields


        #region Public

        /// <summary>
        /// Returns the first entry with a matching Type, or null when none matches.
        /// </summary>
        public DificultySettings GetDificultySettings( EDifficulty type )
        {
            foreach( var diff in Dificulties )
            {
                if( diff.Type != type ) {
                    continue;
                }

                return diff;
            }

            return null;
        }

        /// <summary>
        /// Returns the first matching entry's reuse time, or 0 when no entry matches.
        /// </summary>
        public float GetScaryObjectReuseTime( ScaryObject.EActivationType type )
        {
            var length = ScaryActivations.SafeLength();
            for( var i = 0; i < length; i++ )
            {
                var data = ScaryActivations[ i ];
                if( data.Type != type ) {
                    continue;
                }

                return data.ReuseTime;
            }

            return 0;
        }

		/// <summary>
		/// A connected joystick selects the gamepad values; any other input, keyboard included,
		/// gets the touchpad values.
		/// </summary>
		public SensitivitySettings GetSensitivity()
		{
			var isGamepad = InputUtils.IsJoystickConencted();
			if (isGamepad) {
				return Player.GamepadLookSensitivity;
			}

			return Player.TouchpadLookSensitivity;
		}

        /// <summary>
        /// Looks only in the set GetTutorialSettings chooses, so one type may resolve differently
        /// under keyboard and mouse control; null when absent.
        /// </summary>
        public TutorialData GetTutorialData( ETutorialType type )
        {
            var settings = GetTutorialSettings();

            for (int i = 0; i < settings.Data.SafeLength(); i++) {
                var tutorialData = settings.Data[i];
                if (tutorialData.Type != type) {
                    continue;
                }

                return tutorialData;
            }

            return null;
        }

        public TutorialSettings GetTutorialSettings()
        {
            var isStandaloneControl = InputUtils.IsKeyboardMouseControl();
            if( isStandaloneControl ) {
                return TutorialStandalone;
            }

            return Tutorial;
        }
        #endregion
    }
}
