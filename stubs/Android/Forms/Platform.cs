// Stands in for the Android platform of Xamarin.Forms 5 (Xamarin.Forms.Platform.Android): Forms.Init,
// ExportRenderer, FormsAppCompatActivity (LoadApplication shows the app on the text screen and makes the
// renderer of each shown element, as Android does) and the Color/Context extensions.
using System;
using System.Collections.Generic;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AActivity = Android.App.Activity;
using AColor = Android.Graphics.Color;
using AContext = Android.Content.Context;
using AViewGroup = Android.Views.ViewGroup;
using TextScreen = ElsaNor.Stubs.Screen.TextScreen;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }

        public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals) : base(handler, target, supportedVisuals)
        {
        }
    }

    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static AContext Context { get; private set; }

        /// <summary>
        /// Flags take effect only when set before Init; once set, later calls (another activity's OnCreate) change nothing.
        /// </summary>
        public static void SetFlags(params string[] flags)
        {
            if (Device.Flags != null)
            {
                return;
            }
            if (IsInitialized)
            {
                throw new InvalidOperationException("SetFlags must be called before Init");
            }
            Device.SetFlags(flags);
        }

        /// <summary>Platform services, device info and the registrar (renderers, dependencies, effects).</summary>
        public static void Init(AContext activity, Bundle bundle)
        {
            Context = activity;
            if (!IsInitialized)
            {
                // A phone always has a locale; a host without one (LANG=C) gets the device default.
                if (string.IsNullOrEmpty(System.Globalization.CultureInfo.CurrentCulture.Name))
                {
                    System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
                }
                TextScreen.InitPlatform(new[] { typeof(ExportRendererAttribute) });
                IsInitialized = true;
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AActivity
    {
        private readonly Dictionary<VisualElement, IVisualElementRenderer> _renderers = new Dictionary<VisualElement, IVisualElementRenderer>();

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        /// <summary>The root view the renderers of shown elements hang in (under their parent's renderer when it has one).</summary>
        public AViewGroup ContentView { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ContentView = new AViewGroup(this);
        }

        /// <summary>Starts the app and shows it on the text screen (console in and out) until it quits.</summary>
        protected void LoadApplication(Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }
            application.DescendantAdded += OnDescendantAdded;
            TextScreen.Run(application, Console.In, Console.Out, OnShown);
        }

        /// <summary>As Android's scroll view renderer, made when its page joins the app (before the page's data comes):
        /// it ends each scroll request once scrolled. The text screen shows the whole content, so nothing moves.</summary>
        private static void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            if (e.Element is ScrollView scroll)
            {
                scroll.ScrollToRequested += (source, request) => scroll.SendScrollFinished();
            }
        }

        /// <summary>Makes the registered renderer of an element the first time it is shown and gives it the element.</summary>
        private void OnShown(VisualElement element)
        {
            if (_renderers.ContainsKey(element))
            {
                return;
            }
            var type = Registrar.Registered.GetHandlerType(element.GetType());
            if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type))
            {
                return;
            }
            var renderer = (IVisualElementRenderer)Activator.CreateInstance(type, this);
            _renderers[element] = renderer;
            var parent = element.Parent;
            while (parent != null && !(parent is VisualElement visual && _renderers.ContainsKey(visual)))
            {
                parent = parent.Parent;
            }
            var host = parent == null ? ContentView : _renderers[(VisualElement)parent].View as AViewGroup ?? ContentView;
            host.AddView(renderer.View);
            renderer.SetElement(element);
        }
    }

    public static class ColorExtensions
    {
        /// <summary>Color.Default (negative components) becomes transparent.</summary>
        public static AColor ToAndroid(this Color self)
        {
            if (self.IsDefault)
            {
                return AColor.Transparent;
            }
            return new AColor((byte)Math.Round(self.R * 255), (byte)Math.Round(self.G * 255), (byte)Math.Round(self.B * 255), (byte)Math.Round(self.A * 255));
        }
    }

    public static class ContextExtensions
    {
        public static AActivity GetActivity(this AContext self)
        {
            return self as AActivity;
        }
    }
}
