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

        /// <summary>
        /// From the menu of the flavour into the level on Easy (no enemy), as a player would; the
        /// round's input unlocks about 3.5 s later.
        /// </summary>
        public static Session Level(Flavour flavour = Flavour.KeyboardMouse, bool keepSettings = false, StringWriter output = null)
        {
            Session session = Start(flavour, keepSettings: keepSettings, output: output);
            if (flavour == Flavour.Gamepad)
            {
                session.Do("wait 0.5", "press Submit", "wait 0.5", "press NormalMode", "wait 2.5", "click ToggleEasy",
                    "wait 0.5", "press Submit", "wait 1", "press Submit");
            }
            else
            {
                session.Do("click ButtonNormalMode", "set DropdownDifficulty 1", "click ButtonPlay");
            }
            return session;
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
