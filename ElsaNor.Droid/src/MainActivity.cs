/*
 * Two Android activities set up the platform and start the shared Forms app. SplashScreen
 * initializes Essentials, Forms, maps and image caching, reads App.DependencyContainer, asks for
 * missing permissions, and starts MainActivity each time it resumes. MainActivity repeats that
 * setup and adds the barcode scanner and Facebook app-event logging. It then subscribes to
 * orientation messages from the Gallery and VideoFullScreen pages, records the screen size and
 * loads App. Both activities forward permission results to Xamarin.Essentials.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using System.Linq;
using System.Collections.Generic;
using Android;

using Xamarin.Forms.Maps.Android;
using Xamarin.Forms;
using ElsaNor.Views;
using System;
using Xamarin.Forms.Platform.Android;
using FFImageLoading.Forms.Platform;
using ZXing.Net.Mobile.Forms;
using ZXing.Mobile;
using ElsaNor.Views.Modals;

namespace ElsaNor.Droid
{
    /// <summary>
    /// Listing ScreenSize and Orientation in ConfigurationChanges keeps Android from recreating the
    /// activity on rotation, so the orientation requests below do not rerun OnCreate.
    /// </summary>
    [Activity(Label = "Hotel Collection", Icon = "@mipmap/icon", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, Name = "activities.MainActvity")]
    public class  MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Phones start locked to portrait, while other idioms keep the default and can rotate.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                this.RequestedOrientation = ScreenOrientation.Portrait;
            }
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            // These experimental flags only take effect when set before Forms.Init, so the two
            // calls must stay in this order.
            Forms.SetFlags("IndicatorView_Experimental", "MediaElement_Experimental");

            Forms.Init(this, savedInstanceState);
            global::Xamarin.FormsMaps.Init(this, savedInstanceState);

            // Registers FFImageLoading's renderer so CachedImage views can draw.
            CachedImageRenderer.Init(false);

            ZXing.Net.Mobile.Forms.Android.Platform.Init();
          
            Xamarin.Facebook.AppEvents.AppEventsLogger.ActivateApp(this.Application);

            AskPermissions();

            // Unspecified lets the sensor and the user's rotation setting choose the orientation,
            // which unlocks the page for landscape.
            MessagingCenter.Subscribe<Gallery>(this, "allowLandScapePortrait", sender =>
            {
                this.RequestedOrientation = ScreenOrientation.Unspecified;
            });
            // Relocks to portrait on any device, tablets included, even though tablets were not
            // locked at startup.
            MessagingCenter.Subscribe<Gallery>(this, "preventLandScape", sender =>
            {
                this.RequestedOrientation = ScreenOrientation.Portrait;
            });
            MessagingCenter.Subscribe<VideoFullScreen>(this, "allowLandScapePortrait", sender =>
            {
                this.RequestedOrientation = ScreenOrientation.Unspecified;
            });
            MessagingCenter.Subscribe<VideoFullScreen>(this, "preventLandScape", sender =>
            {
                this.RequestedOrientation = ScreenOrientation.Portrait;
            });
            // Only VideoFullScreen can force landscape; Gallery has no such message.
            MessagingCenter.Subscribe<VideoFullScreen>(this, "forceLandScape", sender =>
            {
                this.RequestedOrientation = ScreenOrientation.Landscape;
            });

            // The app reads the screen in device-independent units (the launch ad's size, App.IsPortrait).
            App.ScreenWidth = (int)(Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density);
            // For example, 1080 by 2160 pixels at density 2.625 gives 411 by 822, because the cast
            // truncates. The values are read once here, and since rotation does not recreate the
            // activity, they are not refreshed.
            App.ScreenHeight = (int)(Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density);

            // Runs last, so the subscriptions and screen size are already in place when App
            // starts.
            LoadApplication(new App());
        }

        /// <summary>
        /// Requests only the permissions not yet granted, in one dialog, and shows nothing when all
        /// are granted. The Where query is lazy, so CheckSelfPermission runs again for Any and
        /// again for ToArray.
        /// </summary>
        private void AskPermissions()
        {
            var permissions = new List<string> { Manifest.Permission.Internet,
                                                 Manifest.Permission.ReadExternalStorage,
                                                 Manifest.Permission.WriteExternalStorage,
                                                 Manifest.Permission.AccessNetworkState,
                                                 Manifest.Permission.AccessCoarseLocation,
                                                 Manifest.Permission.AccessFineLocation
            };

            var remainingPermissions = permissions
                                            .Where(s => CheckSelfPermission(s) != (int)Permission.Granted);

            if (remainingPermissions.Any())
            {
                // Request code 420 identifies this request in OnRequestPermissionsResult.
                RequestPermissions(remainingPermissions.ToArray(), 420);
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Passing the result to Essentials lets its pending permission requests complete, and
            // the base call keeps the default handling.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }

    /// <summary>
    /// NoHistory keeps this activity out of the back stack, so Back from MainActivity does not
    /// return here.
    /// </summary>
    [Activity(Icon = "@mipmap/icon", Theme = "@style/SplashTheme", NoHistory = true)]
    public class SplashScreen : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Forms.SetFlags("IndicatorView_Experimental", "MediaElement_Experimental");
            Forms.Init(this, savedInstanceState);
            global::Xamarin.FormsMaps.Init(this, savedInstanceState);
            CachedImageRenderer.Init(false);

            // The read only runs the property's getter; the value itself is discarded.
            var temp = App.DependencyContainer;

            AskPermissions();
        }

        /// <summary>
        /// This runs on every resume, not just the first, so each return to this activity launches
        /// MainActivity again. ClearTop reuses an existing MainActivity in the task.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            var mainIntent = new Intent(this, typeof(MainActivity));
            mainIntent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
            StartActivity(mainIntent);
        }
        /// <summary>
        /// Uses the same check as MainActivity's, so any permission still missing after this prompt
        /// is asked for again there.
        /// </summary>
        private void AskPermissions()
        {
            var permissions = new List<string> { Manifest.Permission.Internet,
                                                 Manifest.Permission.ReadExternalStorage,
                                                 Manifest.Permission.WriteExternalStorage,
                                                 Manifest.Permission.AccessNetworkState,
                                                 Manifest.Permission.AccessCoarseLocation,
                                                 Manifest.Permission.AccessFineLocation
            };

            var remainingPermissions = permissions
                                            .Where(s => CheckSelfPermission(s) != (int)Permission.Granted);

            if (remainingPermissions.Any())
            {
                RequestPermissions(remainingPermissions.ToArray(), 420);
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
