using System;
using System.IO;
using System.Threading;
using Unity;
using Xunit;

namespace ElsaNor.Tests
{
    /// <summary>
    /// Starts the program once, as a person does: the launcher starts the back-end stand-in and the
    /// main activity, and lines are typed once the home page's intro has played. Tests then read
    /// what was shown, and resolve the app's own services from its container.
    /// </summary>
    public sealed class AppFixture
    {
        public const string TypedLines = "show\ntap Destinations\nback\nquit\n";

        public AppFixture()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "elsanor-tests-" + Guid.NewGuid().ToString("N")));
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetIn(new Typist(TypedLines));
            Console.SetOut(output);
            try
            {
                ExitCode = Launcher.Program.Main(new string[0]);
            }
            finally
            {
                Console.SetOut(console);
            }
            Screens = output.ToString().Split("> ");
        }

        public int ExitCode { get; }

        /// <summary>
        /// What the screen showed: first at the start, then after each typed line.
        /// </summary>
        public string[] Screens { get; }

        public T Resolve<T>() => App.DependencyContainer.Resolve<T>();

        private class Typist : StringReader
        {
            private bool _started;

            public Typist(string lines) : base(lines)
            {
            }

            public override string ReadLine()
            {
                if (!_started)
                {
                    _started = true;
                    Thread.Sleep(TimeSpan.FromSeconds(8));
                }
                return base.ReadLine();
            }
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
