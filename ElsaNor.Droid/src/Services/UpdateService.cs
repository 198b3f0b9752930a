/*
 * Reads the latest store version by downloading the app's Play Store web page and taking the text
 * that follows a softwareVersion marker. Any failure during download or parsing returns an empty
 * string. OpenStore opens the same listing page in a browser or the store.
 */
using Android.Content;
using ElsaNor.Interfaces.Services;
using System;
using System.Net;
using Platform = Xamarin.Essentials.Platform;

[assembly: Xamarin.Forms.Dependency(typeof(ElsaNor.Droid.Services.UpdateService))]

namespace ElsaNor.Droid.Services
{
    public class UpdateService : IUpdateService
    {
        public string GetLatestStoreVersion()
        {
            var context = global::Android.App.Application.Context;
            var latestVersion = string.Empty;

            try
            {
                // DownloadString is synchronous, so the calling thread blocks until the whole page
                // has arrived.
                using (var webClient = new WebClient())
                {
                    var url = "https://play.google.com/store/apps/details?id=" + context.PackageName;

                    var htmlDoc = webClient.DownloadString(url);
                    var token = "itemprop=\"softwareVersion\">";
                    // For example, a page containing itemprop="softwareVersion"> 1.2.3 </div>
                    // yields index just past the marker and endIndex at "</", and after Trim the
                    // result is "1.2.3".
                    var index = htmlDoc.IndexOf(token, StringComparison.InvariantCultureIgnoreCase) + token.Length;
                    var endIndex = htmlDoc.IndexOf("</", index, StringComparison.Ordinal);
                    latestVersion = htmlDoc.Substring(index, endIndex - index).Trim();
                }
            }
            catch (Exception)
            {
            }

            return latestVersion;
        }

        public void OpenStore()
        {
            var context = global::Android.App.Application.Context;
            var uri = "https://play.google.com/store/apps/details?id=" + context.PackageName;
            Intent intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri));
            // NewTask is required because the activity is started from the application context
            // rather than an activity.
            intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ResetTaskIfNeeded);

            context.StartActivity(intent);
        }
    }
}
