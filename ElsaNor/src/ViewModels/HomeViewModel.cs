/*
 * Drives the app's home screen. InitializeAsync runs the whole load: on the first run it sets the
 * background image, checks the store version, refreshes the user and loads the magazine in
 * parallel, and may queue permission and review prompts; on later runs it only refreshes the user
 * and the magazine. Every run then loads the slider and CMS push content and the civility and
 * country lists. Slider and CMS taps become deep-link navigations through PushTo called by
 * reflection. The Multilingual region re-raises resource-backed text properties after a language
 * change.
 */
using MvvmHelpers;
using ElsaNor.Enum;
using ElsaNor.Extensions;
using ElsaNor.Implementations.Services;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Account;
using ElsaNor.Models.Content;
using ElsaNor.Models.Magazine;
using ElsaNor.Resources;
using ElsaNor.Utils;
using ElsaNor.ViewParameters;
using ElsaNor.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Unity;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    /// <summary>
    /// Home page view model. The only state kept between runs is IsInitialized, the loaded content
    /// collections, the home-screen image paths and the two store-version flags.
    /// </summary>
    public class HomeViewModel : PageViewModel
    {
        private readonly IPushContentService _pushContentService = null;
        private readonly IMagazineService _magazineService = null;
        private readonly ICacheService _cacheService = null;
        private readonly ICivilityService _civilityService = null;
        private readonly ICountryService _countryService = null;
        private readonly IHomeScreenService _homeScreenService;
        /// <summary>
        /// Not readonly and not set by the constructor: LoadStoreVersionInfos fills it from
        /// DependencyService on first use.
        /// </summary>
        private IUpdateService _updateService = null;
        private readonly IReviewService _reviewService = null;

        /// <summary>
        /// Typed as object because, besides the slider items, LoadPushContent can put a mapped stay
        /// object at index 0.
        /// </summary>
        private IEnumerable<object> _contentSlider = null;
        public IEnumerable<object> ContentSlider
        {
            get => _contentSlider;
            set
            {
                _contentSlider = value;
                OnPropertyChanged(nameof(ContentSlider));
            }
        }

        private ICollection<HomePushContent> _contentCMS = null;
        public ICollection<HomePushContent> ContentCMS { get => _contentCMS; set => SetProperty(ref _contentCMS, value); }

        private MagazineHomeViewModel _magazineHomeViewModel = null;
        public MagazineHomeViewModel MagazineHomeViewModel { get => _magazineHomeViewModel; set => SetProperty(ref _magazineHomeViewModel, value); }

        /// <summary>
        /// True only when User is not null and IsUserStandard returns true. A null user gives
        /// false, not null.
        /// </summary>
        public bool IsBespokeShown { get => User?.IsUserStandard() == true; }

        public HomeSliderPushContent SelectedPushItem { get; set; }
        public ICommand ContentSliderTappedCommand { get; private set; }
        public ICommand ContentCMSTappedCommand { get; private set; }

        private int _sliderPosition = 0;
        public int SliderPosition
        {
            get { return _sliderPosition; }
            set { _sliderPosition = value; OnPropertyChanged("SliderPosition"); }
        }

        public ICommand LaunchInspireMeSearch { get; private set; }
        public ICommand LaunchTextSearch { get; private set; }
        public ICommand LaunchDestinationsMeSearch { get; private set; }
        public ICommand LaunchGeoLocationSearch { get; private set; }

        /// <summary>
        /// Both setters also raise HomeScreen, because that property is computed from these two and
        /// has no field of its own.
        /// </summary>
        private string _tabletHomeScreen;
        public string TabletHomeScreen
        {
            get => _tabletHomeScreen;
            set
            {
                _tabletHomeScreen = value;
                OnPropertyChanged(nameof(TabletHomeScreen));
                OnPropertyChanged(nameof(HomeScreen));
            }
        }

        private string _phoneHomeScreen;
        public string PhoneHomeScreen
        {
            get => _phoneHomeScreen;
            set
            {
                _phoneHomeScreen = value;
                OnPropertyChanged(nameof(PhoneHomeScreen));
                OnPropertyChanged(nameof(HomeScreen));
            }
        }

        /// <summary>
        /// Chooses the phone image on phones and the tablet image on every other idiom, such as
        /// tablet or desktop.
        /// </summary>
        public string HomeScreen => Device.Idiom == TargetIdiom.Phone ? PhoneHomeScreen : TabletHomeScreen;

        public ICommand BespokeOpenCommand { get; set; }
        public ICommand GoToVillasPageCommand { get; set; }

        /// <summary>
        /// Both flags start false and change only in LoadStoreVersionInfos, which leaves them as
        /// they are when the store returns no version.
        /// </summary>
        private bool _majorAvailable = false;
        private bool _minorAvailable = false;
        private Uri _urlStore = new Uri("https://www.hotel-collection.example");

        /// <summary>
        /// Two possible values. When HideVillas and HideGiftAndInspiration are both false, the
        /// basis is 0.33; if either one is true, it is 0.5. The value is re-raised from
        /// ChangeMultilingualProperties.
        /// </summary>
        public FlexBasis HomeButtonFlexLayoutBasis
        {
            get
            {
                if (!HideVillas && !HideGiftAndInspiration)
                {
                    return new FlexBasis(0.33f, true);
                }

                return new FlexBasis(0.5f, true);
            }
        }

        /// <summary>
        /// Sets the page flags, stores the services and builds every command. The search commands
        /// differ only in their params and target: the text search passes an extra true to
        /// SearchPageParams, the destinations search does not, and the inspire-me search uses the
        /// Experiences type.
        /// </summary>
        public HomeViewModel(INavigationService navigationService, IPushContentService pushContentService, IMagazineService magazineService, IConfigurationService configurationService, IUserService userService, ICivilityService civilityService, ICountryService countryService, ICacheService cacheService, IReviewService reviewService, IHomeScreenService homeScreenService)
            : base(navigationService, configurationService, userService)
        {
            ForceInitEachTime = true;
            IsBusy = false;
            ShowNavigation = false;
            ShowDialog = false;
            SelectedTabbedBarItem = TabbedBarItems.NoTabbedBar;
            _pushContentService = pushContentService;
            _magazineService = magazineService;
            _civilityService = civilityService;
            _countryService = countryService;
            _cacheService = cacheService;
            _reviewService = reviewService;
            _homeScreenService = homeScreenService;

            LaunchTextSearch = new Command(async () =>
            {
                var searchParams = new SearchPageParams(SearchType.Destinations, SearchTab.Hotel, true);
                await PushTo<SearchDestinationViewModel>(searchParams);
            });

            LaunchInspireMeSearch = new Command(async () =>
            {
                var searchParams = new SearchPageParams(SearchType.Experiences, SearchTab.Hotel);
                await PushTo<SearchInspireMeViewModel>(searchParams);
            });

            LaunchDestinationsMeSearch = new Command(async () =>
            {
                var searchParams = new SearchPageParams(SearchType.Destinations, SearchTab.Hotel);
                await PushTo<SearchDestinationViewModel>(searchParams);
            });

            LaunchGeoLocationSearch = new Command(async () => await LaunchGeoLocationSearchAction());

            // The tapped item is not passed on. ContentSliderTappedAction reads SelectedPushItem
            // instead, so that property must be set before the command runs.
            ContentSliderTappedCommand = new Command<HomeSliderPushContent>(async (content) => await ContentSliderTappedAction());
            ContentCMSTappedCommand = new Command<HomePushContent>(async (content) => await ContentCMSTappedAction(content));
            BespokeOpenCommand = new Command(async () => await PushTo<BeSpokeViewModel>());

            GoToVillasPageCommand = new Command(async () => await GoToVillasPageAction());
            // Registers IsBespokeShown by name in PropertyNameChangeCollectionOnUserChange, so its
            // name is known along with the user-related properties.
            PropertyNameChangeCollectionOnUserChange.Add(nameof(IsBespokeShown));
        }

        /// <summary>
        /// Push content is reloaded on every appearance after the first complete initialization.
        /// Before that, InitializeAsync loads it itself.
        /// </summary>
        public override async void OnAppearing()
        {
            base.OnAppearing();
            if (IsInitialized)
            {
                await LoadPushContent();
            }
        }

        /// <summary>
        /// IsInitialized chooses the path. When it is false, the first-run work runs. When it is
        /// true, IsBusy is set for the shorter refresh. Either way, IsInitialized is set to true
        /// and IsBusy cleared only after everything below has been awaited.
        /// </summary>
        public override async Task InitializeAsync(object navigationData = null)
        {
            await base.InitializeAsync(navigationData);

            if (IsInitialized)
            {
                IsBusy = true;
            }
       
            if (!IsInitialized)
            {
                // The configuration is initialized before anything else, because the calls that
                // follow read CurrentLanguageDefinition from it.
                await _configurationService.Initialize();

                HomeScreen homeScreen = await _homeScreenService.GetHomeScreen();
                // Falls back to the bundled background for both idioms when there is no home
                // screen or when either image string is exactly empty. A single missing image
                // therefore replaces both.
                if (homeScreen == null || homeScreen.ImagePhone == string.Empty || homeScreen.ImageTablet == string.Empty)
                {
                    PhoneHomeScreen = "resource://ElsaNor.Resources.assets.background.png";
                    TabletHomeScreen = "resource://ElsaNor.Resources.assets.background.png";
                }
                else
                {
                    // Only the part before the first ';' is used. For example, "a.jpg;b.jpg" gives
                    // "a.jpg", which then passes through ToHttpsUrl.
                    PhoneHomeScreen = homeScreen.ImagePhone.Split(';').FirstOrDefault().ToHttpsUrl();
                    TabletHomeScreen = homeScreen.ImageTablet.Split(';').FirstOrDefault().ToHttpsUrl();
                }
                
                // Both branches await the same three tasks. The only difference is that
                // InterstitialShown is set to true first when it was false.
                if (InterstitialShown)
                {
                    await Task.WhenAll( CheckNewVersion(), _userService.RefreshMe(_configurationService.CurrentLanguageDefinition.ToApiValue), LoadMagazine());
                }
                else
                {
                    InterstitialShown = true;
                    await Task.WhenAll(CheckNewVersion(), _userService.RefreshMe(_configurationService.CurrentLanguageDefinition.ToApiValue), LoadMagazine());
                }

                // These run only on the first initialization. Each sets or requests at most one
                // prompt, and the version check can also have set Dialog before this point.
                if (NotificationsUtils.NeedToAskPermissionAfterLaunch())
                {
                    Dialog = NotificationsUtils.GetAskPermissionsDialog();
                }

                ReviewUtils.RequestReviewOnLaunchIfNeeded(_reviewService, _cacheService);
                OnPropertyChanged(nameof(IsBespokeShown));
            }
            else
            {
                // Later runs skip the version check, the home-screen image and the prompts, and
                // refresh only the user and the magazine.
                await Task.WhenAll( _userService.RefreshMe(_configurationService.CurrentLanguageDefinition.ToApiValue), LoadMagazine());
            }

            ChangeMultilingualProperties();

            // LoadMagazine always creates a MagazineHomeViewModel, so only its article list can be
            // null or empty here. When it is, a dialog that cannot be closed offers a retry.
            var items = MagazineHomeViewModel.HomeMagazineArticleItems;
            if (items == null || !items.Any())
            {
                Dialog = new DialogViewModel
                {
                    Title = AppResources.RefreshPageTitleText,
                    Message = AppResources.RefreshPageDescriptionText,
                    CtaOneText = AppResources.RefreshPageDescriptionCta,
                    CtaOneCommand = new Command(async () =>
                    {
                        await RetryInitializeAsync();
                    }),
                    CtaOneStyle = Application.Current.Resources["ButtonSmallAlt"] as Style,
                    TitleColor = (Color)Application.Current.Resources["ColorWarning"],
                    TitleFontSize = (double)Application.Current.Resources["FontSizeSmall"],
                    MessageColor = (Color)Application.Current.Resources["ColorSecondary"],
                    MessageFontSize = (double)Application.Current.Resources["FontSizeSmaller"],
                    CanCloseDialog = false
                };
            }

            // Runs after the magazine step on both paths, whatever the magazine result was.
            await LoadPushContent();
            await _civilityService.GetCivilitiesAsync();
            await _countryService.GetCountriesAsync();

            IsInitialized = true;
            IsBusy = false;
        }

        /// <summary>
        /// Opens the dialog for closing, clears its message, then runs InitializeAsync again. Once
        /// the earlier run has finished, IsInitialized is true, so the retry takes the shorter
        /// refresh path.
        /// </summary>
        private Task RetryInitializeAsync()
        {
            Dialog.CanCloseDialog = true;
            Dialog.Message = null;
            return this.InitializeAsync();
        }

        /// <summary>
        /// Builds both content lists. Each list comes from the service, or from the offline version
        /// of that call when the result is null or has no items. Online items get an Image chosen
        /// for the device idiom.
        /// </summary>
        private async Task LoadPushContent()
        {
            var contentSliderApi = await _pushContentService.GetSliderPushContents().ConfigureAwait(false);
            if (contentSliderApi != null && contentSliderApi.Items != null && contentSliderApi.Items.Count > 0)
            {
                contentSliderApi.Items.ForEach(i =>
                {
                    // Keeps only the first ';'-separated image for the current idiom: ImagePhone
                    // on phones, ImageTablet on every other idiom.
                    i.Image = Device.Idiom == TargetIdiom.Phone ? i.ImagePhone.Split(';').FirstOrDefault().ToHttpsUrl() : i.ImageTablet.Split(';').FirstOrDefault().ToHttpsUrl();
                });
            }
            else
            {
                contentSliderApi = _pushContentService.GetOfflineSliderPushContents();
            }

            var contentCMSApi = await _pushContentService.GetPushContents().ConfigureAwait(false);
            if (contentCMSApi != null && contentCMSApi.Items != null && contentCMSApi.Items.Count > 0)
            {
                contentCMSApi.Items.ForEach(i =>
                {
                    i.Image = Device.Idiom == TargetIdiom.Phone ? i.ImagePhone.Split(';').FirstOrDefault().ToHttpsUrl() : i.ImageTablet.Split(';').FirstOrDefault().ToHttpsUrl();
                });
            }
            else
            {
                contentCMSApi = _pushContentService.GetOfflinePushContents();
            }

            // ContentCMS is replaced as a whole, and the slider is assigned only at the end. The
            // slider items are copied into a new list so the stay can be inserted without changing
            // the service's collection.
            this.ContentCMS = contentCMSApi.Items;

            var newContentSlider = new List<object>(contentSliderApi.Items);
            // Offline, the slider holds only push content. Online, at most one stay is put in
            // front of it.
            if (IsConnected)
            {
                var pastStaysViewModel = await _userService.GetPastStays(_configurationService.CurrentLanguageDefinition.ToApiValue).ConfigureAwait(false);
                StayModel pushStay = null;
                var hideCTA = false;
                if (pastStaysViewModel != null && pastStaysViewModel.Any())
                {
                    // A current stay is one where StartDate <= now <= EndDate, the status is not
                    // "Cancelled" in any letter case, and IsRetire is false. For example, a stay
                    // from 1 to 5 with now at 3 matches unless it is cancelled or retired.
                    var currentStay = pastStaysViewModel.Find(stay => stay.StartDate <= DateTime.Now && stay.EndDate >= DateTime.Now && !stay.Status.Equals("Cancelled", StringComparison.InvariantCultureIgnoreCase) && !stay.IsRetire);
                    if (currentStay != null)
                    {
                        // The callback passed to GetStay sets hideCTA to true. The stay is still
                        // returned and shown, but without its action links.
                        pushStay = await _userService.GetStay(_configurationService.CurrentLanguageDefinition.ToApiValue, currentStay.Id, () =>
                       {
                           hideCTA = true;
                       });
                        pushStay.TitlePush = AppResources.TravelBookMyCurrentStay.ToUpper();
                    }
                }

                // The upcoming stays are searched only when no current stay was found. The first
                // one that is neither cancelled nor retired is used, and it gets no TitlePush.
                if (pushStay == null)
                {
                    var upComingStaysViewModel = await _userService.GetUpcomingStays(_configurationService.CurrentLanguageDefinition.ToApiValue).ConfigureAwait(false);
                    if (upComingStaysViewModel != null && upComingStaysViewModel.Any())
                    {
                        var upcomingStay = upComingStaysViewModel.FirstOrDefault(s => !s.Status.Equals("Cancelled", StringComparison.InvariantCultureIgnoreCase) && !s.IsRetire);
                        if (upcomingStay != null)
                        {
                            pushStay = await _userService.GetStay(_configurationService.CurrentLanguageDefinition.ToApiValue, upcomingStay.Id, () =>
                            {
                                hideCTA = true;
                            });
                        }
                    }
                }
                if (pushStay != null && pushStay?.Etablissement != null)
                {
                    if (hideCTA)
                    {
                        // The chained assignment clears three links in one statement: the main
                        // restaurant's reservation URL, the travel book URL and the digital
                        // passport URL.
                        pushStay.DigitalPassportUrl = pushStay.Etablissement.MainRestaurant.ReservationUrl = pushStay.TravelBookUrl = string.Empty;
                    }
                    // Both current and upcoming stays are mapped with StayType.Upcoming, and the
                    // mapped stay becomes the first slider item.
                    newContentSlider.Insert(0, pushStay.Map(StayType.Upcoming, NavigationService, _userService, _configurationService, pushStay.Etablissement.MainRestaurant, true));
                }
            }
            this.ContentSlider = newContentSlider;
        }

        /// <summary>
        /// Gathers up to 6 articles per rubric into one list, fetching the rubrics one after
        /// another. Null rubrics and null article results are skipped.
        /// </summary>
        private async Task LoadMagazine()
        {
            var magazineRubricApi = await _magazineService.GetMagazineRubric();
            var articles = new List<MagazineArticleItem>();
            if (magazineRubricApi?.Items != null)
            {
                foreach (Rubric r in magazineRubricApi.Items)
                {
                    if (r != null)
                    {
                        var magazineArticleApi = await _magazineService.GetMagazineArticles(6, r.Id.ExtractApiId());
                        if (magazineArticleApi != null)
                        {
                            articles.AddRange(magazineArticleApi.Items);
                        }
                    }
                }

                // Articles without a Created value come first, then dated articles from newest to
                // oldest. For example, created values 5, 9 and none sort as none, 9, 5.
                articles.Sort((MagazineArticleItem a1, MagazineArticleItem a2) =>
                {
                    if (!a1.Created.HasValue && !a2.Created.HasValue)
                    {
                        return 0;
                    }

                    if (!a1.Created.HasValue)
                    {
                        return -1;
                    }

                    if (!a2.Created.HasValue)
                    {
                        return 1;
                    }

                    return a2.Created.Value.CompareTo(a1.Created.Value);
                });
            }

            // Built even when no rubrics were returned, with an empty list, which InitializeAsync
            // then checks to decide on the retry dialog.
            this.MagazineHomeViewModel = new MagazineHomeViewModel(NavigationService, _configurationService, articles, this);
        }

        /// <summary>
        /// A major update pushes the update-required page with (null, false, false). A smaller
        /// newer version shows a dialog whose button opens _urlStore. An equal or older store
        /// version does nothing.
        /// </summary>
        private async Task CheckNewVersion()
        {
            LoadStoreVersionInfos();
              if (_majorAvailable)
            {
                await PushTo<UpdateRequiredViewModel>(null, false, false);
            }
            else if (_minorAvailable)
            {
                Dialog = new DialogViewModel
                {
                    Title = AppResources.NewAppTitleText,
                    Message = AppResources.NewAppDescriptionText,
                    CtaOneText = AppResources.NewAppDescriptionCta,
                    CtaOneCommand = new Command(async () =>
                    {
                        await Launcher.TryOpenAsync(_urlStore);
                    }),
                    CtaOneStyle = Application.Current.Resources["ButtonSmallAlt"] as Style,
                    TitleColor = (Color)Application.Current.Resources["ColorPrimary"],
                    TitleFontSize = (double)Application.Current.Resources["FontSizeSmall"],
                    MessageColor = (Color)Application.Current.Resources["ColorSecondary"],
                    MessageFontSize = (double)Application.Current.Resources["FontSizeSmaller"]
                };
            }
        }

        /// <summary>
        /// Empty or null URLs are ignored. Otherwise DeepUrlToAction turns the URL and title into a
        /// view model type and an optional parameter.
        /// </summary>
        private async Task ContentCMSTappedAction(HomePushContent push)
        {
            if (string.IsNullOrEmpty(push.Url))
            {
                return;
            }
            try
            {
                var deepUrl = DeepUrlToAction.Create(push.Url, push.Title, IsConnected, _configurationService);
                if (deepUrl != null)
                {
                    // PushTo is looked up by name on the runtime type and closed over actionType,
                    // so the target page is only known at run time. It is invoked with the
                    // parameter or null, then true and false.
                    var t = GetType().GetMethod(nameof(PushTo)).MakeGenericMethod(deepUrl.actionType);
                    t.Invoke(this, deepUrl.parameter != null ? new object[] { deepUrl.parameter, true, false } : new object[] { null, true, false });
                }
            }
            catch { }
        }
        private async Task ContentSliderTappedAction()
        {
            if (SelectedPushItem == null)
            {
                return;
            }
            try
            {
                var deepUrl = DeepUrlToAction.Create(SelectedPushItem.Url, SelectedPushItem.Title, IsConnected, _configurationService);
                if (deepUrl != null)
                {
                    var t = GetType().GetMethod(nameof(PushTo)).MakeGenericMethod(deepUrl.actionType);
                    t.Invoke(this, deepUrl.parameter != null ? new object[] { deepUrl.parameter, true, false } : new object[] { null, true, false });
                }
            }
            catch { }

            // Runs after both a successful and a failed navigation, so the next tap starts with no
            // selection.
            SelectedPushItem = null;
        }

        private async Task LaunchGeoLocationSearchAction()
        {
            // Goes ahead only after the location-when-in-use permission check succeeds. When the
            // last known location is null, nothing happens.
            if (await this.CheckPermissionsAsync<Permissions.LocationWhenInUse>(AppResources.BaseDataErrorTitle, AppResources.HaveToAcceptLocalization, AppResources.SettingsTitle2))
            {
                var location = await GetLastKnownLocationAsync();
                if (location != null)
                {
                    var searchParams = new AroundMeSearchParams(SearchType.AroundMe, 
                        SearchTab.Etablissement,
                        location);
                    await PushTo<SearchResultViewModel>(searchParams);
                }
            }
        }

        /// <summary>
        /// Opens the villas page in a web view. The URL and title come from AppResources, and the
        /// app's user-agent constant is added to the default agent through the Concat mode.
        /// </summary>
        private Task GoToVillasPageAction()
        {
            var webViewParameters = new WebViewPageParams
            {
                Url = AppResources.VillasPageLink,
                PageTitle = AppResources.VillasPageTitle,
                UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, UserAgentReplacementMode.Concat)
            };
            return PushTo<WebViewViewModel>(webViewParameters);
        }

        /// <summary>
        /// Compares the store version with the installed one. For example, installed 2.3.0 with
        /// store 2.4.1 gives major false and minor true; store 3.0 gives both true, since a major
        /// update also counts as minor.
        /// </summary>
        private void LoadStoreVersionInfos()
        {
            if (_updateService == null)
            {
                _updateService = DependencyService.Get<IUpdateService>();
            }

            var result = _updateService.GetLatestStoreVersion();
            if (!string.IsNullOrEmpty(result))
            {
                var appVersion = new Version(AppInfo.VersionString);
                var storeVersion = new Version(result);
                _majorAvailable = storeVersion.Major > appVersion.Major;
                _minorAvailable = _majorAvailable || storeVersion > appVersion;
            }
        }

        #region Interstitials

        /// <summary>
        /// Set to true on the first initialization when it was false.
        /// </summary>
        public bool InterstitialShown { get; set; }

        /// <summary>
        /// The interstitial view model is resolved and initialized every time this is called. It is
        /// shown only when its DisplayOnLaunch is true.
        /// </summary>
        public async Task LoadInterstitialContent()
        {
            InterstitialViewModel viewModel = App.DependencyContainer.Resolve<InterstitialViewModel>();
            await viewModel.InitializeAsync();
            if (viewModel.DisplayOnLaunch)
            {
                this.ShowInterstitial(viewModel);
            }
        }
        #endregion

        #region Multilingual

        /// <summary>
        /// The notifications are raised on the main thread. The getters below read AppResources
        /// each time they are read, so the bindings pick up the texts for the current language.
        /// </summary>
        public override void ChangeMultilingualProperties()
        {
            base.ChangeMultilingualProperties();
            Device.BeginInvokeOnMainThread(() =>
            {
                OnPropertyChanged(nameof(SearchPlaceHolder));
                OnPropertyChanged(nameof(ButtonDestinationText));
                OnPropertyChanged(nameof(Or));
                OnPropertyChanged(nameof(SeeOurMagazine));
                OnPropertyChanged(nameof(LoaderBaseline));
                OnPropertyChanged(nameof(InspireMe));
                OnPropertyChanged(nameof(BespokeAlwaysBeExpected));
                OnPropertyChanged(nameof(BespokeTellUs));
                OnPropertyChanged(nameof(BespokeUnforgettable));
                OnPropertyChanged(nameof(BespokeCta));
                OnPropertyChanged(nameof(ButtonVillasText));
                OnPropertyChanged(nameof(HomeButtonFlexLayoutBasis));
            });
        }

        public string SearchPlaceHolder { get => AppResources.SearchPlaceHolder; }
        public string ButtonDestinationText { get => AppResources.HomeButtonDestinationText; }
        public string Or { get => AppResources.HomeOr; }
        public string SeeOurMagazine { get => AppResources.HomeMagazineCta; }
        public string LoaderBaseline { get => AppResources.LoaderBaseline; }
        public string BespokeAlwaysBeExpected { get => AppResources.DashboardBespokeAlwaysBeExpected; }
        public string BespokeTellUs { get => AppResources.DashboardBespokeTellUs; }
        /// <summary>
        /// Always returns an empty string, whatever the language.
        /// </summary>
        public string BespokeUnforgettable { get => string.Empty; }
        public string BespokeCta { get => AppResources.DashboardBespokeCta; }
        public string InspireMe { get => AppResources.HomeButtonInspireMeText; }
        public string ButtonVillasText { get => AppResources.HomeButtonVillasText; }
        #endregion

    }
}
