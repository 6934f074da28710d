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

        public static void RegisterAll()
        {
            EngineHost.RegisterScene(StartScreen, BuildStartScreen);
            EngineHost.RegisterScene(NintendoStartScene, BuildNintendoStartScene);
            EngineHost.RegisterScene(House, BuildHouse);
            EngineHost.RegisterScene(Samples, BuildSamples);
        }
    }
}
