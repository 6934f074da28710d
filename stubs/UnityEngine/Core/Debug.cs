// Stand-in for UnityEngine.Debug (Unity engine): log lines go to EngineHost.Output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => EngineHost.Output.WriteLine(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Log("Warning: " + message);
        public static void LogError(object message) => Log("Error: " + message);
        public static void LogException(Exception exception)
        {
            // The game's own frames only: the trace is cut where the engine's reflection call begins.
            string trace = exception.StackTrace ?? "";
            int cut = trace.IndexOf("   at InvokeStub_", StringComparison.Ordinal);
            if (cut < 0) cut = trace.IndexOf("   at System.Reflection.", StringComparison.Ordinal);
            Log($"Exception: {exception.GetType().Name}: {exception.Message}\n{(cut >= 0 ? trace.Substring(0, cut) : trace).TrimEnd()}");
        }
        public static void Break() { }
    }
}
