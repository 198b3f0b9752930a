// Stands in for Android.Content, Android.Content.PM and Android.Content.Res (Mono.Android): contexts,
// intents (each started intent is kept; activities named by type are started, view links are opened),
// the package manager and resources of one phone.
using System;
using System.Collections.Generic;
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string NotificationService = "notification";

        /// <summary>Every intent passed to StartActivity, in order.</summary>
        public static List<Intent> StartedIntents { get; } = new List<Intent>();

        public virtual string PackageName => Android.App.Application.Context.PackageName;

        public virtual PackageManager PackageManager => Android.App.Application.Context.PackageManager;

        public virtual Resources Resources => Android.App.Application.Context.Resources;

        public virtual ApplicationInfo ApplicationInfo => Android.App.Application.Context.ApplicationInfo;

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            return Android.App.Application.Context.GetSystemService(name);
        }

        /// <summary>
        /// An intent naming an activity type starts that activity; a view intent opens its link in the app
        /// that handles it (the browser for http(s), the Play Store for market:); anything else has no handler.
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            if (intent == null)
            {
                throw new ArgumentNullException(nameof(intent));
            }
            lock (StartedIntents)
            {
                StartedIntents.Add(intent);
            }
            if (intent.Component != null)
            {
                Android.App.Activity.Start(intent);
                return;
            }
            string scheme = intent.Data?.Scheme;
            bool handled = intent.Action == Intent.ActionView
                && (scheme == "http" || scheme == "https" || (scheme == "market" && PackageManager.IsInstalled("com.android.vending")));
            if (!handled)
            {
                throw new ActivityNotFoundException($"No activity found to handle {intent.Action} {intent.Data}");
            }
            Console.Out.WriteLine($"(opened: {intent.Data})");
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        private readonly Dictionary<string, string> _extras = new Dictionary<string, string>();

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; }

        public Android.Net.Uri Data { get; }

        /// <summary>The activity (or service) class this intent names, if any.</summary>
        public Type Component { get; }

        public ActivityFlags Flags { get; private set; }

        public IReadOnlyDictionary<string, string> Extras => _extras;

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public override string ToString()
        {
            return Component != null ? $"Intent {{ cmp={Component.Name} }}" : $"Intent {{ act={Action} dat={Data} }}";
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ResetTaskIfNeeded = 0x200000,
        ClearTop = 0x4000000,
        NewTask = 0x10000000,
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
    }

    /// <summary>The manifest's application element; Icon stays 0, as this phone resolves no resource ids.</summary>
    public class ApplicationInfo : Java.Lang.Object
    {
        public int Icon { get; internal set; }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
    }

    /// <summary>The packages of this phone: the app itself and the Play Store.</summary>
    public class PackageManager : Java.Lang.Object
    {
        private readonly HashSet<string> _installed;

        internal PackageManager(string ownPackage)
        {
            _installed = new HashSet<string> { ownPackage, "com.android.vending" };
        }

        internal bool IsInstalled(string packageName)
        {
            return _installed.Contains(packageName);
        }

        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            if (!IsInstalled(packageName))
            {
                throw new NameNotFoundException(packageName);
            }
            return new PackageInfo { PackageName = packageName };
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string message) : base(message)
            {
            }
        }
    }
}

namespace Android.Content.Res
{
    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int[][] states, int[] colors)
        {
            States = states;
            Colors = colors;
        }

        public int[][] States { get; }

        public int[] Colors { get; }

        public int DefaultColor => Colors.Length > 0 ? Colors[0] : 0;
    }

    public class Resources : Java.Lang.Object
    {
        /// <summary>A 1080 x 1920 phone screen at 480 dpi: 360 x 640 dp, as the text screen lays pages out.</summary>
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920, Density = 3f };
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }

        public float Density { get; set; }
    }
}
