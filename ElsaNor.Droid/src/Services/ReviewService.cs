/*
 * Opens the app's store listing so the user can leave a review. It first tries a market URI from
 * the current activity, which needs the Play Store package installed. If no activity can handle
 * that URI, it falls back to the web listing URL. If the Play Store package is missing, the
 * exception is only written to the console and nothing opens.
 */
using Android.Content;

using ElsaNor.Interfaces.Services;

using System;

[assembly: Xamarin.Forms.Dependency(typeof(ElsaNor.Droid.Services.ReviewService))]

namespace ElsaNor.Droid.Services
{
    public class ReviewService : IReviewService
    {
        public ReviewService()
        {
        }

        public void RequestReview()
        {
            var context = Xamarin.Essentials.Platform.CurrentActivity;
            var uri = "market://details?id=" + context?.PackageName;
            try
            {
                // Check whether Google Play store is installed or not:
                context.PackageManager.GetPackageInfo("com.android.vending", 0);

                Intent intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri));
                // NewTask starts the store in its own task rather than stacking it on the app's
                // activity.
                intent.SetFlags(ActivityFlags.NewTask);

                context.StartActivity(intent);
            }
            catch (global::Android.Content.PM.PackageManager.NameNotFoundException e)
            {
                Console.WriteLine(e.Message);
            }
            catch (ActivityNotFoundException)
            {
                RequestReviewUrl();
            }
        }

        public void RequestReviewUrl()
        {
            var context = global::Android.App.Application.Context;
            var uri = "https://play.google.com/store/apps/details?id=" + context.PackageName;
            Intent intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri));
            // The application context is not an activity, and Android requires NewTask to start an
            // activity from such a context.
            intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ResetTaskIfNeeded);

            context.StartActivity(intent);
        }
    }
}
