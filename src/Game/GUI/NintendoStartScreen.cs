/*
 * Controller for the start screen. Initialize finds the AudioSource and the fade overlay, starts
 * the music fading in, and resets the difficulties. StartGame then switches the overlay, starts
 * loading "House" through NintendoLoadingScreen and deactivates this object. Update changes the
 * music volume by one unit per second, toward 1 while fading in and toward 0 otherwise.
 */
using Game.Settings;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.GUI
{
    internal sealed class NintendoStartScreen : MonoBehaviour, IScreenController
    {
        [SerializeField]
        private NintendoLoadingScreen m_LoadingPrefab;

        [SerializeField]
        private AudioClip m_ClickSound;

        [SerializeField]
        private AudioClip m_SelectSound;

        private bool m_FadeOutMusic = false;
        private bool m_FadeInMusic = false;
        private bool m_IsInitialized = false;
        private bool m_IsStarting = false;
        private AudioSource m_Audio = null;
        private Frontend m_Frontend;
        private HDK_UIFade m_BlackGUI;

        public NintendoStartScreen() { }

        public void StartGame()
        {
            // The flag is never cleared, so repeated calls cannot start a second load.
            if (m_IsStarting) return;

            m_IsStarting = true;

            m_FadeInMusic = false;
            m_BlackGUI.TextOut = false;
            m_BlackGUI.TextIn = true;
            var scene = SceneManager.GetActiveScene();
            NintendoLoadingScreen.LoadScene("House", m_LoadingPrefab, scene.name);

            gameObject.SetActive(false);
        }

        public void ExitGame()
        {
            m_Frontend.AudioSource.PlayOneShot(m_ClickSound);
            Application.Quit();
        }

        public void PlaySelectSound()
        {
            m_Frontend.AudioSource.PlayOneShot(m_SelectSound);
        }

        void IScreenController.Initialize(Frontend frontend)
        {
            m_Frontend = frontend;
            m_Audio = GetComponent<AudioSource>();
            m_BlackGUI = GetComponentInChildren<HDK_UIFade>(true);
            m_FadeInMusic = true;
            m_FadeOutMusic = !m_FadeInMusic;
            m_Audio.Play();

            UserSettings.ResetDifficulties();

            m_IsInitialized = true;
        }

        void IScreenController.Deinitialize()
        {
        }

        private void Update()
        {
            if (!m_IsInitialized) return;

            // Fade-out is always the opposite of fade-in, so clearing m_FadeInMusic alone switches
            // the direction of the fade.
            m_FadeOutMusic = !m_FadeInMusic;

            if (m_FadeOutMusic && m_Audio.volume > 0)
            {
                // Volume moves by deltaTime each frame. At 60 fps that is about 0.0167 per frame,
                // so a full fade takes about one second.
                m_Audio.volume = Mathf.Clamp01(m_Audio.volume - Time.deltaTime);
            }
            else if (m_FadeInMusic && m_Audio.volume < 1)
            {
                m_Audio.volume = Mathf.Clamp01(m_Audio.volume + Time.deltaTime);
            }
        }
    }
}
