// Stands in for Android.App (Mono.Android): the application, activities (a task stack that starts them
// through OnCreate and OnResume), services, their manifest attributes, notifications and pending intents.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    /// <summary>The one application of this phone; other contexts ask it for their package, services and resources.</summary>
    public class Application : Android.Content.Context
    {
        private static readonly object _currentLock = new object();
        private static Application _current;

        private readonly Dictionary<string, Java.Lang.Object> _services = new Dictionary<string, Java.Lang.Object>();
        private string _packageName;
        private PackageManager _packageManager;
        private Resources _resources;

        public static Android.Content.Context Context
        {
            get
            {
                lock (_currentLock)
                {
                    // Creates its own Application on first use; in Xamarin.Android this property
                    // gives the context that the runtime set up for the running app.
                    return _current ??= new Application();
                }
            }
        }

        /// <summary>
        /// The package attribute of the AndroidManifest.xml beside the program, else the entry assembly's name.
        /// </summary>
        public override string PackageName => _packageName ??= ReadPackageName();

        public override PackageManager PackageManager => _packageManager ??= new PackageManager(PackageName);

        public override Resources Resources => _resources ??= new Resources();

        public override ApplicationInfo ApplicationInfo { get; } = new ApplicationInfo();

        public override Java.Lang.Object GetSystemService(string name)
        {
            lock (_services)
            {
                if (!_services.TryGetValue(name ?? "", out var service))
                {
                    // Only the notification and layout inflater services exist here, so any other
                    // name, such as connectivity, gives null, where Android returns its system
                    // service.
                    service = name switch
                    {
                        NotificationService => new NotificationManager(),
                        LayoutInflaterService => new LayoutInflater(this),
                        _ => null,
                    };
                    if (service != null)
                    {
                        _services[name] = service;
                    }
                }
                return service;
            }
        }

        private static string ReadPackageName()
        {
            string manifest = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            if (File.Exists(manifest))
            {
                string package = (string)XDocument.Load(manifest).Root?.Attribute("package");
                if (!string.IsNullOrEmpty(package))
                {
                    return package;
                }
            }
            return (Assembly.GetEntryAssembly()?.GetName().Name ?? "app").ToLowerInvariant();
        }
    }

    public class Activity : Android.Content.Context
    {
        private static readonly List<Activity> _task = new List<Activity>();

        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        public Application Application => (Application)Android.App.Application.Context;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        /// <summary>Every permission of this phone is granted.</summary>
        public Permission CheckSelfPermission(string permission)
        {
            // Unlike Android, which gives Denied for a dangerous permission the user has not
            // granted.
            return Permission.Granted;
        }

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            // Answers at once on the calling thread with every permission granted, unlike Android,
            // which shows a prompt and calls back later.
            OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => CheckSelfPermission(p)).ToArray());
        }

        /// <summary>
        /// Starts the activity an intent names, as the system does: with ClearTop an instance already in the
        /// task comes back to the top; otherwise a new one is created and goes through OnCreate and OnResume.
        /// </summary>
        internal static void Start(Intent intent)
        {
            if (!typeof(Activity).IsAssignableFrom(intent.Component))
            {
                throw new ActivityNotFoundException($"{intent.Component} is not an activity");
            }
            lock (_task)
            {
                int existing = _task.FindLastIndex(a => a.GetType() == intent.Component);
                if (existing >= 0 && (intent.Flags & ActivityFlags.ClearTop) != 0)
                {
                    _task.RemoveRange(existing + 1, _task.Count - existing - 1);
                    // No lifecycle method runs for the activity brought back, whereas Android
                    // resumes it or creates it anew.
                    return;
                }
            }
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            lock (_task)
            {
                _task.Add(activity);
            }
            activity.OnCreate(null);
            activity.OnResume();
        }
    }

    public class Service : Android.Content.Context
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Icon { get; set; }

        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }

        public string Name { get; set; }

        public bool NoHistory { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }

    public enum NotificationImportance
    {
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }

        public string Name { get; }

        public NotificationImportance Importance { get; }

        public string Description { get; set; }
    }

    public class Notification : Java.Lang.Object
    {
        public string ChannelId { get; internal set; }

        public int SmallIcon { get; internal set; }

        public string ContentTitle { get; internal set; }

        public string ContentText { get; internal set; }

        public bool AutoCancel { get; internal set; }

        public PendingIntent ContentIntent { get; internal set; }
    }

    /// <summary>Keeps the channels created and the notifications posted (by id; a new one with the same id replaces the old).</summary>
    public class NotificationManager : Java.Lang.Object
    {
        public Dictionary<string, NotificationChannel> Channels { get; } = new Dictionary<string, NotificationChannel>();

        public Dictionary<int, Notification> Posted { get; } = new Dictionary<int, Notification>();

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (Channels)
            {
                Channels[channel.Id] = channel;
            }
        }

        internal void Notify(int id, Notification notification)
        {
            lock (Posted)
            {
                Posted[id] = notification;
            }
            // Records and prints the notification instead of showing it in the status bar.
            Console.Out.WriteLine($"(notification: {notification.ContentTitle}: {notification.ContentText})");
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
    }

    public class PendingIntent : Java.Lang.Object
    {
        private PendingIntent(int requestCode, Intent intent, PendingIntentFlags flags)
        {
            RequestCode = requestCode;
            Intent = intent;
            Flags = flags;
        }

        public int RequestCode { get; }

        public Intent Intent { get; }

        public PendingIntentFlags Flags { get; }

        public static PendingIntent GetActivity(Android.Content.Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // Always a new object, unlike Android, which gives back the existing pending intent
            // for an equal intent and request code.
            return new PendingIntent(requestCode, intent, flags);
        }
    }
}
