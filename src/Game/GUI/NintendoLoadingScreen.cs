/*
 * A loading overlay that lives across scene loads. A single instance is created from a prefab on
 * first use and kept alive. LoadScene resets the overlay and starts an asynchronous load with
 * scene activation held back. Update shows the percentage and allows activation once progress
 * reaches 0.9. After the load is done it initializes the loaded scene's root "scene" object, waits
 * until that scene reports IsReady, and then shows the continue prompt. Pressing Submit hides the
 * overlay and starts the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Game.Gameplay;
using System;

namespace Game.GUI
{
    /// <summary>
    /// Special loading screen for the Nintendo build.
    /// This loading screen has a latency loading and requires input from the player after loading to start the game.
    /// </summary>
    public class NintendoLoadingScreen : LoadingScreen
    {
        [SerializeField] private Image m_Background;
        [SerializeField] private Image m_TopPanel;
        [SerializeField] private Image m_DownPanel;
        [SerializeField] private Text m_Status;
        [SerializeField] private Image m_ImageProgress;
        [SerializeField] private CanvasGroup m_PressToContinue;

        /// <summary>
        /// These fields hold the state of one load. ResetToDefault clears the flags and the scene
        /// reference before each new load.
        /// </summary>
        private AsyncOperation m_LoadingProcess;
        private string m_SceneName;
        private bool m_IsSceneInitialized;
        private IScene m_LoadedScene;
        private bool m_IsWaitingForStart;

        [SerializeField]
        private float m_AnimationSpeed = 1.25f;

        /// <summary>
        /// The instance is reused for every later load. After the first call, the prefab argument
        /// is ignored.
        /// </summary>
        private static NintendoLoadingScreen instance = null;

        /// <summary>
        /// Loads the target scene
        /// </summary>
        /// <param name="sceneName">The name of the target scene</param>
        /// <param name="prefab">The prefab instance of this class</param>
        /// <param name="startSceneName">The name of the current scene</param>
        public static void LoadScene(string sceneName, NintendoLoadingScreen prefab, string startSceneName)
        {
            if (instance == null)
            {
                instance = Instantiate(prefab);
                DontDestroyOnLoad(instance.gameObject);
            }

            // Resets first so that a waiting flag or scene reference from an earlier load cannot
            // carry over into this one.
            instance.ResetToDefault();
            instance.gameObject.SetActive(true);
            instance.m_LoadingProcess = SceneManager.LoadSceneAsync(sceneName);
            // While activation is not allowed, Unity holds the load at a progress of 0.9 and
            // isDone stays false.
            instance.m_LoadingProcess.allowSceneActivation = false;

            instance.m_SceneName = sceneName;
            instance.StartSceneName = startSceneName;
        }

        private void Update()
        {
            if (m_IsWaitingForStart)
            {
                if (Input.GetButtonDown("Submit"))
                {
                    StartGame();
                }

                return;
            }

            // The P0 format shows the fraction as a whole percentage, for example 0.45 as about
            // 45%.
            m_Status.text = "{0:P0}".FormatWith(m_LoadingProcess.progress);

            if (m_LoadingProcess.isDone)
            {
                InitializeScene();

                // Each check returns and polls again next frame until the scene has been found and
                // reports that it is ready. InitializeScene does its work only once per load.
                if (m_LoadedScene == null) return;

                if (!m_LoadedScene.IsReady) return;

                SetWaitingForStart();
            }
            else
            {
                // At 0.9 the load is only waiting for activation, so it is released here and
                // isDone can then become true.
                if (m_LoadingProcess.progress < 0.9f) return;
                
                m_LoadingProcess.allowSceneActivation = true;
            }
        }

        private void InitializeScene()
        {
            if (m_IsSceneInitialized) return;

            int sceneCount = SceneManager.sceneCount;

            for (int i = 0; i < sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);

                if (scene.name != m_SceneName) continue;

                var sceneRoot = scene.GetRootGameObjects();
                // The root object is matched by name, ignoring case, so "Scene" and "scene" both
                // match.
                var sceneObject = Array.Find(sceneRoot, obj => obj.name.ToLower() == "scene");
                var sceneComponent = sceneObject.GetComponent<IScene>();

                sceneComponent.Initialize();

                m_IsSceneInitialized = true;
                m_LoadedScene = sceneComponent;

                break;
            }
        }

        private void SetWaitingForStart()
        {
            // The guard makes the prompt start only once per load, even though Update keeps
            // calling this method while the scene is ready.
            if (m_IsWaitingForStart) return;

            m_IsWaitingForStart = true;

            // The TweenSequence is optional. If there is one, it animates the prompt; if not, the
            // prompt is shown at once at full alpha.
            var tween = m_PressToContinue.GetComponent<TweenSequence>();

            if (tween != null)
            {
                tween.BeginSequence();
            }
            else
            {
                m_PressToContinue.alpha = 1;
            }

            // Fades the progress image and status text out over one second. The true argument
            // makes the fade ignore the time scale.
            m_ImageProgress.CrossFadeAlpha(0, 1, true);
            m_Status.CrossFadeAlpha(0, 1, true);
        }

        private void ResetToDefault()
        {
            m_PressToContinue.alpha = 0;
            m_IsWaitingForStart = false;
            m_IsSceneInitialized = false;
            m_LoadedScene = null;

            m_Status.text = "{0:P0}".FormatWith(0);
            // A duration of 0 makes both elements visible again instantly, undoing the fade from
            // the previous load.
            m_ImageProgress.CrossFadeAlpha(1, 0, true);
            m_Status.CrossFadeAlpha(1, 0, true);
        }
        
        /// <summary>
        /// Called from Update when Submit is pressed. The prompt animation is stopped and the
        /// overlay deactivated before the scene starts, and deactivating the overlay also stops its
        /// Update.
        /// </summary>
        public void StartGame()
        {
            var tween = m_PressToContinue.GetComponent<TweenSequence>();

            if (tween != null)
            {
                tween.StopSequence();
            }

            gameObject.SetActive(false);
            m_LoadedScene.Start();
            m_IsWaitingForStart = false;
        }       
    }
}
