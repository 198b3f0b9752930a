/*
 * Sets up the application at launch and builds in code a shared page template that any page can
 * use. The constructor registers a crash-report attachment callback and loads translations before
 * the XAML is initialized. OnStart chooses the first page from the stored user and the build
 * settings, then subscribes to session expiry, which sends the app back to login or agency entry.
 * LoadPageTemplate stacks a navigation bar, a content area and a tab bar, and binds each piece
 * through TemplateBinding to the templated page's BindingContext. Properties such as IsBusy,
 * NoConnection, ShowDialog and Interstitial on that context therefore decide which overlays
 * appear.
 */
using ElsaNor.Controls;
using ElsaNor.Controls.Main;
using ElsaNor.Enums;
using ElsaNor.Helper;
using ElsaNor.Interfaces;
using ElsaNor.Messaging;
using ElsaNor.Messaging.Events;
using ElsaNor.Model.ConfigurationModel;
using ElsaNor.Resx;
using ElsaNor.Services.Interfaces;
using ElsaNor.Views.Helper;
using ElsaNor.Views.Login;
using ElsaNor.Views.Main;
using ElsaNor.Views.Main.Contact;
using ElsaNor.Views.Main.ContactDetail;
using ElsaNor.Views.Main.Filter;
using ElsaNor.Views.Main.Hotel;
using ElsaNor.Views.Main.Invite;
using ElsaNor.Views.Main.Map;
using ElsaNor.Views.Main.RequestItem;
using ElsaNor.Views.Main.Sync;
using ElsaNor.Views.Wizard;
using ElsaNor.Views.Shared;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElsaNor.DependencyInjection;
using ElsaNor.Views;
using ElsaNor.ViewModels.Base;
using System.Collections.Generic;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using Microsoft.AppCenter.Crashes;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Application = Xamarin.Forms.Application;
namespace ElsaNor
{
    public partial class App : Application
    {
        /// <summary>
        /// Crash attachments and translations are configured before InitializeComponent parses the
        /// XAML resources, so both are ready by then. ConfigureTranslation blocks on the settings
        /// service while the constructor runs.
        /// </summary>
        public App()
        {
            ConfigureCrashes();
            ConfigureTranslation();
            InitializeComponent();

        }

        /// <summary>
        /// Picks the first page in priority order: a stored user goes to MainTabBarPage. With no
        /// user, a build that is both configured and initialized goes to LoginPage. Anything else
        /// goes to AgencyIdPage, so a configured build whose IsInitialized is false still lands on
        /// AgencyIdPage. Nothing here is awaited; GetCurrentUser is read through Result and blocks
        /// the caller.
        /// </summary>
        private async Task ConfigureStartup()
        {
            // The service comes from the scope named "FirstStart", which is separate from the
            // "App" scope used by the other methods.
            var scope = Locator.Shared.GetScope("FirstStart");
            var settingsService = scope.Resolve<ISettingsService>();
            var user = settingsService.GetCurrentUser().Result;

            // The dark status bar is applied before any page is assigned, whichever branch is
            // taken.
            DarkStatusBar();

            if (user != null)
            {
                MainPage = new MainTabBarPage();
            }
            else if (settingsService.IsConfiguredInBuild && settingsService.IsInitialized)
            {
                MainPage = new LoginPage();
            }
            else
            {
                MainPage = new AgencyIdPage();
            }

        }

        /// <summary>
        /// Every crash report gets a single text attachment holding its stack trace. The attachment
        /// name is built from the error's date plus only the millisecond part of its time, so two
        /// errors on the same day get the same name whenever their millisecond values match.
        /// </summary>
        public void ConfigureCrashes()
        {
            Crashes.GetErrorAttachments =
                (ErrorReport report) =>
                    new ErrorAttachmentLog[] {
                                ErrorAttachmentLog.AttachmentWithText(
                                                            $"Detailed error message {report.StackTrace}",
                                                                $"{report.AppErrorTime.Date}_Log{report.AppErrorTime.Millisecond}")
                    };
        }

