/*
 * Base for loading screens; subclasses set which scene to start.
 */
namespace Game.GUI
{
    using UnityEngine;

    public abstract class LoadingScreen : MonoBehaviour
    {
        public string StartSceneName { get; protected set; }
    }
}
