// Stands in for the Android service libraries 002 calls: Firebase (Analytics, Messaging, Iid), Fabric
// Crashlytics, Facebook app events and AndroidX.Core notifications. Analytics keeps the events logged and
// the current screen for the tests; Crashlytics writes its log lines to standard error; notifications go to
// the context's notification manager. Nothing is sent anywhere: topics, kits, keys and app activation
// are taken and dropped.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;

namespace Firebase.Analytics
{
    public sealed class FirebaseAnalytics : Java.Lang.Object
    {
        private static readonly FirebaseAnalytics _instance = new FirebaseAnalytics();

        private FirebaseAnalytics()
        {
        }

        /// <summary>Each event name with its parameters (null when it had none), in order.</summary>
        public List<KeyValuePair<string, Bundle>> Events { get; } = new List<KeyValuePair<string, Bundle>>();

        public string CurrentScreen { get; private set; }

        public static FirebaseAnalytics GetInstance(Context context)
        {
            return _instance;
        }

        public void LogEvent(string name, Bundle parameters)
        {
            lock (Events)
            {
                Events.Add(new KeyValuePair<string, Bundle>(name, parameters));
            }
        }

        /// <summary>The screen is taken only with the activity that shows it, as Firebase asks.</summary>
        public void SetCurrentScreen(Activity activity, string screenName, string screenClassOverride)
        {
            if (activity != null)
            {
                CurrentScreen = screenName;
            }
        }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        private readonly Notification _notification;

        /// <summary>A message as delivered: its data pairs, and a notification part when body is not null.</summary>
        public RemoteMessage(IDictionary<string, string> data, string body)
        {
            Data = data ?? new Dictionary<string, string>();
            _notification = body == null ? null : new Notification(body);
        }

        public IDictionary<string, string> Data { get; }

        public Notification GetNotification()
        {
            return _notification;
        }

        public class Notification : Java.Lang.Object
        {
            internal Notification(string body)
            {
                Body = body;
            }

            public string Body { get; }
        }
    }

    public sealed class FirebaseMessaging : Java.Lang.Object
    {
        private FirebaseMessaging()
        {
        }

        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        public void SubscribeToTopic(string topic)
        {
        }

        public void UnsubscribeFromTopic(string topic)
        {
        }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh()
        {
        }
    }

    public sealed class FirebaseInstanceId : Java.Lang.Object
    {
        private FirebaseInstanceId()
        {
        }

        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>This installation's token, made once.</summary>
        public string Token { get; } = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }
}

namespace Fabric
{
    public abstract class Kit : Java.Lang.Object
    {
    }

    public static class Fabric
    {
        public static void With(Context context, params Kit[] kits)
        {
        }
    }
}

namespace Crashlytics
{
    public class Crashlytics : global::Fabric.Kit
    {
        private static bool _handlesManagedExceptions;

        public static void SetString(string key, string value)
        {
        }

        /// <summary>Written to standard error as a phone writes it to its log.</summary>
        public static void Log(string message)
        {
            Console.Error.WriteLine("(crashlytics) " + message);
        }

        /// <summary>From now on an unhandled managed exception is logged as a crash.</summary>
        public static void HandleManagedExceptions(bool handle)
        {
            if (handle && !_handlesManagedExceptions)
            {
                AppDomain.CurrentDomain.UnhandledException += (sender, e) => Log("crash: " + e.ExceptionObject);
            }
            _handlesManagedExceptions |= handle;
        }
    }
}

namespace Xamarin.Facebook.AppEvents
{
    public static class AppEventsLogger
    {
        public static void ActivateApp(Application application)
        {
        }
    }
}

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            private readonly Notification _notification;

            public Builder(Context context, string channelId)
            {
                _notification = new Notification { ChannelId = channelId };
            }

            public Builder SetSmallIcon(int icon)
            {
                _notification.SmallIcon = icon;
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                _notification.ContentTitle = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _notification.ContentText = text;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                _notification.AutoCancel = autoCancel;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                _notification.ContentIntent = intent;
                return this;
            }

            public Notification Build()
            {
                return new Notification
                {
                    ChannelId = _notification.ChannelId,
                    SmallIcon = _notification.SmallIcon,
                    ContentTitle = _notification.ContentTitle,
                    ContentText = _notification.ContentText,
                    AutoCancel = _notification.AutoCancel,
                    ContentIntent = _notification.ContentIntent,
                };
            }
        }
    }

    /// <summary>Posts through the context's notification manager, which keeps what was posted.</summary>
    public sealed class NotificationManagerCompat : Java.Lang.Object
    {
        private readonly NotificationManager _manager;

        private NotificationManagerCompat(NotificationManager manager)
        {
            _manager = manager;
        }

        public static NotificationManagerCompat From(Context context)
        {
            return new NotificationManagerCompat((NotificationManager)context.GetSystemService(Context.NotificationService));
        }

        public void Notify(int id, Notification notification)
        {
            _manager.Notify(id, notification);
        }
    }
}
