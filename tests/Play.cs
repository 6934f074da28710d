using System;
using System.IO;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts the host's session as a player would, with settings in a file of the tests' own.</summary>
    public static class Play
    {
        public static readonly string SettingsPath = Path.Combine(Path.GetTempPath(), "house-tests-playerprefs.json");

        public static Session Start(Flavour flavour = Flavour.KeyboardMouse, string scene = null, bool keepSettings = false, StringWriter output = null)
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", SettingsPath);
            if (!keepSettings)
            {
                File.Delete(SettingsPath);
            }
            return new Session(flavour, scene, output ?? new StringWriter());
        }

        /// <summary>Runs the commands, one a line, and returns the last `show`.</summary>
        public static string Do(this Session session, params string[] commands)
        {
            string shown = null;
            foreach (string command in commands)
            {
                if (command == "show")
                {
                    shown = session.Show();
                }
                else
                {
                    session.Execute(command);
                }
            }
            return shown;
        }
    }
}