        /// <summary>
        /// The page is set before the subscription is made. The subscription key
        /// "SessionExpiredHandler" matches the one removed in OnSessionExpired, which leaves at
        /// most one active handler for this instance. Because the method is async void, exceptions
        /// are not returned to any caller.
        /// </summary>
        protected override async void OnStart()
        {
            await this.ConfigureStartup();
            Messenger.Shared.Subscribe<SessionExpiredMessage>(this, "SessionExpiredHandler", OnSessionExpired);
        }

        /// <summary>
        /// Startup is repeated only if no page exists yet. The session-expiry subscription is not
        /// renewed here, so it only comes back when OnStart runs again.
        /// </summary>
        protected override async void OnResume()
        {
            if (MainPage == null)
            {
                await this.ConfigureStartup();
            }
        }

        ///
        /// TRANSLATIONS
        /// 
        public void ConfigureTranslation()
        {
            var settingsService = Locator.Shared.GetScope("ConfigureTranslation").Resolve<ISettingsService>();
            // Language configurations are read synchronously through Result and handed to
            // Translation.Configure together with the flag true.
            List<Language> languageConfigs = settingsService.GetLanguageConfigs().Result;
            Translation.Configure(languageConfigs, true);
        }

        ///
        /// STATUS BAR
        /// 
        public void DarkStatusBar()
        {
            // The platform implementation is resolved on every call through DependencyService, not
            // cached. LightStatusBar below works the same way.
            DependencyService.Get<IStatusBarThemeService>().Dark();
        }

        public void LightStatusBar()
        {
            DependencyService.Get<IStatusBarThemeService>().Light();
        }

        ///
        /// DEVICE INFO 
        /// 
        public async Task<DeviceInfo> GetDeviceInfo()
        {
            // Uses the "App" scope. Each IDeviceInfo field resolves the platform service
            // separately, and the push token comes straight from settings.
            var settingsService = Locator.Shared.GetScope("App").Resolve<ISettingsService>();
            var currentUser = await settingsService.GetCurrentUser();

            var info = new DeviceInfo()
            {
                Vendor = DependencyService.Get<IDeviceInfo>().GetVendor(),
                Model = DependencyService.Get<IDeviceInfo>().GetModel(),
                Version = DependencyService.Get<IDeviceInfo>().GetVersion(),
                Platform = DependencyService.Get<IDeviceInfo>().GetPlatform(),
                DeviceToken = settingsService.PushNotificationDeviceToken,

            };

            // When no user is stored, UserAccountId keeps its default value.
            if (currentUser != null)
            {
                info.UserAccountId = currentUser.Id;
            }

            return info;
        }

        /// <summary>
        /// Unsubscribes first, so later expiry messages are ignored until OnStart subscribes again.
        /// Unlike startup, only IsConfiguredInBuild is checked here, not IsInitialized or the
        /// stored user. An expired session therefore never returns to MainTabBarPage.
        /// </summary>
        public void OnSessionExpired(SessionExpiredMessage message)
        {
            Messenger.Shared.Unsubscribe(this, "SessionExpiredHandler");

            var settingsService = Locator.Shared.GetScope("App").Resolve<ISettingsService>();

            if (settingsService.IsConfiguredInBuild == true)
            {
                MainPage = new LoginPage();
            }
            else
            {
                MainPage = new AgencyIdPage();
            }
        }

