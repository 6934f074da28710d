// Stand-in for UnityEngine.Application, Cursor and SystemLanguage (Unity engine): values fed by EngineHost.
namespace UnityEngine
{
    public enum SystemLanguage
    {
        English, German
    }

    public static class Application
    {
        public static string identifier => "com.example.house";
        public static bool isMobilePlatform => EngineHost.IsMobilePlatform;
        public static SystemLanguage systemLanguage => EngineHost.SystemLanguage;
        public static void Quit() => EngineHost.QuitRequested = true;
        /// <summary>
        /// Only writes the address to the host output, unlike Unity, which opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Output.WriteLine("open URL " + url);
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
        internal static void Reset() { lockState = CursorLockMode.None; visible = true; }
    }
}
