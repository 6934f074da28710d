using System.Collections.Generic;
using UnityEngine;

namespace Game.Localization
{
    /// <summary>
    /// Localized texts by [LocalizeID] number. Each language is a text resource
    /// Resources/Localization/&lt;SystemLanguage name&gt;.txt with one "ID&lt;TAB&gt;text" per line
    /// (empty lines and lines starting with '#' are skipped); English is the fallback.
    /// </summary>
    public class LocalizationManager
    {
        #region Fields

        private const string RESOURCES_FOLDER = "Localization/";
        private const SystemLanguage DEFAULT_LANGUAGE = SystemLanguage.English;

        private static LocalizationManager m_Instance;

        private readonly Dictionary< int, string > m_Texts = new Dictionary< int, string >( 128 );
        private readonly HashSet< int > m_ReportedMissing = new HashSet< int >();
        private bool m_IsLoaded;

        #endregion //Fields

        #region Properties

        public static LocalizationManager Instance
        {
            get
            {
                if( m_Instance == null ) {
                    m_Instance = new LocalizationManager();
                }

                return m_Instance;
            }
        }

        #endregion //Properties

        #region Public

        /// <summary>
        /// Loads the texts of the system language, or English when that language has none.
        /// </summary>
        public void LoadSystemLanguage()
        {
            if( !LoadLanguage( Application.systemLanguage ) ) {
                LoadLanguage( DEFAULT_LANGUAGE );
            }
        }

        /// <summary>
        /// Empty for IDs of zero or less and for IDs the language lacks (the latter logged once).
        /// </summary>
        public string GetText( int id )
        {
            if( id <= 0 ) {
                return string.Empty;
            }

            if( !m_IsLoaded ) {
                LoadSystemLanguage();
            }

            string text;
            if( m_Texts.TryGetValue( id, out text ) ) {
                return text;
            }

            if( m_ReportedMissing.Add( id ) ) {
                Debug.LogWarning( "Missing localized text " + id );
            }

            return string.Empty;
        }

        #endregion //Public

        #region Private

        private bool LoadLanguage( SystemLanguage language )
        {
            var asset = Resources.Load< TextAsset >( RESOURCES_FOLDER + language );
            if( asset == null ) {
                return false;
            }

            m_Texts.Clear();
            m_ReportedMissing.Clear();
            Parse( asset.text );
            m_IsLoaded = true;
            return true;
        }

        private void Parse( string content )
        {
            if( string.IsNullOrEmpty( content ) ) {
                return;
            }

            var lines = content.Split( '\n' );
            foreach( var rawLine in lines )
            {
                var line = rawLine.TrimEnd( '\r' );
                if( line.Length == 0 || line[ 0 ] == '#' ) {
                    continue;
                }

                var tab = line.IndexOf( '\t' );
                if( tab <= 0 ) {
                    continue;
                }

                int id;
                if( !int.TryParse( line.Substring( 0, tab ).Trim(), out id ) ) {
                    continue;
                }

                m_Texts[ id ] = line.Substring( tab + 1 );
            }
        }

        #endregion //Private
    }
}
