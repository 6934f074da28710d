/*
 * Lazily created singleton that loads the GameSettings asset from Resources at
 * "Settings/GameSettings" on the first access to Instance.
 */
using UnityEngine;

namespace Game.Settings
{
    public class SettingsManager
    {
        #region Fields

        private static SettingsManager   m_Instance;

        #endregion //Fields

        #region Constructors

        public SettingsManager()
        {
            // Resources.Load returns null when no asset of that type is at the path, leaving
            // GameSettings null.
            GameSettings = Resources.Load< GameSettings >( "Settings/GameSettings" );
        }

        public static SettingsManager Instance  
        { 
            get
            {
                if ( m_Instance != null ) {
                    return m_Instance;
                }

                m_Instance = new SettingsManager();
                return m_Instance;
            }
        }

        #endregion //Constructors

        #region Properties

        public GameSettings GameSettings { get; private set; }

        #endregion //Properties
    }
}
