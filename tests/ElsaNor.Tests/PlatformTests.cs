/*
 * Each test calls an Android service or renderer, as the started program registered it, and checks
 * what it left behind: the intents started on the Context, the screen and events recorded by
 * analytics, or marker ids set on map pins.
 */
using System.Linq;
using Application = Android.App.Application;
using Android.Content;
using ElsaNor.Controls;
using ElsaNor.Droid.Renderers;
using ElsaNor.Interfaces.Services;
using Firebase.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xunit;

namespace ElsaNor.Tests
{
    /// <summary>
    /// The Android head's services and renderers, as the started program registered them.
    /// </summary>
    [Collection("App")]
    public class PlatformTests
    {
        private readonly AppFixture _app;

        public PlatformTests(AppFixture app) => _app = app;

        [Fact]
        public void ReviewServiceOpensTheStoreLink()
        {
            DependencyService.Get<IReviewService>().RequestReview();

            // Last() reads only the most recent intent, so this holds as long as RequestReview is
            // the last call in the run to start one.
            Assert.Equal("market://details?id=com.elsanor.guide", Context.StartedIntents.Last().Data.ToString());
        }

        [Fact]
        public void AppConfigurationServiceReportsTheDeviceCurrencyAndCountry()
        {
            var configuration = DependencyService.Get<IAppConfigurationService>();

            // These expected codes are whatever the test device's configuration reports, not
            // values the service chooses.
            Assert.Equal("USD", configuration.GetDeviceCurrencyCode());
            Assert.Equal("US", configuration.GetDeviceCountryCode());
        }

        [Fact]
        public void NavigationRecordsTheScreenName()
        {
            // The start opened the destination search (going back records no screen).
            var analytics = FirebaseAnalytics.GetInstance(Application.Context);

            Assert.Equal("SearchDestinationPage", analytics.CurrentScreen);
            Assert.Contains(analytics.Events, e => e.Key == "PageName");
        }

        [Fact]
        public void MapRendererAddsAMarkerPerPin()
        {
            var map = new CustomMap();
            map.Pins.Add(new CustomPin { Label = "Villa", Position = new Position(43.3, 5.4), PinType = Enum.CustomPinType.Hotel, DisplayPrice = "200 EUR" });
            map.Pins.Add(new CustomPin { Label = "Table", Position = new Position(45.7, 4.8), PinType = Enum.CustomPinType.Restaurant, DisplayPrice = "90 EUR" });
            var renderer = new CustomMapRenderer(Application.Context);

            renderer.SetElement(map);
            // The renderer is passed as its own map callback, so markers exist only once that
            // callback has run for this map.
            renderer.Control.GetMapAsync(renderer);

            // Both pins must have a MarkerId, one per added pin.
            Assert.Equal(2, map.Pins.Count(pin => pin.MarkerId != null));
        }
    }
}
