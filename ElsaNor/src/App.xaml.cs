/*
 * Bootstraps the Xamarin.Forms application. The constructor builds a Unity container, resolves the
 * Firebase and navigation services from it, sets up JSON error logging, AppCenter analytics and
 * crash reporting, and Firebase, then loads the XAML resources. It then adds SVG color-replacement
 * resources and the page templates, and opens the home view model. OnStart keeps launch counters
 * in the local cache, one overall and one per app version. The remaining members read the binding
 * context of the visible page to report or set device orientation.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using ElsaNor.Controls;
using ElsaNor.Entity;
using ElsaNor.Enum;
using ElsaNor.Extensions;
using ElsaNor.Helper;
using ElsaNor.Interfaces.Services;
using ElsaNor.Resources;
using ElsaNor.Services;
using ElsaNor.Utils;
using ElsaNor.ViewModels;
using Newtonsoft.Json;
using Unity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor
{
    public partial class App : Application
    {
        public static IUnityContainer DependencyContainer;
        public readonly INavigationService _navigationService;
        private readonly IFirebaseService _firebaseService; 
        private ICacheService _cacheService;

        public static int ScreenHeight { get; set; }
        public static int ScreenWidth { get; set; }
        /// <summary>
        /// A square screen, where width equals height, counts as not portrait.
        /// </summary>
        public static bool IsPortrait => ScreenWidth < ScreenHeight;

        public App()
        {
            try
            {
                DependencyContainer = new UnityContainer();
                // Must run before the Resolve calls below, which depend on its registrations.
                App_Start.IOC.Setup(DependencyContainer);
                _firebaseService = DependencyContainer.Resolve<IFirebaseService>();
                _navigationService = DependencyContainer.Resolve<INavigationService>(); 
                JsonConvert.DefaultSettings = () => new JsonSerializerSettings { Error = Logger.LogJsonDeserializeError };
                AppCenter.Start("ios=APP_CENTER_SECRET;", typeof(Analytics), typeof(Crashes));
                _firebaseService.Initialize();
                InitializeComponent();
                // Runs after InitializeComponent because it reads the color resources that the
                // XAML just loaded.
                AddSvgTransfoResources();
                // The factory runs each time the template is applied, so every page gets its own
                // template tree.
                Resources["MainTemplate"] = new ControlTemplate(() => LoadPageTemplate());
                Resources["ModalTemplate"] = new ControlTemplate(() => CreateModalPageTemplate());
                _navigationService.SetNavigationPage(typeof(HomeViewModel));
            }
            catch (Exception ex)
            {
                // Any exception skips the rest of the try block. For example, if
                // InitializeComponent throws, no SVG resources or templates are registered and no
                // page is set, but the error is only reported.
                ErrorReportingService.TrackError(ex);
            }

            // Subscribed outside the try block so the handler is attached even when setup failed.
            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
            {
                if (e.ExceptionObject is Exception ex) 
                    ErrorReportingService.TrackError(ex);
            };
            InitDefaultText();
        }

        protected override async void OnStart()
        {
            ICacheService cacheService = DependencyContainer.Resolve<ICacheService>();
            int appLaunchCount = cacheService.GetObjectFromCache<int>(StorageType.LocalMachine, "ApplicationLaunchCount");
            appLaunchCount++;
            await cacheService.Save(StorageType.LocalMachine, "ApplicationLaunchCount", appLaunchCount);
            string appFullVersion = AppInfo.VersionString;
            // Keeps everything before the last dot, so "2.3.1" becomes "2.3" and the key is
            // "NbLaunchForVersion-2.3". A version string without a dot makes LastIndexOf return
            // -1, and Substring then throws.
            appFullVersion = appFullVersion.Substring(0, appFullVersion.LastIndexOf('.'));
            int appVersionLaunchCount = cacheService.GetObjectFromCache<int>(StorageType.LocalMachine, "NbLaunchForVersion-" + appFullVersion);
            appVersionLaunchCount++;
            await cacheService.Save(StorageType.LocalMachine, "NbLaunchForVersion-" + appFullVersion, appVersionLaunchCount);
        }

        protected override void OnSleep() { }

        protected override void OnResume() {}

        /// <summary>
        ///     Must be launch only once during the whole app
        ///     Allow to use xamarin colors code behind to replace svg colors assigned as : 'fill="#xxxxxx"'  
        /// </summary>
        private void AddSvgTransfoResources()
        {
            // Keys are "SvgFillTo" plus the color's resource key, so a Color named "Primary"
            // yields "SvgFillToPrimary". Top-level resources are read before merged dictionaries,
            // and the ContainsKey checks make the first color found under a key win.
            Dictionary<string, string> replaceColorDictionary = new Dictionary<string, string>();
            foreach (KeyValuePair<string,object> item in Resources)
            {
                object curColor = item.Value;
                if (curColor is Color)
                {
                    string curResourceKey = "SvgFillTo" + item.Key;
                    if(!replaceColorDictionary.ContainsKey(curResourceKey))
                        replaceColorDictionary.Add(curResourceKey, ((Color)curColor).GetHexString());
                }
            }

            foreach (ResourceDictionary ressources in Resources.MergedDictionaries)
            {
                foreach (var item in ressources)
                {
                    object curColor = item.Value;
                    if (curColor is Color)
                    {
                        string curResourceKey = "SvgFillTo" + item.Key;
                        if(!replaceColorDictionary.ContainsKey(curResourceKey))
                            replaceColorDictionary.Add(curResourceKey, ((Color)curColor).GetHexString());
                    }
                }
            }

            // Each generated resource is a pair of regex rules that rewrite any hex fill or stroke
            // attribute to the mapped color. A second call would add the same keys again.
            foreach (KeyValuePair<string,string> item in replaceColorDictionary)
            {
                Resources.Add(item.Key, new Dictionary<string, string> { { "regex:fill=['\"]#[^'\"]*['\"]", $"fill='{ item.Value }'" },
                    { $"regex:stroke=['\"]#[^'\"]*['\"]", $"stroke='{ item.Value }'" }  }); // stroke peut-être pas le bonne resource mais ce nom représente les couleurs de bordure des SVG
            }
        }

        void Handle_SizeChanged(object sender, EventArgs e)
        {
            // Acts only when MainPage is a NavigationPage whose current page is bound to a
            // BaseViewModel. Equal width and height give Portrait.
            BaseViewModel viewModel = (MainPage as NavigationPage)?.CurrentPage?.BindingContext as BaseViewModel;
            if (viewModel != null && sender is VisualElement page)
            {
                viewModel.DeviceOrientation = page.Width > page.Height ? DeviceOrientation.Landscape : DeviceOrientation.Portrait;
            }
        }

        public DeviceOrientationAllowed GetDeviceOrientationAllowed()
        {
            // When modals are open, only the bottom modal, index 0, is checked. If its context is
            // not a PageViewModel, the main page is skipped and the idiom default applies.
            if (NavigationProxy?.ModalStack != null && NavigationProxy.ModalStack.Count > 0)
            {
                if (NavigationProxy.ModalStack[0].BindingContext is PageViewModel viewModelModal)
                    return viewModelModal.OrientationAllowed;
            }
            else if ((MainPage as NavigationPage)?.CurrentPage?.BindingContext is PageViewModel viewModel)
            {
                return viewModel.OrientationAllowed;
            }
            
            return Device.Idiom == TargetIdiom.Phone ? DeviceOrientationAllowed.Portrait : DeviceOrientationAllowed.All;
        }

        public static void InitDefaultText()
        {
            // Runs at the end of the constructor even when setup failed.
            LearnMore.MoreTextDefault = AppResources.BaseLearnMoreText;
            LearnMore.LessTextDefault = AppResources.BaseLearnLessText;
        }
    }
}
