/*
 * Bootstraps the application: it builds a Unity container of single-instance services, API clients
 * and view models, loads settings from an embedded JSON resource into that container, registers
 * the splash and main page routes, and starts a background app-update check. The constructor runs
 * these steps in a fixed order, because each later step registers into or resolves from the
 * container created first. Route setup is kept as a task that OnStart waits on before it reports
 * app start and the first page view to analytics. The update check runs on the thread pool and
 * hands its result to the UI thread only when a main page is showing. A view tree built in code
 * with template bindings supplies a navigation bar, a close button and a busy overlay for modal
 * pages.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using ElsaNor.Abstraction;
using ElsaNor.Core.Abstraction;
using ElsaNor.Core.Abstraction.ViewModel;
using ElsaNor.Core.Constant;
using ElsaNor.Core.Service;
using ElsaNor.Core.Service.Api;
using ElsaNor.Error;
using ElsaNor.I18n;
using ElsaNor.Model;
using ElsaNor.Service;
using ElsaNor.Service.Analytic;
using ElsaNor.Service.Device;
using ElsaNor.Service.Route;
using ElsaNor.Service.Storage;
using ElsaNor.ViewModel;
using ElsaNor.Controls;
using Lanroto.RestClient.Core;
using Lanroto.RestClient.Refit;
using Unity;
using Unity.Injection;
using Unity.Lifetime;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using ElsaNor.Core.ViewModel;
using ElsaNor.ViewModel.User;
using ElsaNor.ViewModel.Tabs;
using ElsaNor.ViewModel.Utilities;
using ElsaNor.ViewModel.Utilities.Popin;
using ElsaNor.ViewModel.Hotel;
using ElsaNor.ViewModel.Login;
using ElsaNor.ViewModel.Signup;
using ElsaNor.Service.Api.Imp;
using Newtonsoft.Json;
using Polly;
using ElsaNor.Validator;
using System.Reflection;
using ElsaNor.ViewModel.Reservation;
using ElsaNor.ViewModel.Archive;
using ElsaNor.ViewModel.InspectorAccount;
using Plugin.Fingerprint.Abstractions;
using Plugin.Fingerprint;
using FFImageLoading.Svg.Forms;

namespace ElsaNor
{
    [XamlFilePath("App.xaml")]
    public partial class App : Application
    {
        #region Proterties
        public IConfiguration _configuration;
        /// <summary>
        /// _bootstrapTask holds the route setup started in the constructor, and OnStart blocks on
        /// it; _updateTask holds the update check, which is started last and never waited on here,
        /// so the constructor can return while it is still running.
        /// </summary>
        public Task _bootstrapTask, _updateTask;
        /// <summary>
        /// Created in InitializeDependencyService; every resolve and registration in this class
        /// goes through this one container, so it must exist before any other constructor step
        /// runs.
        /// </summary>
        public UnityContainer _container;
        #endregion
        /// <summary>
        /// The order matters: XAML resources first, then the container, then configuration, then
        /// routes, then the update check, because each step uses what the earlier ones put in
        /// place.
        /// </summary>
        public App()
        {
            // Loads the resources declared in App.xaml; CreateModalPageTemplate reads font sizes,
            // colours and SVG colour maps from this.Resources by key and casts them, so those keys
            // must be present with those types.
            this.InitializeComponent();
            this.InitializeDependencyService();
            // Blocks the constructor until the configuration is in the container, so anything
            // resolved later can depend on IConfiguration; an exception inside the task surfaces
            // here wrapped in an AggregateException.
            this.InitiliazeConfigurationService().Wait();
            // BootstrapNavigation contains no await, so it runs to completion within this call and
            // returns a finished task; any exception it throws is stored in the task and rethrown
            // when OnStart waits on it.
            this._bootstrapTask = this.BootstrapNavigation();
            // Started after route setup so that the update check resolves its service from a
            // container that already holds every registration.
            this._updateTask = this.UpdateApp();
        }

        #region Private Methods
        /// <summary>
        /// Runs the update check off the UI thread. The task from CheckAppUpdate is awaited before
        /// its Result is read, so reading Result does not block.
        /// </summary>
        private Task UpdateApp()
        {
            return Task.Run(async () =>
            {
                // The service is registered as a single instance, so this resolve returns the same
                // IAppUpdateNavigationService that any other part of the app gets from the
                // container.
                using (Task<UpdateViewModel> checkTask = this._container.Resolve<IAppUpdateNavigationService>().CheckAppUpdate())
                {
                    await checkTask;
                    // The result is applied on the main thread, and only when MainPage is
                    // already a MainPage. While the splash screen is still showing it is skipped.
                    UpdateViewModel updateViewModel = checkTask.Result;
                    // A null result means there is nothing to show, and no work is queued to the
                    // main thread.
                    if (updateViewModel != null)
                      MainThread.BeginInvokeOnMainThread(() =>
                      {
                          if (this.MainPage is MainPage mainPage)
                              mainPage.UpdateViewModel = updateViewModel;
                      });
                }
            });
        }
        /// <summary>
        /// Builds an IConfiguration from a JSON file embedded in the assembly and registers it in
        /// the container. The work runs through Task.Factory.StartNew, but the constructor waits on
        /// it, so it is finished before route setup begins.
        /// </summary>
        private Task InitiliazeConfigurationService()
        {
            return Task.Factory.StartNew(() =>
            {
                // The manifest resource name is the assembly's default namespace followed by the
                // folder path and file name, joined with dots, so moving or renaming the JSON file
                // changes this string.
                using (System.IO.Stream configurationStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ElsaNor.Resources.raw.appsettings.json"))
                {
                    // Build is called inside the using block, so the stream is still open when the
                    // JSON provider reads it; the stream is only disposed after the configuration
                    // has been loaded.
                    IConfigurationRoot configurationRoot = new ConfigurationBuilder()
                                                                .AddJsonStream(configurationStream)
                                                                .Build();
                    // If an IConfiguration is already registered, this root is added under the
                    // ConstantKey.Settings name so that registration is not replaced; otherwise it
                    // becomes the default unnamed IConfiguration.
                    if (this._container.IsRegistered<IConfiguration>())
                        this._container.RegisterInstance<IConfiguration>(ConstantKey.Settings, configurationRoot);
                    else
                        this._container.RegisterInstance<IConfiguration>(configurationRoot);
                }
            });
        }
        /// <summary>
        /// Creates the container and registers every service, API client, validator and view model
        /// by interface. Registration only records the mapping, so no instance is built until
        /// something resolves it, and the order of these lines does not decide the order in which
        /// constructors run.
        /// </summary>
        private void InitializeDependencyService()
        {
            this._container = new UnityContainer();
            // ContainerControlledLifetimeManager makes the container build one instance on first
            // resolve and return that same instance for the container's lifetime; nearly every
            // registration below uses it, so view models keep their state between page visits.
            this._container.RegisterType<IDeviceService, DeviceService>(new ContainerControlledLifetimeManager());

            // Navigation Route
            this._container.RegisterType<IRouteService, RouteService>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IShortCutNavigationService, ShortCutNavigationService>(new ContainerControlledLifetimeManager());

            // Navigation is registered against the generic interface closed over Xamarin.Forms
            // Page, so consumers must resolve INavigationService<Page> exactly, not another type
            // argument.
            this._container.RegisterType<INavigationService<Page>, NavigationService>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<ISignupNavigationService<Page>, SignupNavigationService>(new ContainerControlledLifetimeManager());

            // App Update
            this._container.RegisterType<IAppUpdateNavigationService, AppUpdateNavigationService>(new ContainerControlledLifetimeManager());

            //Multi-language
            this._container.RegisterType<ILocalizeService, LocalizeService>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<ILocaleService, LocaleService>(new ContainerControlledLifetimeManager());

            // Storage
            this._container.RegisterType<IImageUploadCacheService, ImageUploadCacheService>(new ContainerControlledLifetimeManager());

            // Analytic
            this._container.RegisterType<IAnalyticSegmentService, AnalyticSegmentService>(new ContainerControlledLifetimeManager());

            // Rest Service
            this._container.RegisterType<IRequestProvider, RefitRequestProvider>(new ContainerControlledLifetimeManager());
            // One shared settings object: numbers and dates are formatted with the en-US culture
            // whatever the device locale, and properties whose value is null are left out of the
            // JSON that is written.
            this._container.RegisterInstance<IJsonSettingsService>(new JsonSettingsService() { Settings = new JsonSerializerSettings { Culture = new System.Globalization.CultureInfo("en-us"), NullValueHandling = NullValueHandling.Ignore } });
            // A retry policy that handles any Exception: after a failure it waits 1 second and
            // tries again, then waits 5 seconds and tries once more. For example, a call that
            // fails three times is attempted three times over about 6 seconds of waiting before
            // the last exception is passed on.
            this._container.RegisterInstance<IPolicyService>(new PolicyService(
                Policy.Handle<Exception>().WaitAndRetryAsync(new[]
                {
                    TimeSpan.FromSeconds(1),
                    TimeSpan.FromSeconds(5)
                })));

            // API global
            this._container.RegisterType<IAuthenticationService, AuthenticationService>(new ContainerControlledLifetimeManager());
            // Each API client is a single container-owned instance, so every view model that asks
            // for the same interface shares it.
            this._container.RegisterType<ILocaleApi, LocaleApi>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<ISignupApi, SignupApi>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<ICountryApi, CountryApi>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<ITagApi, TagApi>(new ContainerControlledLifetimeManager());

            // API reservation
            this._container.RegisterType<IReservationApi, ReservationApi>(new ContainerControlledLifetimeManager());

            // API hotel
            this._container.RegisterType<IHotelDetailApi, HotelDetailApi>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelFilterApi, HotelFilterApi>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelFileApi, HotelFileApi>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelManageApi, HotelManageApi>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelFavoritesApi, HotelFavoritesApi>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelInspectorApi, HotelInspectorApi>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelProspectionApi, HotelProspectionApi>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelCreationApi, HotelCreationApi>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelFollowUpApi, HotelFollowUpApi>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelVisitApi, HotelVisitApi>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IGuestRequestApi, GuestRequestApi>(new ContainerControlledLifetimeManager());

            // API user
            this._container.RegisterType<IUserProfileApi, UserProfileApi>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IUserSessionApi, UserSessionApi>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IUserNotificationApi, UserNotificationApi>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IUserFavoritesApi, UserFavoritesApi>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IUserAccountApi, UserAccountApi>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IAccountDeletionApi, AccountDeletionApi>(new ContainerControlledLifetimeManager());

            // API inspector
            this._container.RegisterType<IInspectorReportApi, InspectorReportApi>(new ContainerControlledLifetimeManager());

            // API archive
            this._container.RegisterType<IArchiveApi, ArchiveApi>(new ContainerControlledLifetimeManager());

            // Validators
            this._container.RegisterType<IUserProfileValidator, UserProfileValidator>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<ICommonUserProfileValidator, CommonUserProfileValidator>(new ContainerControlledLifetimeManager());

            // View model Shared
            this._container.RegisterType<IPopinViewModel, PopinViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IDeletionAccountViewModel, DeletionAccountViewModel>(new ContainerControlledLifetimeManager());

            // View model signup
            this._container.RegisterType<ICountrySelectionViewModel, CountrySelectionViewModel>(new ContainerControlledLifetimeManager());
            // Signup view models are single instances, so data entered on one visit is still held
            // by the same object if the signup flow is opened again.
            this._container.RegisterType<ISignupViewModel, SignupViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<ISignupCompleteProfileNavigation, SignupCompleteProfileNavigation>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<ISignupCompleteProfileViewModel, SignupCompleteProfileViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<ISignupResultViewModel, SignupResultViewModel>(new ContainerControlledLifetimeManager());

            // View model login
            this._container.RegisterType<IForgottenPasswordViewModel, ForgottenPasswordViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<ILoginViewModel, LoginViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<ILoginResultViewModel, LoginResultViewModel>(new ContainerControlledLifetimeManager());

            // View model user
            this._container.RegisterType<IUserProfilViewModel, UserProfilViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IUserProfilEditViewModel, UserProfilEditViewModel>(new ContainerControlledLifetimeManager());

            // View model
            this._container.RegisterType<IMainViewModel, MainViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IFilterViewModel, FilterViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IMapViewModel, MapViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelTextSearchViewModel, HotelTextSearchViewModel>(new ContainerControlledLifetimeManager());
            // Registered as a ready-made instance rather than a type, so the container never
            // builds a second one; it is given an empty ConcurrentStack, which allows pushes and
            // pops from more than one thread.
            this._container.RegisterInstance<IHotelProposalViewModels>(new HotelProposalViewModels(new ConcurrentStack<IHotelProposalViewModel>()));
            this._container.RegisterType<IFavoritesViewModel, FavoritesViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IMoreViewModel, MoreViewModel>(new ContainerControlledLifetimeManager());

            // hotel

            this._container.RegisterType<IHelperFavoriteService, HelperFavoriteService>(new ContainerControlledLifetimeManager());
            // The hotel detail view model is also resolved directly in BootstrapNavigation and
            // passed to MainPage, so the page and any other consumer share this one instance.
            this._container.RegisterType<IHotelDetailViewModel, HotelDetailViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelDetailIntroductionViewModel, HotelDetailIntroductionViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelDetailRoomViewModel, HotelDetailRoomViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelDetailCulinaryViewModel, HotelDetailCulinaryViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelDetailSpaceViewModel, HotelDetailSpaceViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelDetailOtherViewModel, HotelDetailOtherViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelTrainingViewModel, HotelTrainingViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelReservationPopinViewModel, HotelReservationPopinViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelGuestRequestViewModel, HotelGuestRequestViewModel>(new ContainerControlledLifetimeManager());

            this._container.RegisterType<IHotelManageTabViewModel, HotelManageTabViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelManageSummaryViewModel, HotelManageSummaryViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelManageResidenceViewModel, HotelManageResidenceViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelManageInspectionViewModel, HotelManageInspectionViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelManageCommunicationViewModel, HotelManageCommunicationViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelManageActivityLogViewModel, HotelManageActivityLogViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelManageEventPopinViewModel, HotelManageEventPopinViewModel>(new ContainerControlledLifetimeManager());

            // For inspector

            this._container.RegisterType<IInspectorReportNavigationService, InspectorReportNavigationService>(new ContainerControlledLifetimeManager());

            // User-Hotel Favorite

            this._container.RegisterType<IUserFavoriteNavigationService, UserFavoriteNavigationService>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IUserFavoriteViewModel, UserFavoriteViewModel>(new ContainerControlledLifetimeManager());

            // Hotel prospection filter
            this._container.RegisterType<IHotelProspectionFilterNavigationService, HotelProspectionFilterNavigationService>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IHotelProspectionFilterViewModel, HotelProspectionFilterViewModel>(new ContainerControlledLifetimeManager());

            // Reservation
            this._container.RegisterType<IReservationNavigationService, ReservationNavigationService>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IReservationRequestViewModel, ReservationRequestViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IReservationRequestResultViewModel, ReservationRequestResultViewModel>(new ContainerControlledLifetimeManager());

            // Guest request
            this._container.RegisterType<IGuestRequestNavigationService, GuestRequestNavigationService>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IGuestRequestViewModel, GuestRequestViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IGuestRequestRecapViewModel, GuestRequestRecapViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IGuestRequestResultViewModel, GuestRequestResultViewModel>(new ContainerControlledLifetimeManager());

            // Archive
            this._container.RegisterType<IArchiveViewModel, ArchiveViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IArchiveCategoryViewModel, ArchiveCategoryViewModel>(new ContainerControlledLifetimeManager());
            this._container.RegisterType<IArchiveDetailViewModel, ArchiveDetailViewModel>(new ContainerControlledLifetimeManager());

            // Registered as an existing instance, so the container hands out this object on every
            // resolve.
            this._container.RegisterInstance<ICrossPlatformService>(new CrossPlatformService()).AsSingleton();
        }
        /// <summary>
        /// Registers the splash and main page routes and sets the main page as the target. The two
        /// view models are resolved once here and captured by the route lambda, so each time
        /// GoToMainPage runs it builds a new MainPage around the same two view model instances.
        /// </summary>
        private async Task BootstrapNavigation()
        {
            // Resolving here creates both view models, with all their dependencies, on the
            // constructor's thread before any page is shown.
            IHotelDetailViewModel hotelDetailViewModel = this._container.Resolve<IHotelDetailViewModel>();
            IMainViewModel mainViewModel = this._container.Resolve<IMainViewModel>();

            // The route handlers replace Application.MainPage directly; the parameter v is ignored
            // by both lambdas.
            this._container.Resolve<IRouteService>().Add(Navigation.GoToSplashScreen, v => this.MainPage = new SplashScreenPage(), true);
            // MainPage is constructed again on every navigation to this route, so page-level state
            // lives in the shared view models and not in the page.
            this._container.Resolve<IRouteService>().Add(Navigation.GoToMainPage, v => this.MainPage = new MainPage(mainViewModel, hotelDetailViewModel), true);
            this._container.Resolve<IRouteService>().AreLocateByUniqueCode = true;
            // The target is built from the same route string passed to Add above, so both must
            // stay identical for the target to match the registered route.
            this._container.Resolve<IRouteService>().TargetPage = new Uri(Navigation.GoToMainPage, UriKind.Relative);
        }
        #endregion

        #region Templates
        /// <summary>
        /// Builds the modal layout in code: a full-size transparent AbsoluteLayout holding the
        /// navigation bar and content, a close icon, a translucent busy frame and a centred busy
        /// logo with spinner. The TemplateBinding paths resolve against the page that uses the
        /// template, so that page needs a Title, a Content and a BindingContext with the properties
        /// named below.
        /// </summary>
        private View CreateModalPageTemplate()
        {
            AbsoluteLayout rootLayout = new AbsoluteLayout { BackgroundColor = Color.Transparent };

            // Navigation bar and page content
            StackLayout pageLayout = new StackLayout { BackgroundColor = Color.Transparent };
            // With AbsoluteLayoutFlags.All, the rectangle 0, 0, 1, 1 is read as proportions of the
            // parent, so the page layout fills the whole root.
            AbsoluteLayout.SetLayoutFlags(pageLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(pageLayout, new Rectangle(0, 0, 1, 1));

            NavigationBar navigationBar = new NavigationBar();
            // Thickness takes left, top, right, bottom, so the bar has 13 units of padding on
            // every side except 27 on the right.
            navigationBar.SetValue(Layout.PaddingProperty, new Thickness(13, 13, 27, 13));
            navigationBar.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
            navigationBar.SetValue(VisualElement.BackgroundColorProperty, Color.Transparent);
            navigationBar.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            // Each BindingContext path reads a property of the templated page's view model; a
            // missing property leaves the bound value at its default without failing the layout.
            navigationBar.SetBinding(NavigationBar.ShowNavigationProperty, new TemplateBinding("BindingContext.ShowNavigation"));
            navigationBar.SetValue(NavigationBar.BackIconSizeProperty, new Size(24, -1));
            navigationBar.SetBinding(NavigationBar.BackIconReplacementProperty, new TemplateBinding("BindingContext.NavigationIconReplacement"));
            navigationBar.SetValue(NavigationBar.BackIconSourceProperty, "resource://ElsaNor.Resources.svg.arrow_left.svg");
            // The back button and the close icon bind to the same CloseModalNavigationCommand, so
            // both close the modal the same way.
            navigationBar.SetBinding(NavigationBar.BackCommandProperty, new TemplateBinding("BindingContext.CloseModalNavigationCommand"));
            navigationBar.SetBinding(NavigationBar.TitleProperty, new TemplateBinding("Title"));
            // Direct indexer access: the key must exist in the application resources and hold a
            // double, or the cast fails when the template is built.
            navigationBar.FontSize = (double)this.Resources["FontSizeSmall"];
            navigationBar.SetBinding(NavigationBar.TitleColorProperty, new TemplateBinding("BindingContext.NavigationColor"));
            pageLayout.Children.Add(navigationBar);

            ContentPresenter contentPresenter = new ContentPresenter { BackgroundColor = Color.Transparent };
            // The presenter shows the templated page's own Content, and FillAndExpand lets it take
            // all vertical space left under the navigation bar.
            contentPresenter.SetBinding(ContentPresenter.ContentProperty, new TemplateBinding("Content"));
            contentPresenter.VerticalOptions = LayoutOptions.FillAndExpand;
            pageLayout.Children.Add(contentPresenter);
            rootLayout.Children.Add(pageLayout);

            // Close button, shown when the page has no title
            SvgCachedImage closeImage = new SvgCachedImage();
            AbsoluteLayout.SetLayoutFlags(closeImage, AbsoluteLayoutFlags.None);
            // With no proportional flags, the rectangle is in device-independent units: a 40 by 40
            // icon placed 24 units from the top-left corner, drawn over the navigation bar.
            AbsoluteLayout.SetLayoutBounds(closeImage, new Rectangle(24, 24, 40, 40));
            closeImage.ReplaceStringMap = (Dictionary<string, string>)this.Resources["SvgFillToColorGrey"];
            closeImage.Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://ElsaNor.Resources.svg.close.svg");
            closeImage.IsVisible = false;
            // The icon starts hidden and the trigger only turns it visible while the page Title
            // equals the empty string; when the Title changes away from that value the trigger's
            // setter is undone and the icon hides again.
            DataTrigger closeImageTrigger = new DataTrigger(typeof(SvgCachedImage)) { Binding = new TemplateBinding("Title"), Value = "" };
            closeImageTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            closeImage.Triggers.Add(closeImageTrigger);
            TapGestureRecognizer closeTapGesture = new TapGestureRecognizer();
            closeTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.CloseModalNavigationCommand"));
            closeImage.GestureRecognizers.Add(closeTapGesture);
            rootLayout.Children.Add(closeImage);

            // Busy overlay
            Frame busyFrame = new Frame();
            AbsoluteLayout.SetLayoutFlags(busyFrame, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(busyFrame, new Rectangle(0, 0, 1, 1));
            // The white frame covers the whole page at 85 percent opacity while the view model's
            // IsBusy matches True, hiding the content behind it.
            busyFrame.Opacity = 0.85;
            busyFrame.HasShadow = false;
            busyFrame.BackgroundColor = (Color)this.Resources["ColorWhite"];
            busyFrame.IsVisible = false;
            // The busy frame, the logo stack and the spinner each carry their own trigger on the
            // same IsBusy binding, so all three appear and disappear together.
            DataTrigger busyFrameTrigger = new DataTrigger(typeof(Frame)) { Binding = new TemplateBinding("BindingContext.IsBusy"), Value = "True" };
            busyFrameTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            busyFrame.Triggers.Add(busyFrameTrigger);
            rootLayout.Children.Add(busyFrame);

            StackLayout busyLayout = new StackLayout { Spacing = 50, IsVisible = false };
            AbsoluteLayout.SetLayoutFlags(busyLayout, AbsoluteLayoutFlags.PositionProportional);
            // PositionProportional with 0.5, 0.5 and AutoSize centres the stack in the root at its
            // natural size, with 50 units between the logo and the spinner.
            AbsoluteLayout.SetLayoutBounds(busyLayout, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            DataTrigger busyLayoutTrigger = new DataTrigger(typeof(StackLayout)) { Binding = new TemplateBinding("BindingContext.IsBusy"), Value = "True" };
            busyLayoutTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            busyLayout.Triggers.Add(busyLayoutTrigger);

            SvgCachedImage logoImage = new SvgCachedImage
            {
                WidthRequest = 100,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            logoImage.ReplaceStringMap = (Dictionary<string, string>)this.Resources["SvgFillToColorPrimary"];
            logoImage.Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://ElsaNor.Resources.svg.logo.svg");
            busyLayout.Children.Add(logoImage);

            ActivityIndicator busyIndicator = new ActivityIndicator();
            busyIndicator.Color = (Color)this.Resources["ColorPrimary"];
            // The spinner is stopped and disabled by default, so it does not animate while hidden;
            // the trigger starts and enables it only during busy state.
            busyIndicator.IsRunning = false;
            busyIndicator.IsEnabled = false;
            DataTrigger busyIndicatorTrigger = new DataTrigger(typeof(ActivityIndicator)) { Binding = new TemplateBinding("BindingContext.IsBusy"), Value = "True" };
            busyIndicatorTrigger.Setters.Add(new Setter { Property = ActivityIndicator.IsRunningProperty, Value = true });
            busyIndicatorTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = true });
            busyIndicator.Triggers.Add(busyIndicatorTrigger);
            busyLayout.Children.Add(busyIndicator);
            rootLayout.Children.Add(busyLayout);

            // The caller receives only the root layout; every child view is reachable through its
            // Children.
            return rootLayout;
        }
        #endregion

        #region Event's Handler
        /// <summary>
        /// Waiting here guarantees the routes and target page are registered before analytics
        /// records the start; if route setup threw, the exception is rethrown at this point.
        /// </summary>
        protected override void OnStart()
        {
            this._bootstrapTask.Wait();

            IAnalyticSegmentService analyticSegmentService = this._container.Resolve<IAnalyticSegmentService>();
            analyticSegmentService.OnAppStart();
            // nameof evaluates to the member name, so the view reported is always the literal
            // string MainPage, whatever page is currently set.
            analyticSegmentService.OnViewPage(nameof(this.MainPage));
        }
        /// <summary>
        /// Sleep and resume do nothing here, so leaving and re-entering the app triggers no
        /// analytics call or route change from this class.
        /// </summary>
        protected override void OnSleep() { }
        protected override void OnResume() { }
        #endregion Event's Handler

    }
}
