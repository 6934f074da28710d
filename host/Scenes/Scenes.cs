using UnityEngine;

namespace Host
{
    /// <summary>The scenes of the build, laid out in code as the editor would have saved them.</summary>
    public static partial class Scenes
    {
        public const string StartScreen = "StartScreen";
        public const string NintendoStartScene = "NintendoStartScene";
        public const string House = "House";
        public const string Samples = "Samples";

        /// <summary>A menu's root `scene` (StartScene) and its `Frontend`, playing the menu music from silence.</summary>
        private static GameObject MenuFrontend()
        {
            Transform root = Layout.Add<Game.Gameplay.StartScene>("scene").transform;
            GameObject frontendObject = Layout.Object("Frontend", root, typeof(AudioSource));
            var music = frontendObject.GetComponent<AudioSource>();
            music.clip = Layout.Sound("MenuMusic", 120f);
            music.loop = true;
            music.volume = 0f;
            return frontendObject;
        }

        public static void RegisterAll()
        {
            EngineHost.RegisterScene(StartScreen, BuildStartScreen);
            EngineHost.RegisterScene(NintendoStartScene, BuildNintendoStartScene);
            EngineHost.RegisterScene(House, BuildHouse);
            EngineHost.RegisterScene(Samples, BuildSamples);
        }
    }
}
