/*
 * Drives a two-tab special-offers screen: one tab pages through establishments matching the chosen
 * offer-type and destination filters, and the other first lists offer types, then pages through
 * the establishments for the type the user picks. Each tab keeps its own accumulated result list,
 * page counter, destination and establishment count, and the current tab decides which of these
 * LoadEstablishmentOffers, CountOffers and the count properties read and write. Results are
 * fetched ten at a time from the offer service and copied into EstablishmentOffers, the list the
 * view binds to. For connected PR or Amis users the filter list also carries exclusive offers;
 * other users get a call-to-action tile asking them to sign in or upgrade. InitializeAsync must
 * run before any loading, since it fills the currencies and filters the loaders read.
 */
using ElsaNor.Bll.Effects;
using ElsaNor.Bll.Enums;
using ElsaNor.Bll.Helpers;
using ElsaNor.DAL.Preferences;
using ElsaNor.Enum;
using ElsaNor.Infrastructure;
using ElsaNor.Interfaces.Converters;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Account;
using ElsaNor.Models.Configuration;
using ElsaNor.Resources;
using ElsaNor.Utils;
using ElsaNor.ViewModels.Search;
using ElsaNor.ViewParameters;
using ElsaNor.Views;
using ElsaNor.Views.Account;
using Refit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    /// <summary>
    /// Page view model that also acts as the data for the offer-type filter page and the
    /// destination filter page it opens, so those pages share its state.
    /// </summary>
    public class OffersViewModel : PageViewModel
    {
        /// <summary>
        /// Page size sent with every establishment-offers request. It is also used to turn a stored
        /// list length back into a page count when a tab is reselected, e.g. 23 stored items give
        /// (23 + 9) / 10 = 3.
        /// </summary>
        const int NB_ITEM_PER_PAGE = 10;
        /// <summary>
        /// Accumulated results of the establishment tab across all loaded pages. It is cleared on
        /// page 1 and appended to on later pages, then copied into EstablishmentOffers for display.
        /// </summary>
        private readonly ObservableList<EstablishmentOffersViewModel> _establishmentOffersByEstablishment;
        /// <summary>
        /// Accumulated results of the offer tab for the selected offer type. It is kept apart from
        /// the establishment list so switching tabs can show each tab's earlier results without
        /// fetching them again.
        /// </summary>
        private readonly ObservableList<EstablishmentOffersViewModel> _establishmentOffersByOffer;
        private readonly IOfferService _offerService;
        private readonly ISearchService _searchService;
        private readonly ICurrencyConverter _currencyConverter;

        /// <summary>
        /// Tab captions in display order: index 0 is the establishment tab and index 1 the offer
        /// tab, which matches how TabTappedAction reads SeletectedTab.
        /// </summary>
        private List<TileViewModel> _tabItems;
        public List<TileViewModel> TabItems
        {
            get => _tabItems;
            set => SetProperty(ref _tabItems, value);
        }

        /// <summary>
        /// Tab index bound to the tab bar; TabTappedAction treats 0 as the establishment tab and
        /// any other value as the offer tab.
        /// </summary>
        private int _seletectedTab;
        public int SeletectedTab
        {
            get => _seletectedTab;
            set => SetProperty(ref _seletectedTab, value);
        }

        /// <summary>
        /// The current tab selects which list, page counter, destination and establishment count
        /// the loaders use, so ShowResultList is re-raised whenever the tab changes.
        /// </summary>
        private OffersTab _offersTab;
        public OffersTab OffersTab
        {
            get => _offersTab;
            set
            {
                SetProperty(ref _offersTab, value);
                OnPropertyChanged(nameof(ShowResultList));
            }
        }

        private ObservableList<EstablishmentOffersViewModel> _establishmentOffers;
        public ObservableList<EstablishmentOffersViewModel> EstablishmentOffers
        {
            get => _establishmentOffers;
            set
            {
                // Assigning the instance that is already set does nothing, so the
                // CollectionChanged handler is attached once per list instance and the displayed
                // list must be replaced, not reassigned, to refresh.
                if (_establishmentOffers != value)
                {
                    _establishmentOffers = value;
                    // Braking change of observable list content -> si nouvelle observable
                    if (value != null)
                    {
                        _establishmentOffers.CollectionChanged += (sender, e) =>
                        {
                            OnPropertyChanged(nameof(EstablishmentOffers));
                            OnPropertyChanged(nameof(NbOffers));
                            OnPropertyChanged(nameof(NbEstablishments));
                            OnPropertyChanged(nameof(NbOfferText));
                        };
                    }
                    OnPropertyChanged(nameof(EstablishmentOffers));
                }
            }
        }

        /// <summary>
        /// Currencies fetched in InitializeAsync and handed to every mapped establishment item and
        /// to the map items; items mapped before it is filled receive null.
        /// </summary>
        private IEnumerable<CurrencyModel> _currencies { get; set; }

        private bool _backToTop = false;
        /// <summary>
        /// Set to true whenever a destination change, offer-type change or filter reset restarts
        /// paging at page 1; no code in this class sets it back to false.
        /// </summary>
        public bool BackToTop
        {
            get => _backToTop;
            set => SetProperty(ref _backToTop, value);
        }

        /// <summary>
        /// Exactly one of ShowPROffers, ShowConnectionNeededCTA and ShowPRNeededCTA is true: guests
        /// get the connection prompt, connected users without PR or Amis get the upgrade prompt,
        /// and the rest see exclusive offers.
        /// </summary>
        public bool ShowPROffers => IsConnected && (IsUserPR || IsUserAmis);
        /// <summary>
        /// Snapshots of connection and PR/Amis state, taken at construction, after a reload in
        /// OnAppearing and just before opening the sign-in or upgrade page; OnAppearing compares
        /// them with the current state to decide whether to reload.
        /// </summary>
        public bool WasConnectedLastAppearing { get; private set; }
        public bool WasUserPRLastAppearing { get; private set; }

        /// <summary>
        /// True while a next-page load runs; the can-execute check of LoadNextPageCommand refuses
        /// another page request meanwhile.
        /// </summary>
        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                if (isLoading != value)
                {
                    SetProperty(ref isLoading, value);
                }
            }
        }
        private bool isLoading = false;

        /// <summary>
        /// The establishment tab always shows its result list; the offer tab shows it only after an
        /// offer type has been picked, otherwise this returns false.
        /// </summary>
        public bool ShowResultList
        {
            get
            {
                return OffersTab != OffersTab.ByOffer || OfferTypeSelected != null;
            }
        }

        /// <summary>
        /// Filter list for the establishment tab: active regular types, exclusive offers for PR or
        /// Amis users, and possibly a CTA tile. The Selected flags of its items drive the
        /// establishment-tab queries.
        /// </summary>
        private List<OfferTypeViewModel> _offerTypeFilters;
        public List<OfferTypeViewModel> OfferTypeFilters
        {
            get => _offerTypeFilters;
            set => SetProperty(ref _offerTypeFilters, value);
        }

        /// <summary>
        /// Destination filter for the establishment tab; queries for that tab pass its Ids, which
        /// are null when no destination is chosen.
        /// </summary>
        private ResultItemDestinationViewModel _destinationSelected;
        public ResultItemDestinationViewModel DestinationSelected
        {
            get => _destinationSelected;
            set
            {
                // A new value marks the page busy, restarts paging of the current tab at page 1
                // and starts a load without awaiting it; that load clears IsBusy when it applies
                // its result.
                if (_destinationSelected != value)
                {
                    IsBusy = true;
                    SetProperty(ref _destinationSelected, value);
                    OnPropertyChanged(nameof(HasDestinationSelected));
                    OnPropertyChanged(nameof(DestinationSelectedText));

                    // Resetting the counter matters because a counter left at -1 would make
                    // LoadEstablishmentOffers return without fetching anything.
                    if (OffersTab == OffersTab.ByEstablishment)
                    {
                        pageNumberByEtablishment = 1;
                        BackToTop = true;
                    }
                    else if (OffersTab == OffersTab.ByOffer)
                    {
                        pageNumberByOffer = 1;
                        BackToTop = true;
                    }

                    _ = LoadEstablishmentOffers();
                }
            }
        }

        /// <summary>
        /// Destination filter for the offer tab, used by the offer-tab queries in place of
        /// DestinationSelected; its setter follows the same reset-and-reload steps.
        /// </summary>
        private ResultItemDestinationViewModel _destinationOfferSelected;
        public ResultItemDestinationViewModel DestinationOfferSelected
        {
            get => _destinationOfferSelected;
            set
            {
                if (_destinationOfferSelected != value)
                {
                    IsBusy = true;
                    SetProperty(ref _destinationOfferSelected, value);
                    OnPropertyChanged(nameof(HasDestinationSelected));
                    OnPropertyChanged(nameof(DestinationOfferSelectedText));

                    if (OffersTab == OffersTab.ByEstablishment)
                    {
                        pageNumberByEtablishment = 1;
                        BackToTop = true;
                    }
                    else if (OffersTab == OffersTab.ByOffer)
                    {
                        pageNumberByOffer = 1;
                        BackToTop = true;
                    }

                    _ = LoadEstablishmentOffers();
                }
            }
        }

        /// <summary>
        /// Exclusive offer types built by FillOffersTypes from special offers that have at least
        /// one establishment.
        /// </summary>
        private List<OfferTypeViewModel> _particularOffersTypes;
        public List<OfferTypeViewModel> ParticularOffersTypes
        {
            get => _particularOffersTypes;
            set => SetProperty(ref _particularOffersTypes, value);
        }

        /// <summary>
        /// Active regular offer types shown as the offer tab's list. It stays null until
        /// FillOffersTypes first runs, which TabTappedAction checks.
        /// </summary>
        private List<OfferTypeViewModel> _offersTypes;
        public List<OfferTypeViewModel> OffersTypes
        {
            get => _offersTypes;
            set => SetProperty(ref _offersTypes, value);
        }

        private OfferTypeViewModel _offerTypeSelected;
        public OfferTypeViewModel OfferTypeSelected
        {
            get => _offerTypeSelected;
            set
            {
                // Picking a different type restarts the current tab's paging at page 1. BackToTop
                // is set only for a non-null type, so going back to the type list leaves it
                // untouched.
                if (_offerTypeSelected != value)
                {
                    if (OffersTab == OffersTab.ByEstablishment)
                    {
                        pageNumberByEtablishment = 1;
                        if (value != null)
                            BackToTop = true;
                    }
                    else if (OffersTab == OffersTab.ByOffer)
                    {
                        pageNumberByOffer = 1;
                        if (value != null)
                            BackToTop = true;
                    }
                    SetProperty(ref _offerTypeSelected, value);
                }

                // These notifications fire even when the value is unchanged. Loading is left to
                // the caller, as in SeeOfferTypeEstablishmentsAction.
                OnPropertyChanged(nameof(ShowResultList));
                OnPropertyChanged(nameof(OfferTypeFilterOfferText));
            }
        }

        public bool ShowConnectionNeededCTA => !IsConnected;
        public bool ShowPRNeededCTA => IsConnected && (!IsUserPR && !IsUserAmis);

        /// <summary>
        /// Uses the singular resource for 0 or 1 and the plural one otherwise, e.g. NbOffers 0
        /// gives the singular text and 2 the plural.
        /// </summary>
        public string NbOfferText
        {
            get
            {
                string result;
                if (NbOffers <= 1)
                {
                    result = string.Format(AppResources.OfferNbOffer, NbOffers);
                }
                else
                {
                    result = string.Format(AppResources.OfferNbOffers, NbOffers);
                }

                return result;
            }
        }

        /// <summary>
        /// Same singular/plural choice, applied to the establishment count of the current tab.
        /// </summary>
        public string NbEtabText
        {
            get
            {
                string result;
                if (NbEstablishments <= 1)
                {
                    result = string.Format(AppResources.OfferTabNbEtabTitle, NbEstablishments);
                }
                else
                {
                    result = string.Format(AppResources.OfferTabNbEtabsTitle, NbEstablishments);
                }

                return result;
            }
        }

        /// <summary>
        /// Establishment totals are kept per tab: _nbEtablissements for the establishment tab and
        /// _nbEtablissementsByOffers for the offer tab. The getter and setter pick the field by
        /// OffersTab, so a value set while a tab is current lands in that tab's field.
        /// </summary>
        private int _nbEtablissementsByOffers = 0;
        private int _nbEtablissements = 0;
        public int NbEstablishments
        {
            get
            {
                if (OffersTab == OffersTab.ByEstablishment)
                {
                    return _nbEtablissements;
                }
                return _nbEtablissementsByOffers;
            }
            set
            {
                if (OffersTab == OffersTab.ByEstablishment)
                {
                    SetProperty(ref _nbEtablissements, value);
                    OnPropertyChanged(nameof(NbEtabText));
                }
                else
                {
                    SetProperty(ref _nbEtablissementsByOffers, value);
                    OnPropertyChanged(nameof(NbEtabText));
                }
            }
        }

        /// <summary>
        /// Offer count shared by both tabs. CountOffers overwrites it for the current tab, which is
        /// why TabTappedAction recounts after each switch.
        /// </summary>
        private int _nbOffers = 0;
        public int NbOffers
        {
            get => _nbOffers;
            set
            {
                SetProperty(ref _nbOffers, value);
                OnPropertyChanged(nameof(NbOfferText));
                OnPropertyChanged(nameof(NoResults));
            }
        }

        /// <summary>
        /// On the offer tab with a type picked, the title is the type name followed by a comma;
        /// otherwise it is the offer count, using the singular text for 0 or 1 and the plural
        /// above.
        /// </summary>
        public string EstablishmentListTitle
        {
            get
            {
                if (OffersTab == OffersTab.ByOffer && OfferTypeSelected != null)
                    return OfferTypeSelected.Name + ",";

                string result;
                if (NbOffers <= 1)
                {
                    result = string.Format(AppResources.OfferTabNbOfferTitle, NbOffers);
                }
                else
                {
                    result = string.Format(AppResources.OfferTabNbOffersTitle, NbOffers);
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the upper-cased empty-filter label when nothing is selected; otherwise the
        /// selected count comes first, e.g. two selected filters give "2 " followed by that label.
        /// </summary>
        public string OfferTypeFilterText
        {
            get
            {
                if (!HasOfferTypeFilterSelected)
                    return AppResources.OfferTabFilterOfferEmpty.ToUpper();

                var selectedCount = GetSelectedFilters(OfferTypeFilters).Count();
                return string.Format("{0} {1}", selectedCount, AppResources.OfferTabFilterOfferEmpty.ToUpper());
            }
        }

        /// <summary>
        /// Upper-cased name of the picked offer type, or an empty string when none is picked.
        /// </summary>
        public string OfferTypeFilterOfferText
        {
            get
            {
                if (OfferTypeSelected != null)
                    return OfferTypeSelected.Name.ToUpper();
                return string.Empty;
            }
        }

        /// <summary>
        /// The prefix is the SearchSeeAllText resource cut just before its {0} placeholder. A
        /// destination title that is longer than that prefix and starts with it loses the prefix,
        /// so a title formatted from that resource shows only the inserted part, upper-cased; any
        /// other title is upper-cased whole.
        /// </summary>
        public string DestinationSelectedText
        {
            get
            {
                if (!HasDestinationSelected || DestinationSelected == null)
                    return AppResources.OfferTabFilterAreaEmpty.ToUpper();

                var prefix = AppResources.SearchSeeAllText.Remove(AppResources.SearchSeeAllText.IndexOf("{0}"));
                if (DestinationSelected.Title.Length > prefix.Length && DestinationSelected.Title.Substring(0, prefix.Length).Equals(prefix))
                    return DestinationSelected.Title.Substring(prefix.Length).ToUpper();

                return DestinationSelected.Title.ToUpper();
            }
        }

        /// <summary>
        /// Same prefix stripping as DestinationSelectedText, applied to the offer tab's
        /// destination.
        /// </summary>
        public string DestinationOfferSelectedText
        {
            get
            {
                if (!HasDestinationSelected || DestinationOfferSelected == null)
                    return AppResources.OfferTabFilterAreaEmpty.ToUpper();

                var prefix = AppResources.SearchSeeAllText.Remove(AppResources.SearchSeeAllText.IndexOf("{0}"));
                if (DestinationOfferSelected.Title.Length > prefix.Length && DestinationOfferSelected.Title.Substring(0, prefix.Length).Equals(prefix))
                    return DestinationOfferSelected.Title.Substring(prefix.Length).ToUpper();

                return DestinationOfferSelected.Title.ToUpper();
            }
        }

        /// <summary>
        /// Checks only the destination that belongs to the current tab.
        /// </summary>
        public bool HasDestinationSelected
            => OffersTab == OffersTab.ByEstablishment && DestinationSelected != null
            || OffersTab == OffersTab.ByOffer && DestinationOfferSelected != null;

        /// <summary>
        /// True as soon as any item in OfferTypeFilters is selected, exclusive-offer filters
        /// included.
        /// </summary>
        public bool HasOfferTypeFilterSelected
        {
            get
            {
                foreach (var offerFilter in OfferTypeFilters)
                {
                    if (offerFilter.Selected)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Next page to request for each tab, starting at 1. The value -1 marks that an empty page
        /// came back; LoadEstablishmentOffers then returns without fetching until a filter change
        /// or a tab switch resets the counter.
        /// </summary>
        private short pageNumberByEtablishment = 1;
        private short pageNumberByOffer = 1;

        public ICommand TabTappedCommand { get; }
        public ICommand OpenMapCommand { get; }
        public ICommand GoToOfferTypeFilterPageCommand { get; }
        public ICommand TappedOfferTypeFilterCommand { get; }
        public ICommand ResetOfferTypeFiltersCommand { get; }
        public ICommand ApplyOfferTypeFiltersCommand { get; }
        public ICommand GoToDestinationFilterPageCommand { get; }
        public ICommand SeeOfferTypeEstablishmentsCommand { get; }
        public ICommand GoBackToOffersTypesListCommand { get; }
        public ICommand LoadNextPageCommand { get; private set; }
        public ICommand ConnectionNeededCommand { get; private set; }
        public ICommand PRNeededCommand { get; private set; }

        public OffersViewModel(
            INavigationService navigationService,
            IConfigurationService configurationService,
            IUserService userService,
            IOfferService offerService,
            ISearchService searchService,
            ICurrencyConverter currencyConverter) : base(navigationService, configurationService, userService)
        {
            // The page starts busy; the first load in InitializeAsync clears the flag when it
            // applies its result.
            IsBusy = true;
            _offerService = offerService;
            _searchService = searchService;
            _currencyConverter = currencyConverter;
            // The starting state is recorded so that OnAppearing reloads only after it changes.
            WasConnectedLastAppearing = IsConnected;
            WasUserPRLastAppearing = IsUserPR || IsUserAmis;
            PageTitle = AppResources.OfferTitleSpecialOffers;
            SelectedTabbedBarItem = TabbedBarItems.Offers;

            _establishmentOffersByEstablishment = new ObservableList<EstablishmentOffersViewModel>();
            _establishmentOffersByOffer = new ObservableList<EstablishmentOffersViewModel>();

            TabItems = new List<TileViewModel>
            {
                new TileViewModel(AppResources.OfferTabEtabName.ToUpper(), string.Empty),
                new TileViewModel(AppResources.OfferTabOfferName.ToUpper(), string.Empty)
            };
            // Starting on the establishment tab matches index 0 of TabItems.
            OffersTab = OffersTab.ByEstablishment;

            TabTappedCommand = new Command(async () => await TabTappedAction());
            GoToOfferTypeFilterPageCommand = new Command(async () => await GoToOfferTypeFilterPageAction());
            TappedOfferTypeFilterCommand = new Command<ItemTappedEventArgs>(TappedOfferTypeFilterAction);
            ResetOfferTypeFiltersCommand = new Command(async () =>
            {
                await ResetOfferTypeFiltersAction();
            });
            // Applying filters restarts only establishment-tab paging, since the multi-select
            // filters feed only the establishment-tab queries.
            ApplyOfferTypeFiltersCommand = new Command(async () =>
            {
                IsBusy = true;
                pageNumberByEtablishment = 1;
                await LoadEstablishmentOffers();
                IsBusy = false;
            });
            GoToDestinationFilterPageCommand = new Command(async () => await GoToDestinationFilterPageAction());
            OpenMapCommand = new Command(async () => await OpenMapAction());
            SeeOfferTypeEstablishmentsCommand = new Command<OfferTypeViewModel>(async item => await SeeOfferTypeEstablishmentsAction(item));
            GoBackToOffersTypesListCommand = new Command(async () => await GoBackToOffersTypesListAction());
            // A next page is allowed only while no page load runs and the current tab's counter is
            // positive, so -1, which means no more pages, blocks it.
            LoadNextPageCommand = new Command(async () => await LoadNextPageAction(), () => { return !IsLoading && ((OffersTab == OffersTab.ByOffer && pageNumberByOffer > 0) || (OffersTab == OffersTab.ByEstablishment && pageNumberByEtablishment > 0)); });
            ConnectionNeededCommand = new Command(async () => await ConnectionNeededAction());
            PRNeededCommand = new Command(async () => await PRNeededAction());
        }

        /// <summary>
        /// Order matters: currencies must be present before results are mapped, and
        /// OfferTypeFilters must exist before LoadEstablishmentOffers reads it.
        /// </summary>
        public override async Task InitializeAsync(object navigationData = null)
        {
            _currencies = await _configurationService.GetCurrencies(_configurationService.CurrentLanguageDefinition.ToApiValue);
            await _userService.GetFavoriteIds(_configurationService.CurrentLanguageDefinition.ToApiValue);

            await LoadOfferTypeForFilter();
            await LoadEstablishmentOffers();
            IsBusy = false;
        }

        /// <summary>
        /// Rebuilds OfferTypeFilters from scratch, so earlier selections are lost. Active types are
        /// mapped first, and a null service result gives an empty list.
        /// </summary>
        public async Task LoadOfferTypeForFilter()
        {
            var list = await _offerService.GetOffersTypes(_configurationService.CurrentLanguageDefinition.ToApiValue);
            OfferTypeFilters = list?.FindAll(type => type.Active).Select(i => Map(i)).ToList() ?? new List<OfferTypeViewModel>(0);

            // For connected PR or Amis users, the exclusive types' ids are sent to
            // GetOffersForType, and the special offers with at least one establishment are
            // inserted at the front of the list; for anyone else the exclusive types are removed.
            if (!ShowConnectionNeededCTA && !ShowPRNeededCTA)
            {
                var arrayOffersTypeEstablishmentIds = list?.FindAll(type => type.IsParticularOffer)
                    .Select(i => i.Id).ToArray();
                if (OfferTypeFilters.Count(type => type.IsParticularOffer) >= 0)
                {
                    var results = await _offerService.GetOffersForType(_configurationService.CurrentLanguageDefinition.ToApiValue, arrayOffersTypeEstablishmentIds);

                    if (results != null && results.Count > 0)
                        OfferTypeFilters.InsertRange(0, results.FindAll(poffer => poffer.Etablissements.Count() > 0).Select(poffer => Map(poffer)));
                }
            }
            else
            {
                OfferTypeFilters.RemoveAll(type => type.IsParticularOffer);
            }

            // A CTA tile with id 0 is appended for guests or for connected users without PR or
            // Amis; TappedOfferTypeFilterAction sends taps on it to sign-in or upgrade instead of
            // toggling it.
            if (ShowConnectionNeededCTA)
            {
                OfferTypeFilters.Add(new OfferTypeViewModel(0, true, AppResources.OfferPRExclusives, AppResources.OfferConnectionNeeded, 0, NavigationService, string.Empty, OfferCTAType.ConnectionNeededCTA));
            }
            else if (ShowPRNeededCTA)
            {
                OfferTypeFilters.Add(new OfferTypeViewModel(0, true, AppResources.OfferPRExclusives, AppResources.OfferPRNedded, 0, NavigationService, string.Empty, OfferCTAType.PRNeededCTA));
            }
        }

        /// <summary>
        /// Reloads only when the user became connected, or became PR or Amis, since the snapshots
        /// were taken, e.g. after coming back from the sign-in page; becoming disconnected does not
        /// trigger a reload here.
        /// </summary>
        public override async void OnAppearing()
        {
            base.OnAppearing();

            if (IsConnected && !WasConnectedLastAppearing || (IsUserPR || IsUserAmis) && !WasUserPRLastAppearing)
            {
                IsBusy = true;
                await LoadOfferTypeForFilter();
                await FillOffersTypes();
                // Results are reloaded only when an offer type is picked; LoadEstablishmentOffers
                // then refreshes whichever tab is current.
                if (OfferTypeSelected != null)
                {
                    await LoadEstablishmentOffers();
                }

                OnPropertyChanged(nameof(ShowConnectionNeededCTA));
                OnPropertyChanged(nameof(ShowPRNeededCTA));
                OnPropertyChanged(nameof(EstablishmentOffers));
                OnPropertyChanged(nameof(OffersTab));
                OnPropertyChanged(nameof(ParticularOffersTypes));
                OnPropertyChanged(nameof(ShowPROffers));
                // Refreshing the snapshots keeps the next appearance from reloading again for the
                // same change.
                WasConnectedLastAppearing = IsConnected;
                WasUserPRLastAppearing = IsUserPR || IsUserAmis;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Advances the current tab's counter and loads that page. IsLoading brackets the load so
        /// the command cannot start an overlapping one.
        /// </summary>
        private async Task LoadNextPageAction()
        {
            IsLoading = true;
            if (OffersTab == OffersTab.ByEstablishment)
            {
                pageNumberByEtablishment++;
            }
            else
            {
                pageNumberByOffer++;
            }
            await LoadEstablishmentOffers();
            IsLoading = false;
        }

        /// <summary>
        /// Loads the current tab's page at its counter, replacing the tab's list on page 1 and
        /// appending on later pages, then copies the list into EstablishmentOffers through
        /// ApplyEstablishmentOffers.
        /// </summary>
        public async Task LoadEstablishmentOffers()
        {
            // Clearing the modal stack first dismisses a filter page left open, as when Apply or
            // Reset is tapped there.
            await NavigationService.ClearModalStack();
            OnPropertyChanged(nameof(HasOfferTypeFilterSelected));
            OnPropertyChanged(nameof(HasDestinationSelected));
            OnPropertyChanged(nameof(OfferTypeFilterText));
            OnPropertyChanged(nameof(DestinationSelectedText));
            if (OffersTab == OffersTab.ByEstablishment)
            {
                // A counter of -1 means the previous request returned no items, so nothing more is
                // fetched.
                if (pageNumberByEtablishment != -1)
                {
                    // Selected regular filters go in the type-id argument and selected exclusive
                    // filters in the last id argument; the destination Ids are null when no
                    // destination is chosen.
                    var page = await _offerService.GetEstablishmentOffers(_configurationService.CurrentLanguageDefinition.ToApiValue,
                        OfferTypeFilters.FindAll(offer => offer.Selected && !offer.IsParticularOffer).Select(offerTypeViewModel => offerTypeViewModel.Id).ToArray(),
                        DestinationSelected?.Ids, null, OfferTypeFilters.FindAll(offer => offer.Selected && offer.IsParticularOffer).Select(offerTypeViewModel => offerTypeViewModel.Id).ToArray(), pageNumberByEtablishment, NB_ITEM_PER_PAGE);
                    // The total offer count is refreshed only with the first page.
                    if (pageNumberByEtablishment == 1)
                    {
                        await CountOffers();
                    }
                    // On page 1 an empty result empties the list and zeroes both counts; on any
                    // page it ends paging with -1. IsBusy is cleared here because the early return
                    // skips the final ApplyEstablishmentOffers.
                    if (page == null || page.Items.Count == 0)
                    {
                        if (pageNumberByEtablishment == 1)
                        {
                            _establishmentOffersByEstablishment.Clear();
                            NbEstablishments = 0;
                            NbOffers = 0;
                            ApplyEstablishmentOffers();
                        }
                        pageNumberByEtablishment = -1;
                        IsBusy = false;
                        return;
                    }

                    // TotalItems from the page becomes the establishment count of the current tab.
                    NbEstablishments = page.TotalItems;
                    var offers = page?.Items.Select(i => Map(i)).ToList() ?? new List<EstablishmentOffersViewModel>(0);

                    // On page 1 the shown list is replaced by an empty one and the accumulated
                    // list is cleared before the new items are added, so later pages append to a
                    // fresh list.
                    if ((OffersTab == OffersTab.ByEstablishment && pageNumberByEtablishment == 1) || (OffersTab == OffersTab.ByOffer && pageNumberByOffer == 1))
                    {
                        EstablishmentOffers = new ObservableList<EstablishmentOffersViewModel>();
                        _establishmentOffersByEstablishment.Clear();
                    }

                    if (offers != null && offers.Any())
                    {
                        _establishmentOffersByEstablishment.AddRange(offers);
                    }
                }
                else
                {
                    return;
                }
            }
            else if (pageNumberByOffer != -1)
            {
                // The offer tab fetches only after a type is picked. With none, control falls
                // through to ApplyEstablishmentOffers, which shows the offer-tab list, possibly
                // empty, and clears IsBusy.
                if (OfferTypeSelected != null)
                {
                    // A regular type is sent as the single type id. An exclusive type is sent in
                    // the last id argument with no regular types, the same split the establishment
                    // tab applies to selected filters.
                    if (!OfferTypeSelected.IsParticularOffer)
                    {
                        var page = await _offerService.GetEstablishmentOffers(_configurationService.CurrentLanguageDefinition.ToApiValue,
                            new List<OfferTypeViewModel> { OfferTypeSelected }.Select(offerTypeViewModel => offerTypeViewModel.Id).ToArray(),DestinationOfferSelected?.Ids, null, null, pageNumberByOffer, NB_ITEM_PER_PAGE);
                        if (pageNumberByOffer == 1)
                        {
                            await CountOffers();
                        }
                        // Same empty-page handling as the establishment tab, ending offer-tab
                        // paging with -1.
                        if (page == null || page.Items.Count == 0)
                        {
                            if (pageNumberByOffer == 1)
                            {
                                _establishmentOffersByOffer.Clear();
                                NbEstablishments = 0;
                                NbOffers = 0;
                                ApplyEstablishmentOffers();
                            }
                            pageNumberByOffer = -1;
                            IsBusy = false;
                            return;
                        }

                        if ((OffersTab == OffersTab.ByEstablishment && pageNumberByEtablishment == 1) || (OffersTab == OffersTab.ByOffer && pageNumberByOffer == 1))
                        {
                            EstablishmentOffers = new ObservableList<EstablishmentOffersViewModel>();
                            _establishmentOffersByOffer.Clear();
                        }

                        NbEstablishments = page.TotalItems;
                        var offers = page?.Items?.Select(i => Map(i)).ToList();
                        if(offers != null && offers.Any())
                        {
                            _establishmentOffersByOffer.AddRange(offers);
                        }
                    }
                    else
                    {
                        // For an exclusive type the id goes in the last argument and the
                        // regular-type argument is null.
                        var page = await _offerService.GetEstablishmentOffers(_configurationService.CurrentLanguageDefinition.ToApiValue, null, DestinationOfferSelected?.Ids, null, new List<OfferTypeViewModel> { OfferTypeSelected }.Select(OfferTypeViewModel => OfferTypeViewModel.Id).ToArray(), pageNumberByOffer, NB_ITEM_PER_PAGE);
                        if (pageNumberByOffer == 1)
                        {
                            await CountOffers();
                        }
                        if (page == null || page.Items.Count == 0)
                        {
                            if (pageNumberByOffer == 1)
                            {
                                _establishmentOffersByOffer.Clear();
                                NbEstablishments = 0;
                                NbOffers = 0;
                                ApplyEstablishmentOffers();
                            }
                            pageNumberByOffer = -1;
                            IsBusy = false;
                            return;
                        }

                        if ((OffersTab == OffersTab.ByEstablishment && pageNumberByEtablishment == 1) || (OffersTab == OffersTab.ByOffer && pageNumberByOffer == 1))
                        {
                            EstablishmentOffers = new ObservableList<EstablishmentOffersViewModel>();
                            _establishmentOffersByOffer.Clear();
                        }

                        NbEstablishments = page.TotalItems;
                        var offers = page?.Items?.Select(i => Map(i)).ToList();
                        if (offers != null && offers.Any())
                        {
                            _establishmentOffersByOffer.AddRange(offers);
                        }
                    }

                }
            }
            else
            {
                return;
            }

            // Reached after a non-empty page, or on the offer tab when no type is picked.
            ApplyEstablishmentOffers();
        }

        /// <summary>
        /// Asks the service for the offer count using the same filters as the current tab's page
        /// query and stores it in NbOffers. On the offer tab with no type picked, NbOffers keeps
        /// its previous value.
        /// </summary>
        public async Task CountOffers()
        {
            if (OffersTab == OffersTab.ByEstablishment)
            {
                var result = await _offerService.CountEstabishmentOffers(_configurationService.CurrentLanguageDefinition.ToApiValue,
                       OfferTypeFilters.FindAll(offer => offer.Selected && !offer.IsParticularOffer).Select(offerTypeViewModel => offerTypeViewModel.Id).ToArray(),
                       DestinationSelected?.Ids, null, OfferTypeFilters.FindAll(offer => offer.Selected && offer.IsParticularOffer).Select(offerTypeViewModel => offerTypeViewModel.Id).ToArray());
                NbOffers = result.Count;
            }
            else if (OfferTypeSelected != null)
            {
                if (!OfferTypeSelected.IsParticularOffer)
                {
                    var result = await _offerService.CountEstabishmentOffers(_configurationService.CurrentLanguageDefinition.ToApiValue,
                    new List<OfferTypeViewModel> { OfferTypeSelected }.Select(offerTypeViewModel => offerTypeViewModel.Id).ToArray(),
                    DestinationOfferSelected?.Ids, null, null);
                    NbOffers = result.Count;
                }
                else
                {
                    var result = await _offerService.CountEstabishmentOffers(_configurationService.CurrentLanguageDefinition.ToApiValue,
                        null,
                        DestinationOfferSelected?.Ids, null, new List<OfferTypeViewModel> { OfferTypeSelected }.Select(OfferTypeViewModel => OfferTypeViewModel.Id).ToArray());
                    NbOffers = result.Count;
                }
            }
        }

        /// <summary>
        /// Copies the current tab's accumulated list into a new ObservableList through
        /// Device.BeginInvokeOnMainThread, so the assignment may run after this method returns;
        /// EstablishmentListTitle and IsBusy are updated right away.
        /// </summary>
        private void ApplyEstablishmentOffers()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Copying keeps the accumulated list apart from the shown one, so later AddRange
                // calls on the accumulated list do not change what is shown until the next apply.
                EstablishmentOffers = new ObservableList<EstablishmentOffersViewModel>(OffersTab == OffersTab.ByEstablishment ? _establishmentOffersByEstablishment : _establishmentOffersByOffer);
                OnPropertyChanged(nameof(EstablishmentOffers));

            });
            OnPropertyChanged(nameof(EstablishmentListTitle));
            IsBusy = false;
        }

        /// <summary>
        /// Fetches the offer types again and splits them: exclusive ones are looked up as special
        /// offers by id and kept when they have at least one establishment, and active regular ones
        /// fill OffersTypes.
        /// </summary>
        private async Task FillOffersTypes()
        {
            var offersTypes = await _offerService.GetOffersTypes(_configurationService.CurrentLanguageDefinition.ToApiValue);

            if (offersTypes.Count(type => type.IsParticularOffer && type.Active) >= 0)
            {
                var arrayOffersTypeEstablishmentIds = offersTypes?.FindAll(type => type.IsParticularOffer).Select(i => i.Id).ToArray();
                var postOffersTypes = await _offerService.GetOffersForType(_configurationService.CurrentLanguageDefinition.ToApiValue, arrayOffersTypeEstablishmentIds);
                ParticularOffersTypes = postOffersTypes?.FindAll(poffer => poffer.Etablissements.Count() > 0).Select(i => Map(i)).ToList() ?? new List<OfferTypeViewModel>(0);
            }

            OffersTypes = offersTypes?.FindAll(type => !type.IsParticularOffer && type.Active).Select(i => Map(i)).ToList() ?? new List<OfferTypeViewModel>(0);
        }

        /// <summary>
        /// Returns the selected items lazily, or null for a null input.
        /// </summary>
        private IEnumerable<OfferTypeViewModel> GetSelectedFilters(IEnumerable<OfferTypeViewModel> items)
        {
            if (items == null)
                return null;

            return items.Where(item => item.Selected);
        }

        /// <summary>
        /// Records the PR/Amis state before opening the upgrade page, so OnAppearing can tell on
        /// return whether the user gained access.
        /// </summary>
        private async Task PRNeededAction()
        {
            WasUserPRLastAppearing = IsUserPR || IsUserAmis;
            await this.PushTo<BeSpokeViewModel>();
        }

        /// <summary>
        /// Same pattern for sign-in: the state is recorded, then the connection page opens on its
        /// sign-in tab, with this view model's type passed in the parameters.
        /// </summary>
        private async Task ConnectionNeededAction()
        {
            WasConnectedLastAppearing = IsConnected;
            var param = new ConnectionParams(ConnectionTab.SignIn, typeof(OffersViewModel), false);
            await this.PushTo<ConnectionViewModel>(param);
        }

        private async Task TabTappedAction()
        {
            // Tab 0 shows establishments, any other index shows offers. The stored list is shown
            // again and the page set to match the pages it holds, which re-enables paging after it
            // reached -1.
            if (SeletectedTab == 0)
            {
                IsBusy = true;
                // E.g. 23 stored items give (23 + 9) / 10 = 3, so the next page loaded is 4; an
                // empty list gives 1.
                pageNumberByEtablishment = (short)Math.Max(1, (_establishmentOffersByEstablishment.Count + NB_ITEM_PER_PAGE - 1) / NB_ITEM_PER_PAGE);
                OffersTab = OffersTab.ByEstablishment;
                ApplyEstablishmentOffers();
                // The count is fetched again because NbOffers is shared between the tabs.
                await CountOffers();

                OnPropertyChanged(nameof(NbEstablishments));
                OnPropertyChanged(nameof(NbEtabText));
                OnPropertyChanged(nameof(ShowResultList));
            }
            else
            {
                // Busy is shown only when a picked type has results to refresh; with no type the
                // offer-type list is shown instead.
                if (OfferTypeSelected != null)
                    IsBusy = true;
                pageNumberByOffer = (short)Math.Max(1, (_establishmentOffersByOffer.Count + NB_ITEM_PER_PAGE - 1) / NB_ITEM_PER_PAGE);
                OffersTab = OffersTab.ByOffer;

                ApplyEstablishmentOffers();
                await CountOffers();

                OnPropertyChanged(nameof(NbEstablishments));
                OnPropertyChanged(nameof(NbEtabText));

                // Offer types are loaded only on the first visit to the offer tab.
                if (OffersTypes == null)
                    await FillOffersTypes();

                OnPropertyChanged(nameof(ShowResultList));
            }
            OnPropertyChanged(nameof(EstablishmentListTitle));
            IsBusy = false;
        }

        /// <summary>
        /// Opens the offer-type filter page modally with this view model as its data;
        /// LoadEstablishmentOffers and ResetOfferTypeFiltersAction close it later by clearing the
        /// modal stack.
        /// </summary>
        private Task GoToOfferTypeFilterPageAction()
        {
            return NavigationService.PushModal(typeof(OfferTypeFilterPage), this);
        }

        /// <summary>
        /// Plain filters toggle their selection without reloading, so results change only when
        /// Apply or Reset runs. CTA tiles open sign-in or the upgrade page instead.
        /// </summary>
        private async void TappedOfferTypeFilterAction(ItemTappedEventArgs args)
        {
            if (!(args.Item is OfferTypeViewModel item))
                return;

            if (item.OfferCTAType == OfferCTAType.NoCTA)
            {
                item.Selected = !item.Selected;
                OnPropertyChanged(nameof(HasOfferTypeFilterSelected));
                OnPropertyChanged(nameof(OfferTypeFilterText));
            }
            else if (item.OfferCTAType == OfferCTAType.ConnectionNeededCTA)
            {
                await ConnectionNeededAction();
            }
            else
            {
                await PRNeededAction();
            }
        }

        /// <summary>
        /// Closes the filter page, clears every selection and reloads from page 1 only if at least
        /// one filter was selected, so resetting an empty selection makes no request.
        /// </summary>
        private async Task ResetOfferTypeFiltersAction()
        {
            await NavigationService.ClearModalStack();
            var hasChanged = false;
            foreach (var offerType in OfferTypeFilters)
            {
                if (offerType.Selected)
                {
                    hasChanged = true;
                    offerType.Selected = false;
                }
            }

            if (hasChanged)
            {
                IsBusy = true;
                OnPropertyChanged(nameof(HasOfferTypeFilterSelected));
                OnPropertyChanged(nameof(OfferTypeFilterText));
                if (OffersTab == OffersTab.ByEstablishment)
                {
                    pageNumberByEtablishment = 1;
                    BackToTop = true;
                }
                else
                {
                    pageNumberByOffer = 1;
                    BackToTop = true;
                }
                await LoadEstablishmentOffers();
                IsBusy = false;
            }
        }

        /// <summary>
        /// Opens the destination filter page with this view model as its parameter.
        /// </summary>
        private Task GoToDestinationFilterPageAction()
        {
            return this.PushTo<DestinationFilterViewModel>(this);
        }

        /// <summary>
        /// Opens a map of the shown establishments. With an empty list nothing is pushed and only
        /// IsBusy toggles.
        /// </summary>
        private async Task OpenMapAction()
        {
            IsBusy = true;

            if (EstablishmentOffers.Any())
            {
                var mapViewModel = new SearchResultMapViewModel(NavigationService, _configurationService, _searchService, _currencyConverter, _userService)
                {
                    FromDate = null,
                    UntilDate = null,
                    SortOrder = false,
                    SortProperty = "name",
                    IsResultMap = true
                };

                // Each result contributes the first item of its Establishment collection and null
                // items are dropped; each remaining map item is given the currencies, the offer
                // service and the converter.
                var searchItems = EstablishmentOffers.Select(i => i.Establishment.First()).Where(i => i != null).ToList();
                searchItems.ForEach(i =>
                {
                    i.Currencies = _currencies;
                    i.OfferService = _offerService;
                    i.CurrencyConverter = _currencyConverter;
                });

                await mapViewModel.InitializeAsync(new ObservableList<HotelItemViewModel>(searchItems), mapViewModel.IsResultMap);
                await NavigationService.PushModal(typeof(Views.SearchResultMap), mapViewModel);
            }

            IsBusy = false;
        }

        /// <summary>
        /// Ignores a null item or one without a name. Otherwise it picks the type and loads,
        /// relying on the setter to reset the current tab's page to 1 when the type changes.
        /// </summary>
        private async Task SeeOfferTypeEstablishmentsAction(OfferTypeViewModel item)
        {
            if (item is null || string.IsNullOrEmpty(item.Name))
                return;
            IsBusy = true;
            OfferTypeSelected = item;
            await LoadEstablishmentOffers();
            OnPropertyChanged(nameof(ShowResultList));
            IsBusy = false;
        }

        /// <summary>
        /// Returns to the offer-type list: the selection is dropped, the offer-tab results are
        /// cleared, and the empty list is applied so no stale results remain when another type is
        /// picked.
        /// </summary>
        private Task GoBackToOffersTypesListAction()
        {
            OfferTypeSelected = null;
            _establishmentOffersByOffer.Clear();
            ApplyEstablishmentOffers();
            OnPropertyChanged(nameof(ShowResultList));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Wraps one establishment with its offers and attaches the shared currencies and
        /// converter.
        /// </summary>
        private EstablishmentOffersViewModel Map(EstablishmentOffers item)
        {
            return new EstablishmentOffersViewModel(NavigationService, _configurationService, _userService)
            {
                Currencies = _currencies,
                CurrencyConverter = _currencyConverter,
                OffersInstance = item.Offers.ToList(),
                DigitalPassportEstablishment = item.Establishment
            };
        }

        /// <summary>
        /// Exclusive types are shown under a fixed resource title instead of their own name, and
        /// every mapped type has no CTA.
        /// </summary>
        private OfferTypeViewModel Map(OfferType item)
        {
            return new OfferTypeViewModel(item.Id, item.IsParticularOffer,
                               item.IsParticularOffer ? AppResources.OfferTitlteYourExclusivesOffers : item.Name,
                               item.SubTitle, item.NbOffers, NavigationService, "", OfferCTAType.NoCTA);
        }

        /// <summary>
        /// Special offers always map to exclusive filters. The description is cleaned with
        /// CleanHtmlList for the subtitle, and the establishment count goes in the argument
        /// position that Map(OfferType) fills with NbOffers.
        /// </summary>
        private OfferTypeViewModel Map(SpecialOffer i)
        {
            var id = i.Id;
            var isParticularOffer = true;
            var name = i.Name;
            var subtitle = i.Description.CleanHtmlList();
            var useImageUrl = string.Empty;
            var etablissements = i.Etablissements.Count();
            return new OfferTypeViewModel(id, isParticularOffer, name, subtitle, etablissements, NavigationService, useImageUrl, OfferCTAType.NoCTA);
        }

        /// <summary>
        /// True when the shared offer count is 0; the NbOffers setter raises the change for this
        /// property.
        /// </summary>
        public bool NoResults => NbOffers == 0;
    }
}
