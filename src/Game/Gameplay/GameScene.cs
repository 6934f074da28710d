/*
 * Drives a gameplay scene: it collects every ISceneObject beneath it, initializes them (taking the
 * InputController first and the Frontend from among them), waits until all report ready, then
 * starts them. With a LoadingScreen in the scene this behaviour only records the start scene name,
 * and initialization and start are left to callers of the IScene members; without one it runs the
 * whole sequence itself. The message bus is set up in Awake and torn down in OnDestroy. FinishGame
 * shows a result view and later loads the start scene.
 */
using Game.Attributes;
using Game.GUI;
using Game.Localization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Gameplay
{
    public class GameScene : BaseBehaviour, IScene
    {
        #region Fields

      

        /// <summary>
        /// Every ISceneObject under this object, inactive ones included; Initialize_Internal fills
        /// it, and readiness checks and starting walk it again.
        /// </summary>
        private List<ISceneObject> m_SceneObjects = new List<ISceneObject>(32);
        /// <summary>
        /// Scene loaded on exit; taken from the loading screen, or chosen by controller type at
        /// exit when still empty.
        /// </summary>
        private string m_StartScene;

        #endregion //Fields

        #region Properties

        public InputController InputController  { get; private set; }
        public Frontend Frontend                { get; private set; }

        #endregion //Properties

        #region Public

        /// <summary>
        /// Either loads the start scene at once, or shows the success or failure view and loads it
        /// after the coroutine's waits, two plus four seconds by default.
        /// </summary>
        public void FinishGame( bool isSuccess, bool immediately = false )
        {
            if( immediately ) {
                ExitToMainMenu();
                return;
            }

            if ( isSuccess ) {
                Frontend.Show<GameFinishedView>();
            } else {
                Frontend.Show<GameFailedView>();
            }

            StartCoroutine(ExitToMainMenu_Coroutine());
        }
        #endregion //Public

        #region Messages

        private void Start()
        {
            var loadingScreen = FindObjectOfType<LoadingScreen>();
            // Without a loading screen the scene initializes and starts itself under DEBUG
            // difficulty; with one, only its start scene name is kept.
            if (loadingScreen == null) {
                UserSettings.SetDifficulty(EDifficulty.DEBUG);
                StartCoroutine(StartScene_Coroutine());

            } else {
                m_StartScene = loadingScreen.StartSceneName;
            }

            
        }

        /// <summary>
        /// The message bus is created as the level loads, so a loader may initialize the scene
        /// before its Start.
        /// </summary>
        private void Awake()
        {
            Messages.Initialize();
        }

        private void OnDestroy()
        {
            // Pairs with the Initialize in Awake, so the message bus lasts as long as this scene
            // object.
            Messages.Deinitialize();
        }

        #endregion
        #region IScene

        /// <summary>
        /// Ready only when every scene object reports IsReadyForActivation; an empty list counts as
        /// ready.
        /// </summary>
        bool IScene.IsReady
        {
            get { return GetIsReady(); }
        }

        void IScene.Initialize()
        {
            Initialize_Internal();
        }

        void IScene.Start()
        {
            StartScene_Internal();
        }

        #endregion //IScene

        #region Private

        private void Initialize_Internal()
        {
            // Takes the first active InputController in this object or its children and
            // initializes it before any scene object is initialized.
            InputController = GetComponentInChildren< InputController >( false );
            InputController.Initialize();

            // Inactive children are included, so disabled objects also receive Initialize and
            // Start.
            m_SceneObjects.AddRange( GetComponentsInChildren< ISceneObject >( true ) );

            foreach ( var sceneObj in m_SceneObjects )
            {
                sceneObj.Initialize( this );

                //And yet another hack, this time, getting reference to our GUI
                var guiFrontend = sceneObj as global::Game.GUI.Frontend;
                // Frontend is found among the scene objects; FinishGame and ExitToMainMenu read
                // it, so they need initialization to have run.
                if (guiFrontend != null) {
                    Frontend = guiFrontend;
                }
            }
        }

        private void StartScene_Internal()
        {
            foreach ( var sceneObj in m_SceneObjects )
            {
                sceneObj.Start( this );
            }
        }

        private IEnumerator StartScene_Coroutine()
        {
            Initialize_Internal();

            // Waits one frame after initialization, then polls readiness once per frame before
            // starting the objects.
            yield return null;

            while ( !GetIsReady() ) {
                yield return null;
            }

            StartScene_Internal();
        }

        private bool GetIsReady()
        {
            for ( int i = 0; i < m_SceneObjects.Count; ++i )
            {
                var sceneObj = m_SceneObjects[ i ];
                if ( !sceneObj.IsReadyForActivation ) {
                    return false;
                }
            }

            return true;
        }

        private IEnumerator ExitToMainMenu_Coroutine(float waitBeforeFinish = 4)
        {
            yield return new WaitForSeconds(2);

            // The tagged object's component is called only when at least one object carries the
            // tag.
            if (GameObject.FindGameObjectsWithTag("Reklama").Length != 0)
            {
                GameObject.FindGameObjectWithTag("Reklama").GetComponent<Reklamy>().reklam();
            }

            yield return new WaitForSeconds(waitBeforeFinish);
            ExitToMainMenu();
        }
        private void ExitToMainMenu()
        {
            // With no name from a loading screen, gamepad control picks the gamepad start scene
            // and any other controller type the "StartScreen" scene.
            if (m_StartScene.IsNullOrEmpty()) {
                m_StartScene = Frontend.ControllerType == EControllerType.Gamepad ? "NintendoStartScene" : "StartScreen";
            }

            SceneManager.LoadScene(m_StartScene);
        }

        #endregion //Private
    }
}
