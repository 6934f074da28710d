using UnityEngine;

namespace Game
{
    /// <summary>
    /// User preferences kept in PlayerPrefs, so they pass from the menu to the level and last
    /// between runs of the game.
    /// </summary>
    public static class UserSettings
    {
        #region Types

        /// <summary>
        /// Rate-us prompt state: Unset until the first limit is stored, Set while waiting for the
        /// first prompt, Postponed after "later", Completed after rating.
        /// </summary>
        public enum ERateUsState
        {
            Unset,
            Set,
            Postponed,
            Completed
        }

        #endregion //Types

        #region Fields

        private const string KEY_GAME_MODE              = "GameMode";
        private const string KEY_DIFFICULTY             = "Difficulty";
        private const string KEY_EXTRA_LOCKS            = "ExtraLocks";
        private const string KEY_LOOK_SENSITIVITY_X     = "LookSensitivityX";
        private const string KEY_LOOK_SENSITIVITY_Y     = "LookSensitivityY";
        private const string KEY_BOOST_X                = "SensitivityBoostX";
        private const string KEY_BOOST_Y                = "SensitivityBoostY";
        private const string KEY_BOOST_AFTER_X          = "SensitivityBoostAfterX";
        private const string KEY_BOOST_AFTER_Y          = "SensitivityBoostAfterY";
        private const string KEY_MUSIC_VOLUME           = "MusicVolume";
        private const string KEY_ATTEMPTS               = "Attempts";
        private const string KEY_TUTORIAL_FINISHED      = "TutorialFinished";
        private const string KEY_RATE_US_STATE          = "RateUsState";
        private const string KEY_RATE_US_LIMIT          = "RateUsAttemptsLimit";

        private const EDifficulty   DEFAULT_DIFFICULTY      = EDifficulty.Normal;
        private const float         DEFAULT_MUSIC_VOLUME    = 1.0f;
        /// <summary>
        /// Negative boost values mean "unset"; the director then takes the settings' defaults.
        /// </summary>
        private const float         UNSET_BOOST             = -1.0f;

        #endregion //Fields

        #region Properties

        public static EGameMode GameMode
        {
            get { return (EGameMode)PlayerPrefs.GetInt( KEY_GAME_MODE, (int)EGameMode.Normal ); }
            set { PlayerPrefs.SetInt( KEY_GAME_MODE, (int)value ); }
        }

        #endregion //Properties

        #region Difficulty

        public static EDifficulty GetDifficulty()
        {
            return (EDifficulty)PlayerPrefs.GetInt( KEY_DIFFICULTY, (int)DEFAULT_DIFFICULTY );
        }

        public static void SetDifficulty( EDifficulty difficulty )
        {
            PlayerPrefs.SetInt( KEY_DIFFICULTY, (int)difficulty );
        }

        /// <summary>
        /// Keeps a stored Practice..Hard choice; anything else (DEBUG from a direct level launch)
        /// becomes the default difficulty.
        /// </summary>
        public static void ResetDifficulties()
        {
            var difficulty = GetDifficulty();
            if( difficulty >= EDifficulty.Practice && difficulty <= EDifficulty.Hard ) {
                return;
            }

            SetDifficulty( DEFAULT_DIFFICULTY );
        }

        public static bool GetExtraLocks()
        {
            return PlayerPrefs.GetInt( KEY_EXTRA_LOCKS, 0 ) != 0;
        }

        public static void SetExtraLocks( bool extraLocks )
        {
            PlayerPrefs.SetInt( KEY_EXTRA_LOCKS, extraLocks ? 1 : 0 );
        }

        #endregion //Difficulty

        #region Look and sound

        /// <summary>
        /// Vector2.zero when never set.
        /// </summary>
        public static Vector2 GetLookSensitivity()
        {
            return GetVector( KEY_LOOK_SENSITIVITY_X, KEY_LOOK_SENSITIVITY_Y, 0.0f );
        }