        ///
        /// PAGE TEMPLATE
        /// 
        internal View LoadPageTemplate()
        {
            // The root stacks the navigation bar, the content area and the tab bar vertically, and
            // takes its background from the templated page's BackgroundColor.
            var root = new StackLayout();
            root.SizeChanged += Handle_SizeChanged;
            root.SetBinding(VisualElement.BackgroundColorProperty, new TemplateBinding("BackgroundColor"));

            var navigationBar = new NavigationBar
            {
                Padding = new Thickness(13, 0),
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent,
            };
            // All navigation bar values except icon size, icon source and font size come from the
            // view model: whether it is shown, the back icon replacement, the back command, the
            // title and its colour.
            navigationBar.SetBinding(NavigationBar.ShowNavigationProperty, new TemplateBinding("BindingContext.ShowNavigation"));
            navigationBar.SetValue(NavigationBar.BackIconSizeProperty, new Size(24, -1));
            navigationBar.SetBinding(NavigationBar.BackIconReplacementProperty, new TemplateBinding("BindingContext.NavigationIconReplacement"));
            navigationBar.SetValue(NavigationBar.BackIconSourceProperty, "resource://ElsaNor.Resources.svg.arrow_left.svg");
            navigationBar.SetBinding(NavigationBar.BackCommandProperty, new TemplateBinding("BindingContext.GoBackNavigationCommand"));
            navigationBar.SetBinding(NavigationBar.TitleProperty, new TemplateBinding("BindingContext.PageTitle"));
            // The resource casts throw if FontSizeSmall or the colour and map keys used below are
            // missing or of another type.
            navigationBar.FontSize = (double)Resources["FontSizeSmall"];
            navigationBar.SetBinding(NavigationBar.TitleColorProperty, new TemplateBinding("BindingContext.NavigationColor"));
            root.Children.Add(navigationBar);

            // The content area fills the space between the navigation bar and the tab bar.
            // Children are added in this order, and later children draw over earlier ones: page
            // content, busy overlay, busy indicator, offline banner, interstitial, dialog.
            var contentLayout = new AbsoluteLayout { VerticalOptions = LayoutOptions.FillAndExpand };

            var contentPresenter = new ContentPresenter();
            AbsoluteLayout.SetLayoutFlags(contentPresenter, AbsoluteLayoutFlags.All);
            // With AbsoluteLayoutFlags.All, the bounds (0, 0, 1, 1) are proportions and make the
            // element cover the whole area.
            AbsoluteLayout.SetLayoutBounds(contentPresenter, new Rectangle(0, 0, 1, 1));
            contentPresenter.SetBinding(ContentPresenter.ContentProperty, new TemplateBinding("Content"));
            contentLayout.Children.Add(contentPresenter);

            // A white frame starts hidden and is shown while IsBusy matches "True". Its opacity is
            // bound to OverlayOpacity, so the page behind can stay partly visible.
            var overlay = new Frame();
            AbsoluteLayout.SetLayoutFlags(overlay, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(overlay, new Rectangle(0, 0, 1, 1));
            overlay.SetBinding(VisualElement.OpacityProperty, new TemplateBinding("BindingContext.OverlayOpacity"));
            overlay.BackgroundColor = (Color)Resources["ColorWhite"];
            overlay.IsVisible = false;
            overlay.Triggers.Add(CreateVisibilityTrigger(typeof(Frame), "BindingContext.IsBusy", "True", true));
            contentLayout.Children.Add(overlay);

            var busyLayout = new StackLayout
            {
                Spacing = 50,
                IsVisible = false,
            };
            // Centered at proportional position (0.5, 0.5), with width and height taken from the
            // logo and indicator inside.
            AbsoluteLayout.SetLayoutFlags(busyLayout, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(busyLayout, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            busyLayout.Triggers.Add(CreateVisibilityTrigger(typeof(StackLayout), "BindingContext.IsBusy", "True", true));

            var logo = new SvgCachedImage
            {
                WidthRequest = 100,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            logo.ReplaceStringMap = (Dictionary<string, string>)Resources["SvgFillToColorPrimary"];
            logo.Source = ResourceImage("resource://ElsaNor.Resources.svg.logo.svg");
            busyLayout.Children.Add(logo);

            var activityIndicator = new ActivityIndicator();
            activityIndicator.Color = (Color)Resources["ColorPrimary"];
            // The indicator stays idle until the trigger below sets both IsRunning and IsEnabled
            // to true while IsBusy matches "True". Both revert when the condition ends.
            activityIndicator.IsRunning = false;
            activityIndicator.IsEnabled = false;
            var busyTrigger = new DataTrigger(typeof(ActivityIndicator))
            {
                Binding = new TemplateBinding("BindingContext.IsBusy"),
                Value = "True",
            };
            busyTrigger.Setters.Add(new Setter { Property = ActivityIndicator.IsRunningProperty, Value = true });
            busyTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = true });
            activityIndicator.Triggers.Add(busyTrigger);
            busyLayout.Children.Add(activityIndicator);
            contentLayout.Children.Add(busyLayout);

            var noConnectionLayout = new StackLayout();
            // With proportional position and width, the bounds (0, 1, 1, AutoSize) pin the banner
            // to the bottom edge at full width and its natural height.
            AbsoluteLayout.SetLayoutFlags(noConnectionLayout, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(noConnectionLayout, new Rectangle(0, 1, 1, AbsoluteLayout.AutoSize));
            noConnectionLayout.IsVisible = false;
            noConnectionLayout.BackgroundColor = (Color)Resources["ColorTabBar"];
            noConnectionLayout.Spacing = 10;
            // The banner appears while NoConnection matches the string "true", and shows a title
            // and a detail text taken from the view model.
            noConnectionLayout.Triggers.Add(CreateVisibilityTrigger(typeof(StackLayout), "BindingContext.NoConnection", "true", true));

            var noConnectionSeparator = new BoxView { HeightRequest = 1 };
            noConnectionSeparator.Color = (Color)Resources["ColorLightGrey"];
            noConnectionLayout.Children.Add(noConnectionSeparator);

            var noConnectionTitle = new Label();
            noConnectionTitle.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.NoConnectionTitleText"));
            noConnectionTitle.TextColor = Color.Red;
            noConnectionTitle.Margin = new Thickness(20, 0, 20, 0);
            noConnectionLayout.Children.Add(noConnectionTitle);

            var noConnectionDetail = new StackLayout
            {
                Padding = new Thickness(20, 0, 20, 10),
                Orientation = StackOrientation.Horizontal,
            };
            var noConnectionText = new Label();
            noConnectionText.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.NoConnectionText"));
            noConnectionDetail.Children.Add(noConnectionText);

            var syncIcon = new SvgCachedImage
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 24,
                WidthRequest = 24,
            };
            syncIcon.ReplaceStringMap = (Dictionary<string, string>)Resources["SvgFillToColorSecondary"];
            syncIcon.Source = ResourceImage("resource://ElsaNor.Resources.svg.sync.svg");
            noConnectionDetail.Children.Add(syncIcon);
            noConnectionLayout.Children.Add(noConnectionDetail);
            contentLayout.Children.Add(noConnectionLayout);

            var interstitialGrid = new Grid();
            AbsoluteLayout.SetLayoutFlags(interstitialGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(interstitialGrid, new Rectangle(0, 0, 1, 1));
            interstitialGrid.BackgroundColor = (Color)Resources["ColorWhite"];
            interstitialGrid.IsVisible = false;

            // The interstitial is shown only when both conditions hold. Interstitial, passed
            // through NotNullBoolConverter, must give true, and ShowDialog must be true. Either
            // one failing keeps it hidden.
            var interstitialTrigger = new MultiTrigger(typeof(Grid));
            interstitialTrigger.Conditions.Add(new BindingCondition
            {
                Binding = new TemplateBinding("BindingContext.Interstitial", converter: (IValueConverter)Resources["NotNullBoolConverter"]),
                Value = "true",
            });
            interstitialTrigger.Conditions.Add(new BindingCondition
            {
                Binding = new TemplateBinding("BindingContext.ShowDialog"),
                Value = "true",
            });
            interstitialTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            interstitialGrid.Triggers.Add(interstitialTrigger);

            // Makes a 24 by 24 cell at the top left for the close icon. The star row and column
            // give the image the rest of the space.
            interstitialGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24) });
            interstitialGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            interstitialGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(24) });
            interstitialGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var closeIcon = new SvgCachedImage();
            Grid.SetRow(closeIcon, 0);
            Grid.SetColumn(closeIcon, 0);
            closeIcon.ReplaceStringMap = (Dictionary<string, string>)Resources["SvgFillToColorGrey"];
            closeIcon.Source = ResourceImage("resource://ElsaNor.Resources.svg.close.svg");
            var closeTap = new TapGestureRecognizer();
            closeTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.CloseInterstitialCommand"));
            closeIcon.GestureRecognizers.Add(closeTap);
            interstitialGrid.Children.Add(closeIcon);

