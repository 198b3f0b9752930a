/*
 * Checks the app's services against one shared AppFixture, which xUnit injects into every test of
 * the App collection and does not run in parallel within that collection. Each test resolves real
 * implementations through the fixture or the static dependency container. The tests touch shared
 * state: the in-memory cache, the static platform HTTP client's headers and the signed-in user.
 * The sign-in test calls LogOut only at its end, after its token checks.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Configuration;
using ElsaNor.Utils;
using Unity;
using Xunit;

namespace ElsaNor.Tests
{
    [Collection("App")]
    public class ServicesTests
    {
        private readonly AppFixture _app;

        public ServicesTests(AppFixture app) => _app = app;

        [Fact]
        public void EveryRegistrationResolves()
        {
            var container = App.DependencyContainer;

            // Only registered types whose namespace starts with ElsaNor are checked. Each one is
            // resolved by its registration name, so named registrations are covered as well as the
            // default ones.
            foreach (var registration in container.Registrations.Where(r => r.RegisteredType.Namespace.StartsWith("ElsaNor")))
            {
                Assert.NotNull(container.Resolve(registration.RegisteredType, registration.Name));
            }
        }

        [Fact]
        public void BaseUrlTakesTheCultureExceptionOrTheCountryPart()
        {
            var configuration = _app.Resolve<IConfigurationService>();

            // With no culture the base URL has no suffix. en-US maps to its country part, us,
            // while en-GB maps to uk rather than gb, which is the culture exception in the test
            // name.
            Assert.Equal("http://127.0.0.1:5180/site", configuration.GetBaseUrl());
            Assert.Equal("http://127.0.0.1:5180/site/us", configuration.GetBaseUrl("en-US"));
            Assert.Equal("http://127.0.0.1:5180/site/uk", configuration.GetBaseUrl("en-GB"));
        }

        [Fact]
        public async Task InitializeStoresTheDefaultLanguageAndCurrency()
        {
            var configuration = _app.Resolve<IConfigurationService>();

            await configuration.Initialize();

            Assert.NotNull(configuration.CurrentLanguageDefinition);
            // The current language counts only if its value matches one of the defined languages.
            Assert.Contains(configuration.GetLanguagesDefinitions(), l => l.value == configuration.CurrentLanguageDefinition.value);
            Assert.NotNull(configuration.CurrentCurrency?.Code);
        }

        [Fact]
        public async Task CacheHitIsReturnedWithoutCallingTheApi()
        {
            var apiManager = _app.Resolve<IApiManager>();
            var cache = _app.Resolve<ICacheService>();
            var cached = new CurrencyModel { Code = "CHF" };
            // The entry is saved under the same storage type and key that the key factory below
            // returns, so the lookup should hit before any remote call.
            await cache.Save(StorageType.InMemory, "cache-order", cached, DateTimeOffset.UtcNow.AddHours(1));
            var called = false;
            var task = new ApiTask<CurrencyModel>(() => Task.Run(() => { called = true; return new System.Net.Http.HttpResponseMessage(); }), HttpResponseConverter.ConvertSuccessStatus<CurrencyModel>);

            var result = await apiManager.GetFromCacheOrRunRemoteTask(task, () => (StorageType.InMemory, "cache-order", DateTimeOffset.UtcNow.AddHours(1)));

            Assert.Equal("CHF", result.Code);
            // called stays false and HttpResult stays null only if the remote delegate never ran.
            Assert.False(called);
            Assert.Null(task.HttpResult);
        }

        [Fact]
        public async Task RetrySendsTheRequestAgainAfterAFailure()
        {
            var apiManager = _app.Resolve<IApiManager>();
            var sent = 0;
            // The first call throws before returning a task, which simulates a transport failure.
            // The second call returns a JSON body with code EUR, so sent ends at 2 after exactly
            // one retry.
            var task = new ApiTask<CurrencyModel>(() => ++sent == 1
                    ? throw new System.Net.Http.HttpRequestException("timeout")
                    : Task.FromResult(new System.Net.Http.HttpResponseMessage { Content = new System.Net.Http.StringContent("{\"code\":\"EUR\"}") }),
                HttpResponseConverter.ConvertSuccessStatus<CurrencyModel>);

            // A zero wait makes the retry immediate, so the test does not pause.
            var result = await apiManager.RunRemoteTask(task, secondsToWaitBeforeRetry: 0);

            Assert.Equal(2, sent);
            Assert.Equal("EUR", result?.Code);
        }

        [Fact]
        public async Task SignInPutsTheTokenOnTheSharedClientAndKeepsItAndWrongPasswordIsRefused()
        {
            var users = _app.Resolve<IUserService>();

            // A wrong password gives back a result object, not null, carrying a violation on the
            // password property.
            var refused = await users.SignIn("en_US", "demo@example.com", "wrong");
            Assert.NotNull(refused);
            Assert.True(refused.HasPropertyInViolations("password"));

            var user = await users.SignIn("en_US", "demo@example.com", "demo1234");
            Assert.Equal("demo-token-0001", users.Token);
            Assert.Equal("demo-token-0001", Constants.ApiPlatformHttpClient.DefaultRequestHeaders.GetValues(Constants.TokenHeaderName).Single());

            // The next start restores the token from the secure cache.
            var client = new System.Net.Http.HttpClient();
            // The instance gets a new HttpClient, so the header checked below can only come from
            // its constructor reading the saved token, not from the shared client.
            var restored = new ElsaNor.Services.Account.UserService(_app.Resolve<IApiManager>(), client, _app.Resolve<ICacheService>(), _app.Resolve<IConfigurationService>());
            Assert.Equal("demo-token-0001", restored.Token);
            Assert.Equal("demo-token-0001", client.DefaultRequestHeaders.GetValues(Constants.TokenHeaderName).Single());

            // This runs only after the restore checks, which need the token still saved.
            await users.LogOut();
        }
    }
}
