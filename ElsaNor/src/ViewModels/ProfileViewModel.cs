/*
 * Drives the profile page. The constructor wires the commands and loads an initial civility list.
 * InitializeAsync then fetches concierges, builds a country filter with the first country
 * preselected, and copies that country's phone and email details into bindable properties. It also
 * reloads civilities, resolves the user's civility label for Fullname and, when the user comes
 * only from cache, shows a dialog whose retry reruns the whole initialization. Tiles and PhotoUrl
 * are computed on every read from the current User and configuration, and their names are
 * registered so they are re-announced when the user changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Plugin.Media;
using Plugin.Media.Abstractions;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Account;
using ElsaNor.Models.Establishment;
using ElsaNor.Resources;
using ElsaNor.ViewModels.Account;
using ElsaNor.ViewParameters;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class ProfileViewModel : PageViewModel
    {
        private readonly ISearchService _searchService;
        private readonly ICivilityService _civilityService;
        private readonly IWebsiteAuthentificationService _websiteAuthentificationService;
        private ICollection<FilterItemViewModel> _countryFilters;
        private List<Civility> _civilities;
        private FilterItemViewModel _selectedCountry;
        private string _bookingNumber;
        private string _giftNumber;
        private string _bookingRate;
        private string _giftRate;
        private string _conciergeEmail;
        private bool _isHelpShown;
        private ICollection<ConciergeModel> _concierges;
        private string _civility;
        /// <summary>
        /// Concierges with these country codes stay in Concierges but get no entry in the country
        /// filter, so they cannot be picked from the list.
        /// </summary>
        private readonly HashSet<string> ConciergeExcludeCountryCodes = new HashSet<string>()
        {
            "OTHER-ASIA",
            "OTHER"
        };

        #region PROPERTIES

        public string Fullname
        {
            get
            {
                // Without a user there is nothing to show, so an empty name is shown.
                if(User == null)
                    return string.Empty;
                // The civility label is passed only when the user has a civility. Until
                // OnAppearing or InitializeAsync resolves _civility, it is null, and so is the
                // label passed.
                return User?.GetNormalizedFullname(User.Civility == null ? null : _civility);
            }
        }

        public ICollection<TileViewModel> Tiles
        {
            get
            {
                // A user known only from cache gets a single bookings tile. The full list below
                // reads User and the base URL.
                if (_userService.ConnectedUserWithCache)
                {
                    return new List<TileViewModel>
                    {
                        new TileViewModel("bookingorders", AppResources.DashboardAccountOrderAndBookingTitle, AppResources.DashboardAccountOrderAndBookingDescription,
                            new Command(async () =>
                            {
                                await PushTo<MyBookingsViewModel>();
                            }))
                    };
                }
                // The base URL for the current language prefixes the events link used by the
                // events tile.
                string baseUrl = _configurationService.GetBaseUrl(_configurationService.CurrentLanguageDefinition.value);
                List<TileViewModel> list = new List<TileViewModel>
                {
                    new TileViewModel("profile", AppResources.DashboardAccountInformationTitle, AppResources.DashboardAccountInformationDescription,
                        new Command(async () =>
                        {
                            await PushTo<InformationsViewModel>();
                        })),
                    new TileViewModel("bookingorders", AppResources.DashboardAccountOrderAndBookingTitle, AppResources.DashboardAccountOrderAndBookingDescription,
                        new Command(async () =>
                        {
                            await PushTo<MyBookingsViewModel>();
                        }))
                };
                // PR and Amis users get four extra tiles, in this order: travel book, digital
                // passport, exclusive offers and the events web page.
                if (User.IsUserPR() || User.IsUserAmis())
                {
                    list.Add(new TileViewModel("travelbook", AppResources.DashboardAccountTravelBookTitle, AppResources.DashboardAccountTravelBookDescription,
                        new Command(async () =>
                        {
                            await PushTo<TravelBookViewModel>();
                        })));

					list.Add(new TileViewModel("digitalpassport", AppResources.DashboardAccountDigitalPassportTitle, AppResources.DashboardAccountDigitalPassportDescription,
								new Command(async () =>
								{
									await PushTo<DigitalPassportViewModel>();
								})));
					list.Add(new TileViewModel("offers", AppResources.DashboardAccountExclusiveOffersTitle, AppResources.DashboardAccountExclusiveOffersDescription,
                        new Command(async () =>
                        {
                            await PushTo<OffersViewModel>();
                        })));

                    // The events tile opens an in-app web view at the base URL followed by the
                    // localized link path, with the tile title as page title.
                    list.Add(new TileViewModel("events", AppResources.DashboardAccountEventSearchTitle, AppResources.DashboardAccountEventSearchDescription, ProfileWebviewCommandGenerator(baseUrl + AppResources.DashboardAccountEventSearchLink, AppResources.DashboardAccountEventSearchTitle)));
                }
                // The favourites tile appears unless configuration hides it. Unlike the other
                // tiles, its title is upper-cased.
                if (!_configurationService.HideFavorites)
                {
                    list.Add(new TileViewModel("heart_line", AppResources.DashboardAccountFavoriteTitle.ToUpper(), AppResources.DashboardAccountFavoriteDescription, new Command(async () =>
                    {
                        await PushTo<FavoriteListViewModel>();
                    })));
                }
                list.Add(new TileViewModel("settings", AppResources.DashboardAccountSettingsTitle, AppResources.DashboardAccountSettingsDescription,
                    new Command(async () =>
                    {
                        await PushTo<UserSettingsViewModel>();
                    })));
                // A new list with new commands is built on every read. The order is profile,
                // bookings, the role-specific tiles, then favourites when shown, and settings
                // last.
                return list;
            }
        }

        public ICollection<FilterItemViewModel> CountriesFilter
        {
            get => _countryFilters;
            set
            {
                _countryFilters = value;
                OnPropertyChanged();
            }
        }

        public FilterItemViewModel SelectedCountry
        {
            get => _selectedCountry;
            set
            {
                _selectedCountry = value;
                OnPropertyChanged();
            }
        }

        public string BookingNumber
        {
            get => _bookingNumber;
            set
            {
                _bookingNumber = value;
                OnPropertyChanged();
            }
        }

        public string BookingRate
        {
            get => _bookingRate;
            set
            {
                _bookingRate = value;
                OnPropertyChanged();
            }
        }

        public string GiftNumber
        {
            get => _giftNumber;
            set
            {
                _giftNumber = value;
                OnPropertyChanged();
            }
        }

        public string GiftRate
        {
            get => _giftRate;
            set
            {
                _giftRate = value;
                OnPropertyChanged();
            }
        }

        public string ConciergeEmail
        {
            get => _conciergeEmail;
            set
            {
                _conciergeEmail = value;
                OnPropertyChanged();
            }
        }

        public bool IsHelpShown
        {
            get => _isHelpShown;
            set
            {
                _isHelpShown = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Holds the full concierge list from the search service, including the excluded countries.
        /// GetConciergeByCountryId searches this list.
        /// </summary>
        public ICollection<ConciergeModel> Concierges
        {
            get => _concierges;
            private set
            {
                _concierges = value;
                OnPropertyChanged(nameof(Concierges));
            }
        }

        public bool IsBespokeShown
        {
            get
            {
                // Only standard users see the bespoke block, and it is hidden when there is no
                // user.
                return User != null && User.IsUserStandard();
            }
        }

        public string PhotoUrl
        {
            get
            {
                // Joins the API URL and the photo path with exactly one slash: "base/" and
                // "/p.jpg" give "base/p.jpg". Without a photo, an embedded placeholder image is
                // used.
                if (!String.IsNullOrEmpty(User?.PhotoUrl))
                    return _configurationService.GetApiUrl().TrimEnd('/') + "/" + User?.PhotoUrl.TrimStart('/');
                else
                    return "resource://ElsaNor.Resources.placeholders.img_gen_mag.jpg";
            }
        }

        public string BespokeAlwaysBeExpected => AppResources.DashboardBespokeAlwaysBeExpected;
        public string BespokeTellUs => AppResources.DashboardBespokeTellUs;
        public string BespokeUnforgettable => string.Empty;
        public string BespokeCta => AppResources.DashboardBespokeCta;
        public string LogoutText => AppResources.DashboardLogoutText;
        public string CollapseTitle => AppResources.DashboardCollapseTitle;
        public string CollapseLabel1 => AppResources.DashboardCollapseLabel1;
        public string CollapseLabel2 => AppResources.DashboardCollapseLabel2;
        public string CollapseLabel3 => AppResources.DashboardCollapseLabel3;
        public string CollapseLabel4 => AppResources.DashboardCollapseLabel4;
        public string CollapseLabel5 => AppResources.DashboardCollapseLabel5;
        public string CollapseLabel6 => AppResources.DashboardCollapseLabel6;

        #endregion

        #region COMMANDS

        public ICommand LogoutCommand { get; set; }
        public ICommand ChangeConciergeCommand { get; set; }
        public ICommand DialCommand { get; set; }
        public ICommand MailToCommand { get; set; }
        public ICommand ShowHelpBlockCommand { get; set; }
        public ICommand BespokeOpenCommand { get; set; }
        public ICommand UpdatePhotoCommand { get; set; }

        #endregion

        public ProfileViewModel(INavigationService navigationService, IConfigurationService configurationService,
        IUserService userService, ISearchService searchService, ICivilityService civilityService, IWebsiteAuthentificationService websiteAuthentificationService) : base(navigationService, configurationService, userService)
        {
            // The page stays busy until InitializeAsync finishes.
            IsBusy = true;
            PageTitle = AppResources.ProfilePageTitle;
            _civilityService = civilityService;
            _searchService = searchService;
            _websiteAuthentificationService = websiteAuthentificationService;

            LogoutCommand = new Command(async () => { await LogOutAction(); });
            ChangeConciergeCommand = new Command(() =>
            {
                // With no selected country, id 0 is looked up. When no concierge matches,
                // UpdateConciergeVisual returns early and the previous contact details stay shown.
                UpdateConciergeVisual(GetConciergeByCountryId(SelectedCountry?.Id ?? 0));
            });
            DialCommand = new Command<string>((number) =>
            {
                try
                {
                    // Any exception from opening the dialer is caught, so a device without a
                    // dialer or an unusable number leaves the page unchanged.
                    PhoneDialer.Open(number);
                }
                catch (Exception)
                {
                }
            });
            MailToCommand = new Command<string>(async (email) =>
            {
                // Opens the device mail handler through a mailto URI built from the tapped
                // address.
                await Launcher.OpenAsync($"mailto:{email}");
            });
            ShowHelpBlockCommand = new Command(() =>
                {
                    IsHelpShown = !IsHelpShown;
                }
            );
            BespokeOpenCommand = new Command(async () => { await PushTo<BeSpokeViewModel>(); });
            UpdatePhotoCommand = new Command(async () => { await UpdatePhotoAction(); });
            ShowNavigation = false;
            SelectedTabbedBarItem = TabbedBarItems.Profile;

            CountriesFilter = new List<FilterItemViewModel>();

            // These three values derive from User and have no setter, so they are added to the
            // base list of names tied to user changes.
            PropertyNameChangeCollectionOnUserChange.Add(nameof(IsBespokeShown));
            PropertyNameChangeCollectionOnUserChange.Add(nameof(PhotoUrl));
            PropertyNameChangeCollectionOnUserChange.Add(nameof(Tiles));
            // This synchronous list serves OnAppearing until InitializeAsync replaces it with the
            // asynchronously loaded one.
            _civilities = _civilityService.GetCivilities();
        }

        #region LIFECYCLE

        public override void OnAppearing()
        {
            base.OnAppearing();

            if (User?.Civility != null)
            {
                // Find yields null when no civility has the user's id, and the label is then null
                // as well.
                _civility = _civilities
                    ?.Find(civ => civ.Id == User.Civility)
                    ?.Label;
                OnPropertyChanged(nameof(Fullname));
            }
        }

        private async Task UpdatePhotoAction()
        {
            // The media plugin must be initialized before its support flag is read. When picking
            // is unsupported, nothing happens and IsBusy is left as it was.
            await CrossMedia.Current.Initialize();
            if (CrossMedia.Current.IsPickPhotoSupported)
            {
                IsBusy = true;
                MediaFile file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions() { });
                // A cancelled pick returns null, so no upload happens, but the busy flag is still
                // cleared.
                if (file != null)
                {
                    await _userService.UpdateAvatar(_configurationService.CurrentLanguageDefinition.ToApiValue, file.GetStream(), System.IO.Path.GetFileName(file.Path));
                    // Asks the view to re-read PhotoUrl, which is rebuilt from User.PhotoUrl.
                    OnPropertyChanged("PhotoUrl");
                }
                IsBusy = false;
            }
        }
        public override async Task InitializeAsync(object navigationData = null)
        {
            // Concierges must be loaded first, because both the filter and the lookup by country
            // id read it.
            Concierges = await _searchService.GetConcierges(_configurationService.CurrentLanguageDefinition.ToApiValue);
            // A null result from the service leaves filterItems null. Excluded country codes are
            // dropped before each country is mapped to an unselected filter item.
            var filterItems = Concierges
                ?.Where(c => !ConciergeExcludeCountryCodes.Contains(c.Country.Code))
                .Select(c => Map(c.Country))
                .ToList();
            // The first remaining country is preselected. With none, CountriesFilter keeps its
            // previous value and no contact details are set.
            var selectedFilterItem = filterItems?.FirstOrDefault();
            if (selectedFilterItem != null)
            {
                // The item is marked selected before the list is published, so the view receives
                // it already selected.
                selectedFilterItem.Selected = true;
                CountriesFilter = filterItems;
                SelectedCountry = selectedFilterItem;
                UpdateConciergeVisual(GetConciergeByCountryId(selectedFilterItem.Id));
            }

            // Replaces the constructor's civility list before the label is resolved again below.
            _civilities = await _civilityService.GetCivilitiesAsync();

            if (User?.Civility != null)
            {
                _civility = _civilities
                    ?.Find(civ => civ.Id == User.Civility)
                    ?.Label;
                OnPropertyChanged(nameof(Fullname));
            }

            // The base initialization runs only after concierges and civility are set, and before
            // the cache check.
            await base.InitializeAsync(navigationData);
            if (_userService.ConnectedUserWithCache)
            {
                // A user known only from cache gets a dialog that cannot be closed. Its only
                // action is the retry below.
                Dialog = new DialogViewModel
                {
                    Title = AppResources.RefreshPageTitleText,
                    Message = AppResources.RefreshPageDescriptionText,
                    CtaOneText = AppResources.RefreshPageDescriptionCta,
                    CtaOneCommand = new Command(async () => await RetryInitializeAsync()),
                    CtaOneStyle = Application.Current.Resources["ButtonSmallAlt"] as Style,
                    TitleColor = (Color)Application.Current.Resources["ColorWarning"],
                    TitleFontSize = (double)Application.Current.Resources["FontSizeSmall"],
                    MessageColor = (Color)Application.Current.Resources["ColorSecondary"],
                    MessageFontSize = (double)Application.Current.Resources["FontSizeSmaller"],
                    CanCloseDialog = false
                };
            }
            // Cleared whether or not the dialog was shown.
            IsBusy = false;
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Makes the current dialog closable and clears its message. RefreshMe is called without
        /// being awaited, then Tiles is re-announced and the whole initialization reruns. That
        /// rerun builds a new dialog if the user is still known only from cache.
        /// </summary>
        private Task RetryInitializeAsync()
        {
            Dialog.CanCloseDialog = true;
            Dialog.Message = null;
            _userService.RefreshMe(_configurationService.CurrentLanguageDefinition.ToApiValue);
            OnPropertyChanged(nameof(Tiles));
            return InitializeAsync();
        }

        /// <summary>
        /// Each call makes a command that opens the web view on the profile tab. The app user agent
        /// is appended to the default one, and the user is reloaded after the page closes.
        /// </summary>
        private Command ProfileWebviewCommandGenerator(string url, string title)
        {
            return new Command(async () =>
            {
                WebViewPageParams webViewPageParams = new WebViewPageParams()
                {
                    Url = url,
                    PageTitle = title,
                    SelectedTabbedBar = TabbedBarItems.Profile,
                    UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, UserAgentReplacementMode.Concat),
                    ReloadUserAfter = true
                };
                await PushTo<WebViewViewModel>(webViewPageParams);
            });
        }


        private async Task LogOutAction()
        {
            // Navigation to the home page happens only after logout completes.
            await _userService.LogOut();
            await PushTo<HomeViewModel>();
        }

        private void UpdateConciergeVisual(ConciergeModel conciergeData)
        {
            // A missing concierge leaves all five contact properties unchanged.
            if (conciergeData == null)
            {
                return;
            }

            // The booking and gift lines are filled from the same call center, so both show the
            // same number and rate label.
            BookingNumber = conciergeData.CallCenter.Number;
            GiftNumber = conciergeData.CallCenter.Number;
            BookingRate = conciergeData.CallCenter.Rate.Label;
            GiftRate = conciergeData.CallCenter.Rate.Label;
            ConciergeEmail = conciergeData.Email.Email;
        }

        private ConciergeModel GetConciergeByCountryId(long id)
        {
            // Returns null when no concierge has a country with this id.
            return Concierges.FirstOrDefault(x => x.Country.Id == id);
        }

        private FilterItemViewModel Map(CountryModel country)
        {
            // Copies only the country id and label. Every new item starts unselected.
            return new FilterItemViewModel()
            {
                Id = country.Id,
                Label = country.Label,
                Selected = false
            };
        }
        #endregion
    }
}
