/*
 * Start-screen controller: loads the system language, then initializes every ISceneObject beneath
 * it, inactive ones included. It always reports ready, and its IScene.Start does nothing.
 */
using Game.Localization;
using System.Collections.Generic;
using UnityEngine;
using Game.Attributes;
namespace Game.Gameplay
{
    public class StartScene : BaseBehaviour, IScene
    {
        #region Fields
        private List<ISceneObject> m_SceneObjects = new List<ISceneObject>(32);

        #endregion //Fields

        #region Properties

        public InputController InputController { get; private set; }

        #endregion //Properties

        #region Messages

        private void Start()
        {
            // Initializes on its own Start, without waiting for a caller of IScene.Initialize.
            Initialize_Internal();
        }

        #endregion

        #region IScene

        bool IScene.IsReady
        {
            get { return true; }
        }

        void IScene.Initialize()
        {
            Initialize_Internal();
        }

        void IScene.Start()
        {
        }

        #endregion //IScene
        #region Private

        private void Initialize_Internal()
        {
            LocalizationManager.Instance.LoadSystemLanguage();
            m_SceneObjects.AddRange(GetComponentsInChildren<ISceneObject>(true));

            foreach (var sceneObj in m_SceneObjects) {
                sceneObj.Initialize(this);
            }
        }


        #endregion //Private
    }
}
