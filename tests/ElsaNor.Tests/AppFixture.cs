using System;
using System.IO;
using System.Linq;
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
            var typist = new Typist(TypedLines, output);
            Console.SetIn(typist);
            Console.SetOut(output);
            try
            {
                ExitCode = Launcher.Program.Main(new string[0]);
            }
            finally
            {
                Console.SetOut(console);
            }
            Screens = output.ToString().Split("> ").Skip(typist.HomeScreen).ToArray();
        }

        public int ExitCode { get; }

        /// <summary>
        /// What the screen showed: first at the start, then after each typed line.
        /// </summary>
        public string[] Screens { get; }

        public T Resolve<T>() => App.DependencyContainer.Resolve<T>();

        /// <summary>
        /// Types "show" until the home page's intro has played, then the lines.
        /// </summary>
        private class Typist : StringReader
        {
            private readonly StringWriter _screen;

            public Typist(string lines, StringWriter screen) : base(lines)
            {
                _screen = screen;
            }

            public int HomeScreen { get; private set; } = -1;

            private int _answered;

            public override string ReadLine()
            {
                while (HomeScreen < 0)
                {
                    var screens = _screen.ToString().Split("> ");
                    if (screens.Length < _answered)
                    {
                        Thread.Sleep(200);
                        continue;
                    }
                    if (Phone.HomeIsShown(screens.Last()) || screens.Length >= 60)
                    {
                        HomeScreen = screens.Length - 1;
                        break;
                    }
                    Thread.Sleep(TimeSpan.FromSeconds(1));
                    _answered = screens.Length + 1;
                    return "show";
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
