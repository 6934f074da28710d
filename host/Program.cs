/*
 * Reads flags to pick an input flavour and an optional scene name, then passes each line of
 * standard input to a Session until input ends or Execute returns false. Any unknown argument
 * prints the usage line and exits with 2; otherwise it exits with 0.
 */
using System;

namespace Host
{
    /// <summary>
    /// The start: `dotnet run --project host -- [--touch | --gamepad] [--scene NAME]`, then one
    /// command a line on standard input (see Session).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Used when no flavour flag is given; if both flags appear, the later one wins.
            var flavour = Flavour.KeyboardMouse;
            string scene = null;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--touch": flavour = Flavour.Touch; break;
                    case "--gamepad": flavour = Flavour.Gamepad; break;
                    // The pre-increment consumes the name, so it is never parsed as a flag; a
                    // trailing "--scene" with no name leaves scene null.
                    case "--scene": scene = ++i < args.Length ? args[i] : null; break;
                    default:
                        Console.Error.WriteLine("usage: Host [--touch | --gamepad] [--scene NAME]");
                        return 2;
                }
            }

            var session = new Session(flavour, scene, Console.Out);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // A false result ends the loop early, and the exit code is still 0.
                if (!session.Execute(line))
                {
                    break;
                }
            }
            return 0;
        }
    }
}
