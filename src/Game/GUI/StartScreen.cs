/*
 * Start-screen controller whose public methods serve the menu. The mode methods set
 * UserSettings.GameMode and push GameOptionsView, and Back pops the top view. StartGame hands a
 * level to HDK_LoadingScreen, and the Redirect methods open external pages through
 * Application.OpenURL. Initialize starts the music fading in, resets the difficulties and decides
 * whether to show the rate-us dialog.
 */
using Game.Settings;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.GUI
{
    internal sealed class StartScreen : MonoBehaviour, IScreenController
    {
        [SerializeField]
        private GameObject m_LoadingPrefab;

        [SerializeField]
        private AudioClip m_ClickSound;

        private bool m_FadeOutMusic = false;
        private bool m_FadeInMusic = false;
        private bool m_IsInitialized = false;
        private AudioClip m_DefaultClip = null;
        private AudioSource m_Audio = null;
        private Frontend m_Frontend;
        private HDK_UIFade m_BlackGUI;

        public StartScreen() { }

        public void PlayClickSound()
        {
            // Stays silent before Initialize has found the AudioSource, and also when no click
            // clip is assigned.
            if (m_Audio == null) return;

            if (m_ClickSound == null) return;

            m_Audio.PlayOneShot(m_ClickSound);
        }

        public void StartNormalMode()
        {
            // The mode must be set before the push, because GameOptionsView reads it on open to
            // pick the default difficulty.
            UserSettings.GameMode = EGameMode.Normal;
            OpenGameOptions();
        }

        public void StartDarkMode()
        {
            UserSettings.GameMode = EGameMode.Dark;
            OpenGameOptions();
        }

        public void OpenGameOptions()
        {
            m_Frontend.Push<GameOptionsView>();
        }

        public void OpenHint()
        {
            m_Frontend.Push<HintsView>();
        }

        public void Back()
        {
            m_Frontend.Pop();
        }

        public void StartGame(string levelToPlay)
        {
            // Clearing this makes Update fade the music out over about a second while this object
            // stays active, because fade-out is derived as the opposite of fade-in.
            m_FadeInMusic = false;
            m_BlackGUI.TextOut = false;
            m_BlackGUI.TextIn = true;
            var scene = SceneManager.GetActiveScene();
            HDK_LoadingScreen.LoadScene(levelToPlay, m_LoadingPrefab, scene.name);
        }

        public void RedirectToMoreGames()
        {
            Application.OpenURL("market://search?q=app");
        }

        public void RedirectToGooglePlus()
        {
            Application.OpenURL("https://plus.google.com");
        }

        public void RedirectToFacebook()
        {
            Application.OpenURL("https://www.facebook.com");
        }

        public void RedirectToYouTube()
        {
            Application.OpenURL("https://www.youtube.com");
        }

        void IScreenController.Initialize(Frontend frontend)
        {
            m_Frontend = frontend;
            m_Audio = GetComponent<AudioSource>();
            m_BlackGUI = GetComponentInChildren<HDK_UIFade>(true);
            m_DefaultClip = m_Audio.clip;
            m_FadeInMusic = true;
            m_FadeOutMusic = !m_FadeInMusic;

            UserSettings.ResetDifficulties();
            m_Audio.Play();
            m_IsInitialized = true;

            CheckRateUsDialogStatus();
        }

        void IScreenController.Deinitialize()
        {
        }

        private void Update()
        {
            if (!m_IsInitialized) return;

            m_FadeOutMusic = !m_FadeInMusic;

            if (m_FadeOutMusic && m_Audio.volume > 0)
            {
                m_Audio.volume = Mathf.Clamp01(m_Audio.volume - Time.deltaTime);
            }
            else if (m_FadeInMusic && m_Audio.volume < 1)
            {
                m_Audio.volume = Mathf.Clamp01(m_Audio.volume + Time.deltaTime);
            }
        }

        /// <summary>
        /// Completed never shows the dialog. Unset only stores the attempts limit from
        /// GameSettings.RateUs.DisplayAfter and returns without showing anything. Set or Postponed
        /// shows RateUsView once the attempts reach the limit; for example, a limit of 5 with 5
        /// attempts shows it, while 4 attempts does not.
        /// </summary>
        private void CheckRateUsDialogStatus()
        {
            UserSettings.ERateUsState state = UserSettings.GetRateUsState();

            if (state == UserSettings.ERateUsState.Completed) return;

            if (state == UserSettings.ERateUsState.Unset)
            {
                UserSettings.SetRateUsAttemptsLimit(SettingsManager.Instance.GameSettings.RateUs.DisplayAfter);
                return;
            }

            if (state == UserSettings.ERateUsState.Set || state == UserSettings.ERateUsState.Postponed)
            {
                int limit = UserSettings.GetRateUsAttemptsLimit();

                if (UserSettings.GetAttempts() >= limit)
                {
                    ShowRateUsDialog();
                }

                return;
            }
        }

        private void ShowRateUsDialog()
        {
            m_Frontend.Push<RateUsView>();
        }
    }
}