        public static void SetLookSensitivity( Vector2 sensitivity )
        {
            SetVector( KEY_LOOK_SENSITIVITY_X, KEY_LOOK_SENSITIVITY_Y, sensitivity );
        }

        /// <summary>
        /// Gamepad look assistant boost speed per axis; negative when never set.
        /// </summary>
        public static Vector2 GetSensitivityBoost()
        {
            return GetVector( KEY_BOOST_X, KEY_BOOST_Y, UNSET_BOOST );
        }

        public static void SetSensitivityBoost( Vector2 boost )
        {
            SetVector( KEY_BOOST_X, KEY_BOOST_Y, boost );
        }

        /// <summary>
        /// Gamepad look assistant delay [s] per axis; negative when never set.
        /// </summary>
        public static Vector2 GetSensitivityBoostAfter()
        {
            return GetVector( KEY_BOOST_AFTER_X, KEY_BOOST_AFTER_Y, UNSET_BOOST );
        }

        public static void SetSensitivityBoostAfter( Vector2 boostAfter )
        {
            SetVector( KEY_BOOST_AFTER_X, KEY_BOOST_AFTER_Y, boostAfter );
        }

        public static float GetMusicVolume()
        {
            return PlayerPrefs.GetFloat( KEY_MUSIC_VOLUME, DEFAULT_MUSIC_VOLUME );
        }

        public static void SetMusicVolume( float volume )
        {
            PlayerPrefs.SetFloat( KEY_MUSIC_VOLUME, volume );
        }

        #endregion //Look and sound

        #region Progress

        /// <summary>
        /// Adds to the running attempt count over all games (read by the rate-us check).
        /// </summary>
        public static void AddAttempts( int attempts )
        {
            PlayerPrefs.SetInt( KEY_ATTEMPTS, GetAttempts() + attempts );
        }

        public static int GetAttempts()
        {
            return PlayerPrefs.GetInt( KEY_ATTEMPTS, 0 );
        }

        public static bool GetIsTutorialFinished()
        {
            return PlayerPrefs.GetInt( KEY_TUTORIAL_FINISHED, 0 ) != 0;
        }

        public static void SetIsTutorialFinished( bool finished )
        {
            PlayerPrefs.SetInt( KEY_TUTORIAL_FINISHED, finished ? 1 : 0 );
        }

        #endregion //Progress

        #region Rate us

        public static ERateUsState GetRateUsState()
        {
            return (ERateUsState)PlayerPrefs.GetInt( KEY_RATE_US_STATE, (int)ERateUsState.Unset );
        }

        public static void SetRateUsState( ERateUsState state )
        {
            PlayerPrefs.SetInt( KEY_RATE_US_STATE, (int)state );
        }

        /// <summary>
        /// Stores the attempt count at which the prompt shows: the current count plus the given
        /// number. The first call (start screen) moves Unset to Set; a call while Set (the
        /// "later" button) moves it to Postponed.
        /// </summary>
        public static void SetRateUsAttemptsLimit( int attempts )
        {
            PlayerPrefs.SetInt( KEY_RATE_US_LIMIT, GetAttempts() + attempts );

            var state = GetRateUsState();
            if( state == ERateUsState.Unset ) {
                SetRateUsState( ERateUsState.Set );
            } else if( state == ERateUsState.Set ) {
                SetRateUsState( ERateUsState.Postponed );
            }
        }

        public static int GetRateUsAttemptsLimit()
        {
            return PlayerPrefs.GetInt( KEY_RATE_US_LIMIT, 0 );
        }

        #endregion //Rate us

        #region Private

        private static Vector2 GetVector( string keyX, string keyY, float defaultValue )
        {
            return new Vector2( PlayerPrefs.GetFloat( keyX, defaultValue ), PlayerPrefs.GetFloat( keyY, defaultValue ) );
        }

        private static void SetVector( string keyX, string keyY, Vector2 value )
        {
            PlayerPrefs.SetFloat( keyX, value.x );
            PlayerPrefs.SetFloat( keyY, value.y );
        }

        #endregion //Private
    }
}