            var interstitialImage = new CachedImage();
            Grid.SetRow(interstitialImage, 1);
            Grid.SetColumn(interstitialImage, 0);
            // The image sits in the second row and spans both columns, so it is not narrowed by
            // the 24-unit close column.
            Grid.SetColumnSpan(interstitialImage, 2);
            interstitialImage.Aspect = Aspect.AspectFit;
            interstitialImage.SetBinding(CachedImage.SourceProperty, new TemplateBinding("BindingContext.Interstitial.ImageUrl"));
            var interstitialTap = new TapGestureRecognizer();
            // Tapping the image runs the interstitial's own InterstitialCommand. The close icon
            // instead runs CloseInterstitialCommand on the page's view model.
            interstitialTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.Interstitial.InterstitialCommand"));
            interstitialImage.GestureRecognizers.Add(interstitialTap);
            interstitialGrid.Children.Add(interstitialImage);
            contentLayout.Children.Add(interstitialGrid);

            var dialogLayout = new StackLayout();
            AbsoluteLayout.SetLayoutFlags(dialogLayout, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(dialogLayout, new Rectangle(0, 1, 1, AbsoluteLayout.AutoSize));
            // The dialog's visibility is bound directly to ShowDialog. The CustomDialog inside
            // takes the view model's Dialog object as its BindingContext.
            dialogLayout.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("BindingContext.ShowDialog"));
            var dialog = new CustomDialog();
            dialog.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding("BindingContext.Dialog"));
            dialogLayout.Children.Add(dialog);
            contentLayout.Children.Add(dialogLayout);

            root.Children.Add(contentLayout);

            var tabBarLayout = new StackLayout();
            tabBarLayout.BackgroundColor = (Color)Resources["ColorTabBar"];
            // The tab bar is visible by default and is hidden only while SelectedTabbedBarItem
            // matches "NoTabbedBar".
            tabBarLayout.Triggers.Add(CreateVisibilityTrigger(typeof(StackLayout), "BindingContext.SelectedTabbedBarItem", "NoTabbedBar", false));

            var tabBarSeparator = new BoxView { HeightRequest = 1 };
            tabBarSeparator.Color = (Color)Resources["ColorLightGrey"];
            tabBarLayout.Children.Add(tabBarSeparator);

            var tabbedBar = new TabbedBar { Margin = new Thickness(0, 5) };
            // TabbedBar binds to the whole view model, not to a sub-object, so it reads tab state
            // straight from the page's context.
            tabbedBar.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding("BindingContext"));
            tabBarLayout.Children.Add(tabbedBar);

            root.Children.Add(tabBarLayout);

            return root;
        }

        /// <summary>
        /// Builds a trigger that sets IsVisible to isVisible while the templated binding at path
        /// matches value. When the match ends, Xamarin.Forms reverts the setter and the element
        /// goes back to its own IsVisible value. All callers therefore set the opposite default on
        /// the element themselves.
        /// </summary>
        private static DataTrigger CreateVisibilityTrigger(Type targetType, string path, string value, bool isVisible)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = new TemplateBinding(path),
                Value = value,
            };
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = isVisible });
            return trigger;
        }

        /// <summary>
        /// Turns a resource URI string into an ImageSource with FFImageLoading's converter, the
        /// same parsing a string Source gets in XAML.
        /// </summary>
        private static ImageSource ResourceImage(string source)
        {
            return (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(source);
        }

    }
}
