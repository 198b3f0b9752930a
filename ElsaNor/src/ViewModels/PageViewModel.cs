/*
 * Base view model shared by pages. It keeps common UI state such as the busy flag, the dialog and
 * interstitial layer, and navigation colors and icons. It also exposes the tab bar and back
 * navigation commands and passes user and configuration values through to bindings. The
 * constructor checks the services, reads theme resources and builds the commands. PushTo wraps
 * navigation in IsBusy, and the IsBusy setter refreshes the commands made by CommandFactory, so
 * those using the default predicate are disabled while busy. OnAppearing and
 * ChangeMultilingualProperties re-raise derived properties so bindings reread user, configuration
 * and localized values.
 */
using ElsaNor.Enum;
using ElsaNor.Interfaces;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Account;
using ElsaNor.ViewParameters;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace ElsaNor.ViewModels
{
    public class PageViewModel : BaseViewModel, IMultilingualViewModel
    {
        #region field

        /// <summary>
        /// Orientation rules for each device class. The constructor sets them to Portrait and All,
        /// and they are protected so derived pages can change them.
        /// </summary>
        protected DeviceOrientationAllowed _mobileOrientationAllowed;
        protected DeviceOrientationAllowed _tabletOrientationAllowed;

        private bool _noConnection;
        private bool _isBusy;
        /// <summary>
        /// Starts at 0.85. The setter raises a notification only when the value actually changes.
        /// </summary>
        private decimal _overlayOpacity = 0.85m;
        private string _pageTitle;
        private InterstitialViewModel _interstitial;
        private DialogViewModel _dialog;
        private string _profileIcon;
        private bool _showDialog;
        private bool _showNavigation;
        private Dictionary<string, string> _navigationIconReplacement;
        private Color _navigationColor;
        private TabbedBarItems _selectedTabbedBarItem;
        private ICommand closeModalNavigationCommand;

        protected IConfigurationService _configurationService;
        protected IUserService _userService;

        /// <summary>
        /// These names are re-raised on every OnAppearing so user-dependent bindings pick up a
        /// login or logout made on another page. It is a HashSet, so a name added twice by a
        /// subclass is raised only once.
        /// </summary>
        protected ICollection<string> PropertyNameChangeCollectionOnUserChange = new HashSet<string>
        {
            nameof(User),
            nameof(IsConnected)
        };

        /// <summary>
        /// Also re-raised on OnAppearing, before the user names and without their exception guard.
        /// </summary>
        protected List<string> FamilyUpdatedPropertyChanged = new List<string>()
        {
            nameof(Family)
        };

        #endregion

        #region property

        /// <summary>
        /// The phone idiom picks the mobile rule, and every other idiom, including desktop or
        /// unknown, picks the tablet rule.
        /// </summary>
        public DeviceOrientationAllowed OrientationAllowed => Device.Idiom == TargetIdiom.Phone ? _mobileOrientationAllowed : _tabletOrientationAllowed;

        /// <summary>
        /// Holds the commands built by CommandFactory. The IsBusy setter refreshes each one so its
        /// CanExecute sees the new flag.
        /// </summary>
        private readonly List<Command> isBusyCommands = new List<Command>();

        public bool NoConnection
        {
            get => _noConnection;
            set
            {
                if (_noConnection != value)
                {
                    _noConnection = value;
                    OnPropertyChanged(nameof(NoConnection));
                }
            }
        }
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    OnPropertyChanged(nameof(IsBusy));
                    // Re-evaluates CanExecute on each registered command, so with the default
                    // predicate they turn off while busy and back on afterwards.
                    isBusyCommands.ForEach(command => command.ChangeCanExecute());
                }
            }
        }
        public decimal OverlayOpacity
        {
            get => _overlayOpacity;
            set
            {
                if (_overlayOpacity != value)
                {
                    _overlayOpacity = value;
                    OnPropertyChanged(nameof(OverlayOpacity));
                }
            }
        }
        public string PageTitle
        {
            get => _pageTitle;
            protected set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }
        public InterstitialViewModel Interstitial
        {
            get => _interstitial;
            set
            {
                _interstitial = value;
                OnPropertyChanged(nameof(Interstitial));
            }
        }
        public DialogViewModel Dialog
        {
            get => _dialog;
            set
            {
                _dialog = value;
                OnPropertyChanged(nameof(Dialog));
            }
        }
        public string ProfileIcon
        {
            get => _profileIcon;
            set
            {
                _profileIcon = value;
                OnPropertyChanged(nameof(ProfileIcon));
            }
        }
        public bool ShowDialog
        {
            get => _showDialog;
            set
            {
                if (_showDialog != value)
                {
                    _showDialog = value;
                    OnPropertyChanged(nameof(ShowDialog));
                }
            }
        }

        public bool ShowNavigation
        {
            get => _showNavigation;
            set
            {
                if (_showNavigation != value)
                {
                    _showNavigation = value;
                    OnPropertyChanged(nameof(ShowNavigation));
                }
            }
        }

        public Dictionary<string, string> NavigationIconReplacement
        {
            get => _navigationIconReplacement;
            set
            {
                _navigationIconReplacement = value;
                OnPropertyChanged(nameof(NavigationIconReplacement));
            }
        }

        public Color NavigationColor
        {
            get => _navigationColor;
            set
            {
                _navigationColor = value;
                OnPropertyChanged(nameof(NavigationColor));
            }
        }

        public TabbedBarItems SelectedTabbedBarItem
        {
            get => _selectedTabbedBarItem;
            set => SetProperty(ref _selectedTabbedBarItem, value);
        }

        /// <summary>
        /// Read from configuration on every get. ChangeMultilingualProperties re-raises these
        /// values so bindings pick up changes.
        /// </summary>
        public bool HideGiftAndInspiration => _configurationService.HideGiftAndInspiration;
        public bool HideFavorites => _configurationService.HideFavorites;
        public bool HideOffers => _configurationService.HideOffers;
        public bool HideProfile => _configurationService.HideProfile;
        public bool HideVillas => _configurationService.HideVillas;
        public bool SynxisOrderProcessMode => _configurationService.SynxisOrderProcessMode;

        #endregion

        #region property_model

        #region navigation

        public ICommand GoBackNavigationCommand { get; }
        public ICommand TabbedBarSearchCommand { get; }
        public ICommand TabbedBarProfileCommand { get; }
        public ICommand TabbedBarGiftCommand { get; }
        public ICommand TabbedBarNewsCommand { get; }
        public ICommand TabbedBarOffersCommand { get; }
        public ICommand CloseInterstitialCommand { get; }
        public ICommand CloseModalNavigationCommand
        {
            get => closeModalNavigationCommand;
            set
            {
                closeModalNavigationCommand = value;
                OnPropertyChanged(nameof(CloseModalNavigationCommand));
            }
        }

        #endregion

        #region user

        /// <summary>
        /// Read from the user service on each get, so no local copy can go stale.
        /// </summary>
        public User User => _userService.ConnectedUser;
        public FamilyMembers Family => _userService.Family;
        /// <summary>
        /// A logged-in user still counts as not connected when configuration hides the profile. The
        /// role checks below follow the same rule and test User for null before calling its
        /// methods.
        /// </summary>
        public bool IsConnected => User != null && !HideProfile;
        public bool IsUserPR => User != null && User.IsUserPR() && !HideProfile;
        public bool IsUserAmis => User != null && User.IsUserAmis() && !HideProfile;
        public bool IsUserStandard => User != null && User.IsUserStandard() && !HideProfile;

        #endregion

        #endregion

        public PageViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService) : base(navigationService)
        {
            // Both services are required, because the Hide flags, the user properties and the gift
            // command read them with no null check.
            _configurationService = configurationService ?? throw new ArgumentNullException(nameof(configurationService));
            _userService = userService ?? throw new ArgumentNullException(nameof(userService));

            _mobileOrientationAllowed = DeviceOrientationAllowed.Portrait;
            _tabletOrientationAllowed = DeviceOrientationAllowed.All;

            // Theme color from application resources, falling back to Color.Default when the key
            // is absent. Application.Current must already exist at this point.
            NavigationColor = Application.Current.Resources.TryGetValue("ColorSecondary", out var navigationColor) ? (Color)navigationColor : Color.Default;

            if (NavigationIconReplacement == null && Application.Current.Resources.TryGetValue("SvgFillToColorSecondary", out var navigationiconReplacement))
            {
                // The as cast gives null when the resource exists but is of another type.
                NavigationIconReplacement = navigationiconReplacement as Dictionary<string, string>;
            }

            // Both fields default to false, so these assignments pass the change guards and raise
            // notifications.
            ShowDialog = true;
            ShowNavigation = true;

            TabbedBarGiftCommand = new Command(async () =>
            {
                // The gift page path is looked up by the per-language key first, then by the en-US
                // key, then falls back to an empty path. Leading slashes are trimmed so joining
                // with the base leaves one separator; for example, base B and path /gifts give
                // B/gifts.
                var language = _configurationService.CurrentLanguageDefinition.value;
                var giftUrl = _configurationService.GetValue<string>($"GiftUrl-{language}", null) ?? _configurationService.GetValue<string>("GiftUrl-en-US", string.Empty);
                var baseUrlGift = _configurationService.GetBaseUrl(language);

                WebViewPageParams parameters = new WebViewPageParams
                {
                    Url = $"{baseUrlGift}/{giftUrl.TrimStart('/')}",
                    PageTitle = TabGiftsText,
                    SelectedTabbedBar = TabbedBarItems.Gifts,
                    UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, UserAgentReplacementMode.Concat),
                    DisplayCheckGiftAction = true
                };

                // force is passed as true here, unlike in the other tab commands.
                await PushTo<WebViewViewModel>(parameters, force: true);
            });

            TabbedBarSearchCommand = new Command(async () =>
            {
                await PushTo<HomeViewModel>();
            });

            TabbedBarProfileCommand = new Command(async () =>
            {
                // A hidden profile leads to settings. Otherwise a guest goes to the connection
                // page and a logged-in user goes to the profile. Inside this branch, IsConnected
                // reduces to User not being null.
                if (!HideProfile)
                {
                    if (!IsConnected)
                    {
                        await PushTo<HomeConnectionViewModel>();
                    }
                    else
                    {
                        await PushTo<ProfileViewModel>();
                    }
                }
                else
                {
                    await PushTo<UserSettingsViewModel>();
                }
            });

            TabbedBarOffersCommand = new Command(async () =>
            {
                await PushTo<OffersViewModel>();
            });

            TabbedBarNewsCommand = new Command(async () =>
            {
                await PushTo<MagazineListViewModel>();
            });

            GoBackNavigationCommand = new Command(async () =>
            {
                await NavigationService.NavigateBackAsync();
            });

            CloseModalNavigationCommand = new Command(async () =>
            {
                await NavigationService.PopModal();
            });

            CloseInterstitialCommand = new Command(() =>
            {
                CloseInterstitial();
            });

            // The icon name matches where the profile tab leads: settings when the profile is
            // hidden, and profile otherwise.
            ProfileIcon = _configurationService.HideProfile ? "settings" : "profile";
        }

        /// <summary>
        /// Refreshes the family and user bindings each time the page appears.
        /// </summary>
        public virtual void OnAppearing()
        {
            FamilyUpdatedPropertyChanged.ForEach(OnPropertyChanged);

            foreach (var item in PropertyNameChangeCollectionOnUserChange)
            {
                // A NullReferenceException thrown while raising one name is swallowed, so the
                // remaining names are still raised.
                try
                {

                    OnPropertyChanged(item);
                }
                catch (NullReferenceException)
                {
                }
            }
        }

        public virtual void OnDisappearing()
        {
        }

        /// <summary>
        /// Shows the interstitial and schedules a one-shot close after its DisplaySeconds, so
        /// interstitial must not be null. Returning false from the timer callback stops it from
        /// repeating. When the timer fires it clears whichever interstitial is current, not only
        /// this one.
        /// </summary>
        public virtual void ShowInterstitial(InterstitialViewModel interstitial)
        {
            Interstitial = interstitial;
            ShowDialog = true;

            Device.StartTimer(TimeSpan.FromSeconds(interstitial.DisplaySeconds), () =>
            {
                CloseInterstitial();
                return false;
            });
        }

        /// <summary>
        /// Hides the dialog layer as well as dropping the interstitial.
        /// </summary>
        public virtual void CloseInterstitial()
        {
            Interstitial = null;
            ShowDialog = false;
        }

        /// <summary>
        /// Marks the page busy for the whole navigation. This disables factory commands that use
        /// the default predicate, so a second tap cannot start another navigation.
        /// </summary>
        public async Task PushTo<T>(object parameter = null, bool animated = true, bool force = false) where T : BaseViewModel
        {
            IsBusy = true;
            await NavigationService.NavigateToAsync<T>(parameter, force: force, animated: animated);
            IsBusy = false;
        }

        /// <summary>
        /// Opens a generic web page with no tab selected and no force flag, unlike the gift tab.
        /// </summary>
        public async Task PushWebView(string url, string title)
        {
            await PushTo<WebViewViewModel>(new WebViewPageParams()
            {
                Url = url,
                PageTitle = title,
                UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, UserAgentReplacementMode.Concat)
            });
        }

        /// <summary>
        /// Returns true only when the permission ends up granted. On denial, a dialog is shown only
        /// if all three texts are non-empty, and its button opens the app's settings page. Any
        /// exception, including one from a missing or mistyped theme resource in the hard casts
        /// below, is reported and treated as a denial.
        /// </summary>
        protected async Task<bool> CheckPermissionsAsync<TPermission>(string dialogTitle = null, string dialogText = null, string dialogCtaText = null) where TPermission : Xamarin.Essentials.Permissions.BasePermission, new()
        {
            try
            {
                var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<TPermission>();

                // The permission is requested whenever the status is not Granted. The platform
                // decides whether a prompt actually appears.
                if (status != PermissionStatus.Granted)
                {
                    status = await Xamarin.Essentials.Permissions.RequestAsync<TPermission>();
                }


                if (status != PermissionStatus.Granted)
                {
                    if (!string.IsNullOrEmpty(dialogTitle) && !string.IsNullOrEmpty(dialogText) && !string.IsNullOrEmpty(dialogCtaText))
                    {
                        Dialog = new DialogViewModel
                        {
                            Title = dialogTitle,
                            Message = dialogText,
                            CtaOneText = dialogCtaText,
                            CtaOneCommand = new Command(AppInfo.ShowSettingsUI),
                            CtaOneStyle = Application.Current.Resources["ButtonSmallAlt"] as Style,
                            TitleColor = (Color)Application.Current.Resources["ColorWarning"],
                            TitleFontSize = (double)Application.Current.Resources["FontSizeSmall"],
                            MessageColor = (Color)Application.Current.Resources["ColorSecondary"],
                            MessageFontSize = (double)Application.Current.Resources["FontSizeSmaller"]
                        };
                    }
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Services.ErrorReportingService.TrackError(ex);
                return false;
            }
            
        }

        /// <summary>
        /// Requests a location fix through Geolocation.GetLocationAsync. On any exception the error
        /// is reported and null is returned, so callers must handle null.
        /// </summary>
        protected async Task<Location> GetLastKnownLocationAsync()
        {
            try
            {
                return await Geolocation.GetLocationAsync();
            }
            catch (Exception e)
            {
                Services.ErrorReportingService.TrackError(e);
                return null;
            }
        }

        /// <summary>
        /// Creates a command that is disabled while IsBusy unless a predicate is supplied, and
        /// registers it so IsBusy changes refresh it. Registered commands stay in the list for the
        /// life of the view model.
        /// </summary>
        protected Command CommandFactory(Action action, Func<bool> canExecute = null)
        {
            var command = new Command(action, canExecute ?? CanExecuteCommand);

            this.isBusyCommands.Add(command);

            return command;
        }

        protected Command<T> CommandFactory<T>(Action<T> action, Func<T, bool> canExecute = null)
        {
            // The default resolves to the generic CanExecuteCommand<T> overload.
            var command = new Command<T>(action, canExecute ?? CanExecuteCommand);

            this.isBusyCommands.Add(command);

            return command;
        }

        /// <summary>
        /// The default predicate for factory commands. An override replaces the busy check for
        /// every command built without an explicit predicate.
        /// </summary>
        protected virtual bool CanExecuteCommand()
        {
            return !this.IsBusy;
        }

        protected virtual bool CanExecuteCommand<T>(T data)
        {
            return !this.IsBusy;
        }

        /// <summary>
        /// Re-raises every language- or configuration-dependent property and recomputes ProfileIcon
        /// after a change. The work is queued on the main thread because bindings update UI, so the
        /// notifications occur after this method returns.
        /// </summary>
        public virtual void ChangeMultilingualProperties()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                ProfileIcon = _configurationService.HideProfile ? "settings" : "profile";

                OnPropertyChanged(nameof(this.HideFavorites));
                OnPropertyChanged(nameof(this.HideOffers));
                OnPropertyChanged(nameof(this.HideGiftAndInspiration));
                OnPropertyChanged(nameof(this.HideProfile));
                OnPropertyChanged(nameof(this.HideVillas));
                OnPropertyChanged(nameof(this.PageTitle));
                OnPropertyChanged(nameof(this.NoConnectionTitleText));
                OnPropertyChanged(nameof(this.NoConnectionText));
                OnPropertyChanged(nameof(this.TabProfileText));
                OnPropertyChanged(nameof(this.TabSearchText));
                OnPropertyChanged(nameof(this.TabOffersText));
                OnPropertyChanged(nameof(this.TabMagazineText));
                OnPropertyChanged(nameof(this.TabGiftsText));
                OnPropertyChanged(nameof(this.User));
                OnPropertyChanged(nameof(this.IsConnected));
            });
        }

        /// <summary>
        /// Resource strings are read on each get, so once their change is raised they follow the
        /// current UI culture.
        /// </summary>
        public string NoConnectionTitleText => Resources.AppResources.BaseNoConnectionTitleText;
        public string NoConnectionText => Resources.AppResources.BaseNoConnectionText;
        public string TabSearchText => Resources.AppResources.BaseTabSearchText;

        public string TabOffersText => Resources.AppResources.OfferTabName;

        public string TabMagazineText => Resources.AppResources.BaseTabMagazineText;

        public string TabGiftsText => Resources.AppResources.BaseTabGiftsText;

        public string TabProfileText => Resources.AppResources.BaseTabProfileText;
        
    }
}
