// Stand-in for the Unity Ads package (UnityEngine.Advertisements.Advertisement): supported, ready once initialized; Show prints a line.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        private static bool s_Initialized;

        public static bool isSupported { get { return true; } }

        public static void Initialize(string gameId, bool testMode)
        {
            s_Initialized = true;
        }

        public static bool IsReady()
        {
            return s_Initialized;
        }

        public static void Show()
        {
            EngineHost.Output.WriteLine("ad shown");
        }
    }
}
