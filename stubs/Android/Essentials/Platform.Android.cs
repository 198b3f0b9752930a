// Stands in for the Android-only members of Xamarin.Essentials.Platform (Xamarin.Essentials 1.8.1)
// that the Android head calls.
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static partial class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
            _activityAssembly = activity?.GetType().Assembly;
        }

        /// <summary>
        /// Permissions are granted at once here (see Permissions), so no request waits for this answer.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}
