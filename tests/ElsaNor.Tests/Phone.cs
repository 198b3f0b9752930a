using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace ElsaNor.Tests
{
    /// <summary>
    /// Uses the program as a person does: starts the launcher in a process of its own, with a fresh
    /// phone (its own app data), waits for the home page's intro to play, types the lines, and
    /// returns what the screen showed: first at the start, then after each typed line.
    /// </summary>
    public static class Phone
    {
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
            using (var process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEndAsync();
                var errors = process.StandardError.ReadToEndAsync();
                Thread.Sleep(TimeSpan.FromSeconds(8));
                foreach (var line in lines.Append("quit"))
                {
                    process.StandardInput.WriteLine(line);
                }
                process.StandardInput.Close();
                if (!process.WaitForExit(120000))
                {
                    process.Kill(true);
                }
                return output.Result.Split("\n> ").Select(screen => screen.Replace("\r", string.Empty)).ToArray();
            }
        }
    }
}
