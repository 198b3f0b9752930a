/*
 * Android service that receives Firebase Cloud Messaging messages and turns each one into a local
 * notification. The text comes from the message's notification body, and every data entry becomes
 * an intent extra for MainActivity, which tapping the notification opens. The channel id and
 * notification id come from FirebaseService. On Android 8 and later, that channel must already
 * exist for the notification to show.
 */
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using Firebase.Messaging;
using ElsaNor.Interfaces.Services;

namespace ElsaNor.Droid.Services.Firebase
{
    [Service, IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FirebaseMessagingServiceDroid : FirebaseMessagingService, IFirebaseMessagingService

    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            // Data-only messages carry no notification payload, so the body is null and the
            // notification shows its title alone.
            string messageBody = message.GetNotification()?.Body;
            SendNotification(messageBody, message.Data);
        }

        private void SendNotification(string messageBody, System.Collections.Generic.IDictionary<string, string> data)
        {
            Intent intent = new Intent(this, typeof(MainActivity));
            // If MainActivity is already in the task, the activities above it are cleared instead
            // of a second copy being stacked on top.
            intent.AddFlags(ActivityFlags.ClearTop);

            foreach (string key in data.Keys)
            {
                intent.PutExtra(key, data[key]);
            }

            // Every message uses the same fixed request code and notification id. A new message
            // therefore replaces the previous notification rather than adding another one.
            var pendingIntent = PendingIntent.GetActivity(this, FirebaseService.NOTIFICATION_ID, intent, PendingIntentFlags.OneShot);
            var notificationBuilder = new NotificationCompat.Builder(this, FirebaseService.CHANNEL_ID)
                                                           .SetSmallIcon(ApplicationInfo.Icon)
                                                           .SetContentTitle("FCM Message")
                                                           .SetContentText(messageBody)
                                                           .SetAutoCancel(true)
                                                           .SetContentIntent(pendingIntent);

            NotificationManagerCompat.From(this).Notify(FirebaseService.NOTIFICATION_ID, notificationBuilder.Build());
        }
    }
}
