using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace ElsaNor.Tests
{
    /// <summary>
    /// Uses the program as a person does: starts the launcher in a process of its own, with a fresh
    /// phone (its own app data), looks again until the home page's intro has played, types the
    /// lines, and returns what the screen showed: first the home page, then after each typed line.
    /// </summary>
    public static class Phone
    {
        /// <summary>
        /// Signs in from the home page with the seeded member account.
        /// </summary>
        public static readonly string[] SignIn =
        {
            "tap Profile", "tap Log in", "type Email demo@example.com", "type Password demo1234", "tap Sign in"
        };

        public static string[] Use(params string[] lines)
        {
            return Use(null, lines);
        }

        /// <summary>As Use, with these variables added to the phone's environment (e.g. ELSANOR_LOCATION).</summary>
        public static string[] Use(IDictionary<string, string> environment, params string[] lines)
        {
            Launcher.Program.StartServer();
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Launcher.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            start.Environment["XDG_DATA_HOME"] = Path.Combine(Path.GetTempPath(), "elsanor-phone-" + Guid.NewGuid().ToString("N"));
            foreach (var variable in environment ?? new Dictionary<string, string>())
            {
                start.Environment[variable.Key] = variable.Value;
            }
            var output = new StringBuilder();
            using (var process = Process.Start(start))
            {
                process.OutputDataReceived += (sender, e) =>
                {
                    lock (output)
                    {
                        output.Append(e.Data).Append('\n');
                    }
                };
                process.BeginOutputReadLine();
                process.StandardError.ReadToEndAsync();
                // "show" again, one at a time, until the home page has played its intro.
                for (int wait = 0, answered = 0; wait < 60; wait++)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(1));
                    var screens = Screens(output);
                    if (screens.Length > answered)
                    {
                        if (HomeIsShown(screens.Last()))
                        {
                            break;
                        }
                        answered = screens.Length;
                        process.StandardInput.WriteLine("show");
                    }
                }
                var home = Screens(output).Length - 1;
                foreach (var line in lines.Append("quit"))
                {
                    process.StandardInput.WriteLine(line);
                }
                process.StandardInput.Close();
                if (!process.WaitForExit(120000))
                {
                    process.Kill(true);
                }
                process.WaitForExit();
                return Screens(output).Skip(home).ToArray();
            }
        }

        /// <summary>
        /// The home page shows its content once its intro has played and its data has come.
        /// </summary>
        public static bool HomeIsShown(string screen) => screen.Contains("[Button] Destinations");

        private static string[] Screens(StringBuilder output)
        {
            lock (output)
            {
                return output.ToString().Replace("\r", string.Empty).Split("\n> ");
            }
        }
    }
}
