/*
 * Bridges Firebase and Crashlytics for shared code through the dependency service. It is also
 * registered as an Android service that receives instance-id token refreshes. Initialize creates
 * the notification channel used by the messaging service and starts Crashlytics through Fabric,
 * including reporting of managed exceptions. The token lives only in a field set by
 * OnTokenRefresh, so GetToken returns null until a refresh has happened on that same instance.
 * Topic and unregister calls are passed straight on to FirebaseMessaging.
 */
using Android.App;
using Android.Gms.Common;
using Android.OS;

using AndroidX.Core.App;

using Crashlytics;

using Fabric;

using Firebase.Iid;
using Firebase.Messaging;

using ElsaNor.Interfaces.Services;

using System;
using System.Collections.Generic;

using static Android.Gms.Common.GoogleApiAvailability;

[assembly: Xamarin.Forms.Dependency(typeof(ElsaNor.Droid.Services.Firebase.FirebaseService))]

namespace ElsaNor.Droid.Services.Firebase
{
    [Service, IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    internal class FirebaseService : FirebaseInstanceIdService, IFirebaseService
    {
        // Both values are read by FirebaseMessagingServiceDroid, so the channel it posts to is the
        // one created here.
        internal static readonly string CHANNEL_ID = "notification_channel";
        internal static readonly int NOTIFICATION_ID = 100;

        private string _token;

        public void AddCustomKey(string key, string value)
        {
            Crashlytics.Crashlytics.SetString(key, value);
        }

        public string GetToken()
        {
            return _token;
        }

        public void Initialize()
        {
            CreateNotificationChannel();

            Fabric.Fabric.With(Android.App.Application.Context, new Crashlytics.Crashlytics());
            Crashlytics.Crashlytics.HandleManagedExceptions(true);
        }

        public bool IsAvailable()
        {
            var playServicesAvailable = Instance.IsGooglePlayServicesAvailable(global::Android.App.Application.Context);

            if (playServicesAvailable != ConnectionResult.Success)
            {
                // The result of this check is not used, so callers see only false for any result
                // other than Success.
                Instance.IsUserResolvableError(playServicesAvailable);
                return false;
            }

            return true;
        }

        public void LogNonFatalException(Exception e, Dictionary<string, string> prop = null)
        {
            try
            {
                // Records the exception's full text as a Crashlytics log line. Any failure while
                // logging is swallowed, so reporting an error never throws into the caller.
                global::Crashlytics.Crashlytics.Log(e.ToString());
            }
            catch (Exception) { }
        }

        public void SubscribeToTopic(string topic)
        {
            FirebaseMessaging.Instance.SubscribeToTopic(topic);
        }

        public void UnregisterFromFirebase()
        {
            FirebaseMessaging.Instance.UnregisterFromRuntime();
        }

        public void UnsubscribeFromTopic(string topic)
        {
            FirebaseMessaging.Instance.UnsubscribeFromTopic(topic);
        }

        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            _token = refreshedToken;
            SendRegistrationToServer(refreshedToken);
        }

        private void SendRegistrationToServer(string token)
        {
        }

        private void CreateNotificationChannel()
        {
            // Notification channels exist only from API 26 (Android 8.0), so older versions return
            // early. Creating a channel with an id that already exists keeps the existing channel,
            // so repeat calls to Initialize do not add channels.
            if ((int)Build.VERSION.SdkInt < 26)
                return;

            var channel = new NotificationChannel(CHANNEL_ID, "FCM Notifications", NotificationImportance.Default)
            {
                Description = "Firebase Cloud Messages appear in this channel"
            };

            var manager = (NotificationManager)Android.App.Application.Context.GetSystemService(Android.App.Application.NotificationService);
            manager.CreateNotificationChannel(channel);
        }
    }
}
