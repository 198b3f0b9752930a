/*
 * Checks the screens recorded by the shared "App" fixture's start run: a zero exit code, the home
 * page filled with the server's data, the destination search page opened from it, and the home
 * page shown again after leaving that search.
 */
using Xunit;

namespace ElsaNor.Tests
{
    [Collection("App")]
    public class StartTests
    {
        private readonly AppFixture _app;

        public StartTests(AppFixture app) => _app = app;

        [Fact]
        public void StartShowsTheHomePageWithTheServersDataAndOpensTheDestinationSearch()
        {
            Assert.Equal(0, _app.ExitCode);
            Assert.Contains("== HomePage", _app.Screens[1]);
            Assert.Contains("[Button] Destinations", _app.Screens[1]);
            Assert.Contains("Spring in Provence", _app.Screens[1]);
            Assert.Contains("== SearchDestinationPage", _app.Screens[2]);
            Assert.Contains("- Europe", _app.Screens[2]);
            Assert.Contains("== HomePage", _app.Screens[3]);
        }
    }
}
