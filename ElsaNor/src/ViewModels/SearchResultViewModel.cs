/*
 * Runs a paged establishment search from the parameter object the page was opened with (free text,
 * destination, around me or inspire me) and shows the results as HotelItemViewModel items.
 * InitializeAsync stores that object, loads currencies and filter groups, then runs the first
 * SendSearch. Later searches go through LoadFirstPageAction or LoadNextPageAction, which set
 * nextPageIndex before calling SendSearch. SendSearch picks the service call from the stored
 * parameters and adds the calendar dates, selected filters, sort and room count; AddNewItems then
 * maps each result through Map, replacing the list on page 1 and appending on later pages.
 * Calendar dates are written to an in-memory cache entry on every calendar change and read back in
 * the constructor.
 */
using Akavache;
using MvvmHelpers;
using Plugin.Multilingual;
using ElsaNor.Controls;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Converters;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Configuration;
using ElsaNor.Models.Establishment;
using ElsaNor.Models.Search;
using ElsaNor.Resources;
using ElsaNor.Utils;
using ElsaNor.ViewParameters;
using ElsaNor.Views;
using ElsaNor.Views.Modals;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace ElsaNor.ViewModels
{
    /// <summary>
    /// Search view model.
    /// </summary>
    public class SearchResultViewModel : BaseListHotelItemViewModel
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ElsaNor.ViewModels.SearchResultViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">Navigation service.</param>        
        /// <param name="searchService">SearchService.</param>    
        /// <param name="configurationService">ConfigurationService.</param>
        /// <param name="currencyConverter">Currency Converter Service.</param>
        /// <param name="userService">User service.</param>
        /// <param name="cacheService">Cache Service.</param>
        public SearchResultViewModel(INavigationService navigationService,
                                    ISearchService searchService,
                                    IConfigurationService configurationService,
                                    ICurrencyConverter currencyConverter,
                                    IUserService userService,
                                    ICacheService cacheService)
                                    : base(navigationService,
                                           configurationService,
                                           userService,
                                           false)
        {
            _currencyConverter = currencyConverter;

            // Opening the map builds a separate map view model and shows it as a modal; IsBusy
            // covers both its initialization and the push.
            OpenMapCommand = new Command(async () =>
            {
                IsBusy = true;

                // The map view model gets the same query state that SendSearch uses: dates only
                // for hotel and establishment tabs and only once chosen, leaf filter ids from
                // GetSelectedFilters, descending order only for PriceDesc, and the selected room
                // Id as the room count.
                SearchResultMapViewModel mapViewModel = new SearchResultMapViewModel(
                    navigationService,
                    configurationService,
                    searchService,
                    currencyConverter,
                    userService)
                {
                    FromDate = (CurrentType == SearchTab.Hotel || CurrentType == SearchTab.Etablissement) && Calendar.From != DateTime.MinValue ? Calendar.From : (DateTime?)null,
                    UntilDate = (CurrentType == SearchTab.Hotel || CurrentType == SearchTab.Etablissement) && Calendar.Until != DateTime.MinValue ? Calendar.Until : (DateTime?)null,
                    SelectedFilters = GetSelectedFilters(Filters)
                                                    .Select(filter => filter.Id)
                                                    .ToArray(),
                    SortOrder = SelectedSortItem?.SortType == SortType.PriceDesc,
                    SortProperty = (SelectedSortItem?.SortType ?? SortType.Name) == SortType.Name ? (CurrentType == SearchTab.Restaurant ? "restaurantName" : "name") : (CurrentType == SearchTab.Restaurant ? "minPriceEur" : "minPriceEur"),
                    NbSelectedRooms = SelectedRoom.Id,
                    IsResultMap = true
                };

                // InitializeAsync is awaited with the stored navigation parameters before the
                // push, so the modal is shown only after that call completes.
                await mapViewModel.InitializeAsync(_navigationData);

                await NavigationService.PushModal(typeof(SearchResultMap), mapViewModel);

                IsBusy = false;
            });
            OpenFilterCommand = new Command(async () => { await OpenFilterAction(); });
            ResetFiltersCommand = new Command(async () => { await ResetFiltersAction(); });

            // A tap toggles a filter's Selected flag without searching; the search runs later,
            // through the first-page or reset path.
            TappedFilterCommand = new Command<ItemTappedEventArgs>(TappedFilterAction);
            // The first page can load whenever no load is running. The next page also needs
            // initialization to be done and nextPageIndex above zero. AddNewItems sets
            // nextPageIndex to -1 once a page returns nothing, which stops further page requests.
            LoadFirstPageCommand = new Command(
                async () => await LoadFirstPageAction(),
                () => { return !IsLoading; });
            LoadNextPageCommand = new Command(
                async () => await LoadNextPageAction(),
                () => { return IsInitialized && !IsLoading && nextPageIndex > 0; });

            // Sending a search goes through the first-page action, so the page index is reset to 1
            // and open modals are closed first.
            SendSearchCommand = new Command(async () => await LoadFirstPageAction());

            OpenCalendarCommand = new Command(async () => { await OpenCalendarAction(); });

            Items = new ObservableRangeCollection<HotelItemViewModel>();
            // Assigning through the Filters setter attaches the CollectionChanged handler that
            // refreshes HasFilterSelected and FilterCta.
            Filters = new ObservableList<FilterItemViewModel>();

            _searchService = searchService;
            _cacheService = cacheService;
            SelectedTabbedBarItem = TabbedBarItems.Search;

            // The busy state stays on until InitializeAsync finishes.
            IsBusy = true;

            // DateTime.MinValue in both dates means no dates are chosen. HasDateSelected,
            // DatesSelectedText and the date arguments of every search compare against MinValue.
            Calendar = new CalendarViewModel(navigationService, configurationService, userService)
            {
                From = DateTime.MinValue,
                Until = DateTime.MinValue
            };

            // Dates from an earlier instance come back from the in-memory cache as a pair of tick
            // counts, written by Calendar_PropertyChanged. A stored start of MinValue ticks counts
            // as no dates, so nothing is restored.
            Tuple<long, long> datesSelected = _cacheService.GetObjectFromCache<Tuple<long, long>>(StorageType.InMemory, "SearchDatesSelected");

            if (datesSelected != null && datesSelected.Item1 != DateTime.MinValue.Ticks)
            {
                Calendar.From = new DateTime(datesSelected.Item1);
                Calendar.Until = new DateTime(datesSelected.Item2);
                Calendar.FillDates();
            }

            // The handler is attached only after the restore, so setting the restored dates does
            // not immediately write them back to the cache.
            Calendar.PropertyChanged += Calendar_PropertyChanged;
            // Closing the calendar modal reruns the first-page search with whatever dates are set
            // at that moment.
            Calendar.CloseModalNavigationCommand = new Command(async () => await LoadFirstPageAction());
            // Validation is enabled only while From is set, Until is not DateTime.MaxValue and the
            // two dates differ. Validating also reruns the first-page search.
            Calendar.ValidateDateCommand = new Command(async () => await LoadFirstPageAction(), () => { return Calendar.From != DateTime.MinValue && Calendar.Until != DateTime.MaxValue && Calendar.From != Calendar.Until; });

            PageTitle = AppResources.SearchPageTitle;

            // Room choices 1 to 4 use their count as Id, and SelectedRoom.Id is what the searches
            // send as the room count. For example, Id 2 gets the plural label: "2 " plus
            // SearchRoomsLabel, upper-cased.
            List<FilterItemViewModel> rooms = Enumerable.Range(1, 4).Select(s => new FilterItemViewModel
            {
                Id = s,
                Label = $"{s} {(s > 1 ? AppResources.SearchRoomsLabel : AppResources.SearchRoomLabel)}".ToUpper(),
                Selected = true
            })
                                       .ToList();

            // The leading prompt entry also has Id 1 and is the initial selection, so a search
            // made before any pick asks for one room.
            var roomsFilter = new FilterItemViewModel { Id = 1, Label = AppResources.SearchRoomsCta.ToUpper() };

            rooms.Insert(0, roomsFilter);

            Rooms = rooms;
            SelectedRoom = roomsFilter;

            // SortType.None is the prompt entry. SendSearch treats it like Name, and also falls
            // back to Name when no sort item is selected.
            SortItems = new List<SortItem>
            {
                new SortItem { SortType = SortType.None, Label = AppResources.SearchSortByCta },
                new SortItem { SortType = SortType.Name, Label = AppResources.SearchSortByName },
                new SortItem { SortType = SortType.PriceAsc, Label = AppResources.SearchSortByPriceAsc },
                new SortItem { SortType = SortType.PriceDesc, Label = AppResources.SearchSortByPriceDesc }
            };
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="SearchResultViewModel"/> class.
        /// </summary>
        ~SearchResultViewModel() {
            // Detaches the calendar handler attached in the constructor.
            Calendar.PropertyChanged -= Calendar_PropertyChanged;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Raises the appearing event.
        /// </summary>
        public override void OnAppearing() {
            // Each time the page appears, the user service's current favorite ids are reapplied to
            // the items already listed, without a new search.
            ApplyFavorites(_userService.FavoriteIdDictionary);
        }

        /// <summary>
        /// A result of a single inspiration opens its experience, through the item's own command.
        /// </summary>
        protected override Task GoToDetailAction(HotelItemViewModel item) {
            // When a single inspiration set InspirationId in InitializeAsync, a tap runs the
            // item's EtablissementCommand instead of the base detail navigation. The returned task
            // is already complete, so callers do not wait for that command.
            if (InspirationId.HasValue) {
                item.EtablissementCommand.Execute(null);
                return Task.CompletedTask;
            }
            return base.GoToDetailAction(item);
        }

        /// <summary>
        /// Applies the favorites to current list items.
        /// </summary>
        /// <param name="favoriteIdDictionary">Favorite id dictionary.</param>
        private void ApplyFavorites(IDictionary<FavoriteType, ICollection<long>> favoriteIdDictionary) {
            foreach (HotelItemViewModel item in Items) {

                // Hotel restaurants are looked up by Id in the HotelRestaurant list; every other
                // item is looked up by EtablissementId in the Hotel list. A null dictionary or a
                // missing list means not a favorite. Map applies the same rule when items are
                // created.
                item.IsFavorite = favoriteIdDictionary != null &&
                                  favoriteIdDictionary.TryGetValue(
                                      item.IsHotelRestaurant ? FavoriteType.HotelRestaurant : FavoriteType.Hotel,
                                      out ICollection<long> keys) &&
                                  keys.Contains(item.IsHotelRestaurant ? item.Id : item.EtablissementId);
            }
        }


        /// <summary>
        /// Initializes the view model.
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="navigationData">Navigation data.</param>
        public async override Task InitializeAsync(object navigationData) {
            // Pour restituer les données de la recherche lors de la navigation arrière
            _navigationData = navigationData;

            IsBusy = true;

            // The base initialization runs first, before currencies, title and filters are set
            // here.
            await base.InitializeAsync(navigationData);

            // Currencies are loaded before any search because Map uses them to find each item's
            // own currency for price conversion.
            _currencies = await _configurationService.GetCurrencies(_configurationService.CurrentLanguageDefinition.ToApiValue);

            // CurrentType, the title and the description are set only for SearchPageParams
            // objects. The subtype checks below pick the extra state each search kind needs.
            if (navigationData is SearchPageParams pageSearchParams) {
                CurrentType = pageSearchParams.SearchType;


                if (navigationData is AroundMeSearchParams aroundMeSearchParams) {
                    // UserPosition is set only when a position is supplied. Otherwise it stays at
                    // its default, which AddNewItems and the around-me sort treat as no location.
                    if (aroundMeSearchParams?.Position != null) {
                        UserPosition = new Position(aroundMeSearchParams.Position.Latitude,
                                                    aroundMeSearchParams.Position.Longitude);
                    }
                }
                else if (navigationData is InspireMeSearchParams inspireMeSearchParams) {
                    // The title changes only for exactly one inspiration. The thematic branch is
                    // tried only when the inspiration count is not 1, and it also needs exactly
                    // one thematic.
                    if (inspireMeSearchParams.InspirationsIds.Count == 1) {

                        // Si un seul item sélectionné on change le titre de la page
                        InspirationItemModel inspirationItem = await _searchService.GetInspirationItem(_configurationService.CurrentLanguageDefinition.ToApiValue, inspireMeSearchParams.InspirationsIds.First());

                        if (inspirationItem != null) {
                            PageTitle = AppResources.InspireMeExperiencePageTitle + inspirationItem.Label;
                            // Entities are decoded first, so encoded tags become real tags and are
                            // then stripped. "&lt;p&gt;Spa&lt;/p&gt;" becomes "<p>Spa</p>" and
                            // then "Spa". The pattern does not cross line breaks.
                            SearchResultDescription = Regex.Replace(WebUtility.HtmlDecode(inspirationItem.Description), "<.*?>", string.Empty);
                            // Setting InspirationId changes GoToDetailAction, and Map passes it
                            // into every HotelItemViewModel it creates.
                            InspirationId = inspirationItem.Id;
                        }
                    }
                    else if (inspireMeSearchParams.ThematicsIds.Count == 1) {
                        // Si un seul item sélectionné on change le titre de la page
                        ThematicItemModel thematicItem = await _searchService.GetThematicItem(_configurationService.CurrentLanguageDefinition.ToApiValue, inspireMeSearchParams.ThematicsIds.First());

                        if (thematicItem != null) {
                            PageTitle = AppResources.InspireMeThematicPageTitle + thematicItem.Label;
                            // This uses the same decode-then-strip cleanup as the inspiration
                            // description. A thematic does not set InspirationId.
                            SearchResultDescription = Regex.Replace(WebUtility.HtmlDecode(thematicItem.Description), "<.*?>", string.Empty);
                        }
                    }
                }
            }

            try {
                List<FilterItemModel> filtersItems = await _searchService.GetFilters(_configurationService.CurrentLanguageDefinition.ToApiValue);

                if (filtersItems != null && filtersItems.Any()) {
                    // Filters are grouped by GroupName. Each group becomes a parent whose label is
                    // the resource named "SearchFilterGroup" plus the Captitalize result of the
                    // group name, or the raw group name when no such resource exists. Its children
                    // carry the filter ids that searches send.
                    IEnumerable<FilterItemViewModel> filtersViewModel = filtersItems
                          .GroupBy(df => df.GroupName)
                          .Where(df => df != null)
                          .Select(df => new FilterItemViewModel
                          {
                              Label = AppResources.ResourceManager.GetString($"SearchFilterGroup{df.Key.Captitalize()}") ?? df.Key,
                              Children = df.Select(f => new FilterItemViewModel
                              {
                                  Id = f.Id,
                                  Label = f.Label
                              }).ToList()
                          });

                    // ReplaceWith swaps the contents of the existing list, so the
                    // CollectionChanged handler attached by the setter fires rather than the
                    // setter itself.
                    Filters.ReplaceWith(filtersViewModel);

                    // The OpenedFilter setter marks this first group as Selected. A group's own
                    // flag is separate from its children's flags, which are the ones
                    // GetSelectedFilters and HasFilterSelected read.
                    OpenedFilter = Filters.First();
                }

                // The first search runs with nextPageIndex still at its starting value of 1.
                await SendSearch();

            }
            catch (Exception) { }

            // This line is reached even when filter loading or the search throws, because the
            // exception is caught above, so the busy state is always cleared.
            IsBusy = false;
        }


        #endregion

        #region Command

        /// <summary>
        /// Opens the calendar action.
        /// </summary>
        /// <returns>The calendar action.</returns>
        async Task OpenCalendarAction() {
            // The calendar modal is pushed only on phones; on other idioms this command does
            // nothing.
            if (Device.Idiom == TargetIdiom.Phone) {
                await NavigationService.PushModal(typeof(CalendarModal), Calendar);
            }
        }

        /// <summary>
        /// Map the specified item and favoriteIdDictionary.
        /// </summary>
        /// <returns>The map.</returns>
        /// <param name="item">Item.</param>
        /// <param name="type">Type.</param>
        /// <param name="favoriteIdDictionary">Favorite id dictionary.</param>
        HotelItemViewModel Map(EtablissementSearchItem item, SearchTab type, IDictionary<FavoriteType, ICollection<long>> favoriteIdDictionary) {
            // Prices are converted from the item's own currency into the current currency. The
            // source currency is found by a case-insensitive code match in the loaded list, and an
            // empty or unknown code falls back to the current currency, which makes the conversion
            // same-to-same.
            CurrencyModel currency = _configurationService.CurrentCurrency;
            if (_currencies != null && !string.IsNullOrEmpty(item.sinxisCurrencyCode)) {
                CurrencyModel foundCurrency = _currencies.FirstOrDefault(c => c.Code.Equals(item.sinxisCurrencyCode, StringComparison.InvariantCultureIgnoreCase));
                if (foundCurrency != null) {
                    currency = foundCurrency;
                }
            }
            else {
                currency = _configurationService.CurrentCurrency;
            }
            string priceFromFormated = _currencyConverter.GetConvertedDisplayPrice(item.PriceFrom, currency, _configurationService.CurrentCurrency);

            // Non-restaurant tabs use Images. Restaurants use Pictures when it has entries and
            // CarouselInformations otherwise.
            string[] pictures = type != SearchTab.Restaurant
                    ? item.Images
                    : item.Pictures?.Count() > 0 ? item.Pictures : item.CarouselInformations;

            // For inspire-me searches, the pictures come instead from the first experience that
            // has carousel media and a category among the chosen inspiration ids, when such an
            // experience exists.
            object navigationData = _navigationData is InspireMeSearchParams inspireMeSearchParams && item.EtablissementExperiences != null ?
                item.EtablissementExperiences.FirstOrDefault(e => e.CarouselMedias?.Any() == true && e.Categories.Any(c => inspireMeSearchParams.InspirationsIds.Contains(c.Id)))?.CarouselMedias
                : null;

            if (navigationData != null)
                pictures = (string[])navigationData;

            // An empty picture array becomes one empty entry, so the item still has one image
            // slot; a null array stays null.
            if (pictures?.Length == 0) {
                pictures = new[] { "" };
            }

            // A missing type is taken from the tab in lower case; for example, SearchTab.Hotel
            // gives "hotel".
            if (item.Type == null)
                item.Type = type.ToString().ToLower();

            // IsHotelRestaurant is recomputed only when a parent type is present: true for a
            // Restaurant whose parent is a Hotel, compared case-insensitively. Otherwise the item
            // keeps the value it arrived with.
            if (item.ParentType != null) {
                item.IsHotelRestaurant = item.Type.Equals("Restaurant", StringComparison.OrdinalIgnoreCase) &&
                                         item.ParentType.Equals("Hotel", StringComparison.OrdinalIgnoreCase);
            }

            // This uses the same favorite lookup as ApplyFavorites, so freshly mapped items start
            // with the right flag.
            bool isFavorite = favoriteIdDictionary != null &&
                              favoriteIdDictionary.TryGetValue(
                                  item.IsHotelRestaurant ? FavoriteType.HotelRestaurant : FavoriteType.Hotel,
                                  out ICollection<long> keys) &&
                              keys.Contains(item.IsHotelRestaurant ? item.Id : item.EtablissementId);

            // At most five images are kept, each passed through ToHttpsUrl. State is left out of
            // the location when empty, giving "City - Country". A missing rate becomes 0.
            // Restaurants can be favorited only when they are the main restaurant, and nothing can
            // be favorited when HideFavorites is set. The pin uses a single space for a blank
            // title and 0,0 for a missing location, and shows the price only when PriceFrom is
            // above 0.
            return new HotelItemViewModel(NavigationService,
                                          this._configurationService,
                                          this._userService,
                                          _configurationService.CurrentLanguageDefinition.api_value,
                                          false,
                                          InspirationId)
            {
                IsFavorite = isFavorite,
                Id = item.Id,
                EtablissementId = item.EtablissementId,
                Filters = item.Filters,
                Images = pictures?.Take(5)?.Select(img => img.ToHttpsUrl()).ToArray(),
                Localisation = !string.IsNullOrEmpty(item.State) ? $"{item.City} - {item.State} - {item.Country}" : $"{item.City} - {item.Country}",
                PriceFrom = item.PriceFrom,
                PriceFromFormated = priceFromFormated,
                Rate = !item.Rate.HasValue ? 0 : item.Rate.Value,
                SubTitle = item.SubTitle,
                Title = item.Title,
                Type = item.Type,
                Available = item.Available,
                IsFavoritable = (type != SearchTab.Restaurant || item.IsMainRestaurant) && !HideFavorites,
                IsHotelRestaurant = item.IsHotelRestaurant,
                Pin = new CustomPin
                {
                    EstablishmentId = item.Id,
                    Label = !string.IsNullOrWhiteSpace(item.Title) ? item.Title : " ",
                    Position = new Position(item.Location?.Latitude ?? 0,
                                                item.Location?.Longitude ?? 0),
                    DisplayPrice = item.PriceFrom > 0 ? priceFromFormated : AppResources.PropertySeeDetailCta,
                    PinType = CustomPinType.Price
                }
            };
        }

        /// <summary>
        /// Gets the selected filters.
        /// </summary>
        /// <returns>The selected filters.</returns>
        /// <param name="items">Items.</param>
        IEnumerable<FilterItemViewModel> GetSelectedFilters(IEnumerable<FilterItemViewModel> items) {
            // The tree is walked recursively and lazily. At each level it yields items that have
            // no children and are Selected, then the results from every child list. For example,
            // group A with children x (selected) and y, and group B with child z (selected),
            // yields x then z; the groups' own flags are ignored because they have children.
            if (items == null) {
                return null;
            }

            return items.Where(item => !item.Children.Any() && item.Selected)
                        .Concat(items.SelectMany(item => GetSelectedFilters(item.Children)));
        }

        /// <summary>
        /// Refreshs the selected date.
        /// </summary>
        void RefreshSelectedDate() {
            // Both properties are derived from Calendar.From, so they are refreshed together.
            OnPropertyChanged(nameof(DatesSelectedText));
            OnPropertyChanged(nameof(HasDateSelected));
        }

        /// <summary>
        /// The handler runs on any calendar property change, refreshing the date texts and saving
        /// both dates as ticks for the next instance to restore.
        /// </summary>
        void Calendar_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            RefreshSelectedDate();
            _cacheService.Save(StorageType.InMemory, "SearchDatesSelected", new Tuple<long, long>(Calendar.From.Ticks, Calendar.Until.Ticks));
        }

        async Task SendSearch() {
            var items = new List<EtablissementSearchItem>();
            // Dates are sent only for hotel and establishment tabs and only once chosen; otherwise
            // null is sent.
            DateTime? fromDate = (CurrentType == SearchTab.Hotel || CurrentType == SearchTab.Etablissement) && Calendar.From != DateTime.MinValue ? Calendar.From : (DateTime?)null;
            DateTime? untilDate = (CurrentType == SearchTab.Hotel || CurrentType == SearchTab.Etablissement) && Calendar.Until != DateTime.MinValue ? Calendar.Until : (DateTime?)null;
            long[] selectedFilters = GetSelectedFilters(Filters)
                                                    .Select(filter => filter.Id)
                                                    .ToArray();

            // With no sort item selected, the sort falls back to Name.
            SortType sortType = SelectedSortItem?.SortType ?? SortType.Name;

            // Name and None sort by "restaurantName" on the restaurant tab and "name" otherwise.
            // Both price sorts use "minPriceEur".
            string sortProperty = (sortType == SortType.Name || sortType == SortType.None) ? (CurrentType == SearchTab.Restaurant ? "restaurantName" : "name") : (CurrentType == SearchTab.Restaurant ? "minPriceEur" : "minPriceEur");
            // Only PriceDesc sorts descending; PriceAsc and the name sorts are ascending.
            bool sortOrderByDesc = SelectedSortItem?.SortType == SortType.PriceDesc;

            // The stored navigation parameters decide which service call runs. Any other type adds
            // nothing, so AddNewItems receives an empty list.
            switch (_navigationData) {
                case TextSearchParams textData: {
                        const char separator = ',';

                        // Destination ids are keyed by name, and each search word is lower-cased
                        // before lookup.
                        Dictionary<string, IEnumerable<long>> destinations = await _searchService.GetAllDestinationsIds(_configurationService.CurrentLanguageDefinition.ToApiValue);

                        // The text is split on commas, spaces and dots, and each piece is looked
                        // up as a destination. "paris, spa" gives "paris", an empty piece and
                        // "spa"; pieces that match a destination supply ids, and the rest are kept
                        // as labels.
                        var searchItems = textData.SearchedText
                                                  .Split(new[] { separator, ' ', '.' })
                                                  .Select(s => new
                                                  {
                                                      Label = s,
                                                      Ids = (destinations.TryGetValue(s.ToLower(), out IEnumerable<long> ids))
                                                         ? ids : Enumerable.Empty<long>()
                                                  })
                                                  .ToArray();

                        // Search for ids
                        long[] directSearchIds = searchItems.SelectMany(item => item.Ids)
                                                            .ToArray();

                        // Do search for directIds
                        if (directSearchIds.Length > 0) {
                            // All matched destination ids go into one paged destination search,
                            // and the server's total becomes TotalItems.
                            ApiListItems<EtablissementSearchItem> item = await _searchService.SearchDestinationAsync(_configurationService.CurrentLanguageDefinition.ToApiValue, textData.SearchType, directSearchIds, selectedFilters, fromDate, untilDate, sortProperty, sortOrderByDesc, SelectedRoom == null ? 0 : SelectedRoom.Id, nextPageIndex, ItemsPerPage, "search");

                            if (item != null) {
                                TotalItems = item.TotalItems;
                                items.AddRange(item.Items);
                            }
                        }

                        // Search for labels
                        var labelsToSearch = searchItems.Where(item => !item.Ids.Any())
                                                       .Select(item => item.Label)
                                                       .ToArray();

                        // Unmatched pieces are joined with spaces into one text query. It runs
                        // only for page 1 because this call takes no page index or page size.
                        if (labelsToSearch.Length > 0 && nextPageIndex == 1) {

                            ApiListItems<EtablissementSearchItem> item = await _searchService.SearchTextAsync(_configurationService.CurrentLanguageDefinition.ToApiValue,
                                                              textData.SearchType,
                                                              string.Join(" ", labelsToSearch),
                                                              selectedFilters, fromDate,
                                                              untilDate,
                                                              sortProperty,
                                                              sortOrderByDesc,
                                                              SelectedRoom.Id,
                                                              "search");

                            if (item != null) {
                                // When both searches run, this count replaces the destination
                                // total. Text results whose Id already came from the destination
                                // search are dropped.
                                TotalItems = item.Items?.Count ?? 0;
                                items.AddRange(item.Items.Where(
                                               text => !items.Any(existing => existing.Id == text.Id)));
                            }
                        }
                        break;
                    }
                case DestinationsSearchParams destinationData: {
                        // A destination search is paged, and the server's total becomes
                        // TotalItems.
                        ApiListItems<EtablissementSearchItem> item = await _searchService.SearchDestinationAsync(_configurationService.CurrentLanguageDefinition.ToApiValue,
                                                             destinationData.SearchType,
                                                             destinationData.DestinationId,
                                                             selectedFilters,
                                                             fromDate,
                                                             untilDate,
                                                             sortProperty,
                                                             sortOrderByDesc,
                                                             SelectedRoom == null ? 0 : SelectedRoom.Id,
                                                             nextPageIndex,
                                                             ItemsPerPage,
                                                             "search");

                        if (item != null) {
                            TotalItems = item.TotalItems;
                            items.AddRange(item.Items);
                        }
                        break;
                    }
                case AroundMeSearchParams aroundMeData: {
                        // Around-me results come as one page. Later page requests add nothing, so
                        // AddNewItems sets nextPageIndex to -1 and paging stops.
                        if (nextPageIndex != 1) {
                            break;
                        }

                        ApiListItems<EtablissementSearchItem> item = await _searchService.SearchProxyAsync(_configurationService.CurrentLanguageDefinition.ToApiValue,
                                                                               aroundMeData.SearchType,
                                                                               aroundMeData.Position?.Latitude ?? 0,
                                                                               aroundMeData.Position?.Longitude ?? 0,
                                                                               selectedFilters,
                                                                               fromDate,
                                                                               untilDate,
                                                                               sortProperty,
                                                                               sortOrderByDesc,
                                                                               SelectedRoom == null ? 0 : SelectedRoom.Id,
                                                                               "search");

                        if (item != null) {
                            // Keep only closest establishments if location is enabled
                            if (Math.Abs(UserPosition.Latitude) > Double.Epsilon && Math.Abs(UserPosition.Longitude) > Double.Epsilon) {
                                List<EtablissementSearchItem> filteredItems = item.Items
                                    .OrderBy(establishment => establishment.Location.Latitude.HasValue && establishment.Location.Longitude.HasValue ? MapHelper.Distance(UserPosition, new Position(establishment.Location.Latitude.Value, establishment.Location.Longitude.Value), MapHelperUnit.Miles) : Double.MaxValue)
                                    .Take(ItemsPerPage)
                                    .ToList();

                                item.Items.Clear();
                                item.Items.AddRange(filteredItems);
                            }

                            // The total is the count left after trimming, so at most 30 when a
                            // position was used.
                            TotalItems = item.Items?.Count ?? 0;
                            items.AddRange(item.Items);
                        }
                        break;
                    }
                case InspireMeSearchParams inspireMeData: {
                        // The search type from the inspire parameters overrides CurrentType, and
                        // the property change raised after the switch updates the view.
                        CurrentType = inspireMeData.SearchType;

                        // Only hotel and establishment inspire searches keep the dates.
                        switch (inspireMeData.SearchType) {
                            case SearchTab.Hotel:
                            case SearchTab.Etablissement:
                                break;
                            default:
                                fromDate = null;
                                untilDate = null;
                                break;
                        }

                        var isThematicInspire = false;

                        if (inspireMeData.SearchType == SearchTab.Hotel) {
                            // For hotel searches this id is left out of the thematics sent.
                            // Its presence switches the last SearchInspireAsync argument
                            // to "true"; otherwise null is sent.
                            isThematicInspire = inspireMeData.ThematicsIds.Contains(RESTAURANT_THEMATIQUE_ID);

                        }

                        // The inspire search is paged and sends the thematics, with the special id
                        // removed when the flag is set, together with the inspiration ids.
                        ApiListItems<EtablissementSearchItem> item = await _searchService.SearchInspireAsync(_configurationService.CurrentLanguageDefinition.ToApiValue,
                                                                               inspireMeData.SearchType,
                                                                               inspireMeData.ThematicsIds.Where(id => !isThematicInspire || id != RESTAURANT_THEMATIQUE_ID).ToArray(),
                                                                               inspireMeData.InspirationsIds.ToArray(),
                                                                               selectedFilters,
                                                                               fromDate,
                                                                               untilDate,
                                                                               sortProperty,
                                                                               sortOrderByDesc,
                                                                               SelectedRoom == null ? 0 : SelectedRoom.Id,
                                                                               nextPageIndex,
                                                                               ItemsPerPage,
                                                                               "search",
                                                                               isThematicInspire ? "true" : null);

                        if (item != null) {
                            TotalItems = item.TotalItems;
                            items.AddRange(item.Items);
                        }
                        break;
                    }
            }

            // Favorite ids are fetched after each search so the new items are flagged correctly
            // when Map creates them.
            IDictionary<FavoriteType, ICollection<long>> keys = await _userService.GetFavoriteIds(_configurationService.CurrentLanguageDefinition.ToApiValue);

            // Necessary to update view when switch search type
            OnPropertyChanged(nameof(CurrentType));

            AddNewItems(items, keys);
        }

        void AddNewItems(List<EtablissementSearchItem> items, IDictionary<FavoriteType, ICollection<long>> favoriteIdDictionary) {
            // An empty result clears the list only on page 1, so earlier pages stay shown. In
            // every empty case nextPageIndex becomes -1, which disables LoadNextPageCommand.
            if (items == null || items.Count == 0) {
                if (nextPageIndex == 1) {
                    Items?.Clear();
                }
                nextPageIndex = -1;
                return;
            }

            var rawItems = items?.Select(it => Map(it, CurrentType, favoriteIdDictionary))
                                 .ToList() ?? new List<HotelItemViewModel>(0);

            // Compute distance from valid user position and sort list
            if (Math.Abs(UserPosition.Latitude) > Double.Epsilon && Math.Abs(UserPosition.Longitude) > Double.Epsilon) {

                // Metric is assumed unless the current culture's region says otherwise. Any
                // failure to build the RegionInfo keeps kilometres.
                var useMetric = true;
                try {
                    useMetric = new RegionInfo(CrossMultilingual.Current.CurrentCultureInfo.LCID).IsMetric;
                }
                catch (Exception e) {
                    // Failure to initialize a RegionInfo with CurrentCultureInfo.LCID
                }
                MapHelperUnit distanceUnit = useMetric ? MapHelperUnit.Kilometers : MapHelperUnit.Miles;
                // The format rounds to whole units; for example, 12.6 shows as "13 km".
                string distanceUnitFormat = $"0 {(useMetric ? "km" : "mi")}";
                rawItems.ForEach(item => {

                    // The distance is measured to the pin position, which is 0,0 for items without
                    // a location.
                    item.Distance = MapHelper.Distance(UserPosition, item.Pin.Position, distanceUnit);
                    item.DistanceText = item.Distance.ToString(distanceUnitFormat);
                });
            }

            // Page 1 replaces the whole collection object; later pages append, with a single Add
            // notification.
            if (nextPageIndex == 1) {
                Items = new ObservableRangeCollection<HotelItemViewModel>(rawItems);
            } else {
                Items.AddRange(rawItems,
                                NotifyCollectionChangedAction.Add);
            }
        }

        /// <summary>
        /// IsLoading makes LoadFirstPageCommand and LoadNextPageCommand unavailable while this
        /// runs. Open filter or calendar modals are cleared before the search, and the page index
        /// is reset so AddNewItems replaces the list.
        /// </summary>
        async Task LoadFirstPageAction() {
            IsBusy = true;
            IsLoading = true;

            // Close filter modal if opened
            await NavigationService.ClearModalStack();

            // Set next page index
            nextPageIndex = 1;

            // Send search
            await SendSearch();

            IsLoading = false;
            IsBusy = false;
        }

        /// <summary>
        /// The index is incremented before the search, so each call asks for the next page. IsBusy
        /// is not touched here, unlike the first-page load.
        /// </summary>
        async Task LoadNextPageAction() {
            IsLoading = true;

            // Take next page
            nextPageIndex++;

            // Send search
            await SendSearch();

            IsLoading = false;
        }

        async Task OpenFilterAction() {
            // The filter modal is bound to this same instance, so its taps change Filters here
            // directly.
            await NavigationService.PushModal(typeof(SearchResultFilters), this);
        }

        void TappedFilterAction(ItemTappedEventArgs args) {
            // Taps on anything other than a filter item are ignored.
            if (!(args.Item is FilterItemViewModel item)) {
                return;
            }

            // Toggling does not search; the filter CTA and selected state refresh at once.
            item.Selected = !item.Selected;
            OnPropertyChanged(nameof(HasFilterSelected));
            OnPropertyChanged(nameof(FilterCta));
        }

        /// <summary>
        /// Resets the filters action.
        /// </summary>
        /// <returns>The filters action.</returns>
        async Task ResetFiltersAction() {
            // Resetting closes the filter modal, clears every selected child filter, then searches
            // again from page 1.
            await NavigationService.ClearModalStack();

            IsBusy = true;

            bool shouldSearchAgain = true;

            foreach (FilterItemViewModel filterItem in Filters) {
                foreach (FilterItemViewModel f in filterItem.Children) {
                    if (!f.Selected)
                        continue;

                    shouldSearchAgain = true;

                    f.Selected = false;
                }
            }

            if (shouldSearchAgain) {
                OnPropertyChanged(nameof(HasFilterSelected));
                OnPropertyChanged(nameof(FilterCta));

                nextPageIndex = 1;
                await SendSearch();
            }

            IsBusy = false;
        }

        #endregion




        /// <summary>
        /// Changes the multilingual properties.
        /// </summary>
        public override void ChangeMultilingualProperties() {
            // A language change resets PageTitle to the generic search title, replacing any
            // inspiration or thematic title set in InitializeAsync.
            base.ChangeMultilingualProperties();
            PageTitle = AppResources.SearchPageTitle;

            // Each localized property is a getter over AppResources, so raising its change makes
            // bindings reread it in the new language.
            OnPropertyChanged(nameof(SearchPlaceHolder));
            OnPropertyChanged(nameof(DateCta));
            OnPropertyChanged(nameof(RoomsCta));
            OnPropertyChanged(nameof(FilterCta));
            OnPropertyChanged(nameof(FilterText));
            OnPropertyChanged(nameof(FilterText));
            OnPropertyChanged(nameof(FilterText));
            OnPropertyChanged(nameof(ResultCount));
            OnPropertyChanged(nameof(MapCta));
            OnPropertyChanged(nameof(SortByCta));
            OnPropertyChanged(nameof(SortByName));
            OnPropertyChanged(nameof(SortByPriceAsc));
            OnPropertyChanged(nameof(SortByPriceDesc));
            OnPropertyChanged(nameof(RoomLabel));
            OnPropertyChanged(nameof(RoomsLabel));
            OnPropertyChanged(nameof(FiltersDeleteAllCta));
            OnPropertyChanged(nameof(FiltersSeeAllCta));
            OnPropertyChanged(nameof(FiltersTitle));
            OnPropertyChanged(nameof(PageTitle));
            OnPropertyChanged(nameof(CloseText));
            OnPropertyChanged(nameof(ClearDatesText));
            OnPropertyChanged(nameof(NoResultText));
        }

        #region Properties

        public string NoResultText => AppResources.NoResultText;

        public string SearchPlaceHolder => AppResources.SearchPlaceHolder;


        public string DateCta => AppResources.SearchDateCta;


        public string RoomsCta => AppResources.SearchRoomsCta;


        /// <summary>
        /// With filters selected, the label counts leaf filters. For example, 3 selected gives "3 "
        /// plus SearchFiltersCta, while 1 gives "1 " plus SearchFilterCta.
        /// </summary>
        public string FilterCta {
            get {
                if (!HasFilterSelected) {
                    return AppResources.SearchFiltersCta;
                }

                return $"{GetSelectedFilters(Filters).Count()} {(GetSelectedFilters(Filters).Count() > 1 ? AppResources.SearchFiltersCta : AppResources.SearchFilterCta)}";
            }
        }


        public string FilterText => AppResources.SearchFilterText;

        public string GetType(SearchTab type) {

            // Restaurant and establishment tabs get their own count labels; every other tab uses
            // the hotel label.
            return type == SearchTab.Restaurant ? AppResources.SearchResultCountRestaurants : type == SearchTab.Etablissement ? AppResources.SearchResultCountEstablishments : AppResources.SearchResultCountHotels;
        }


        /// <summary>
        /// The label reads the backing field; the TotalItems setter raises this property's change.
        /// </summary>
        public string ResultCount => $"{_totalItems} {GetType(CurrentType)}";


        public string MapCta => AppResources.SearchMapCta;


        public string SortByCta => AppResources.SearchSortByCta;


        public string SortByName => AppResources.SearchSortByName;


        public string SortByPriceAsc => AppResources.SearchSortByPriceAsc;


        public string SortByPriceDesc => AppResources.SearchSortByPriceDesc;


        public string RoomLabel => AppResources.SearchRoomLabel;


        public string RoomsLabel => AppResources.SearchRoomsLabel;


        public string FiltersDeleteAllCta => AppResources.SearchFiltersDeleteAllCta;


        public string FiltersSeeAllCta => AppResources.SearchFiltersSeeAllCta;


        public string FiltersTitle => AppResources.SearchFiltersTitle;

        public string CloseText => AppResources.CalendarCloseText;

        public string ClearDatesText => AppResources.CalendarClearText;

        /// <summary>
        /// Without dates the date CTA is shown. Otherwise both dates are formatted as "dd/MM": 5 to
        /// 8 March shows "05/03 - 08/03".
        /// </summary>
        public string DatesSelectedText {
            get {
                if (Calendar.From == DateTime.MinValue) {
                    return DateCta;
                }
                else {
                    var from = Calendar?.From != null ? Calendar.From.ToString("dd/MM") : string.Empty;
                    var until = Calendar?.Until != null ? Calendar.Until.ToString("dd/MM") : string.Empty;
                    return from + " - " + until;
                }
            }
        }
        #endregion

        #region Private members
        /// <summary>
        /// This is the page size for paged searches and the cap on around-me results.
        /// </summary>
        const int ItemsPerPage = 30;

        /// <summary>
        /// SendSearch handles this thematic id specially for hotel inspire searches.
        /// </summary>
        internal const long RESTAURANT_THEMATIQUE_ID = 37L;

        readonly ISearchService _searchService;
        readonly ICurrencyConverter _currencyConverter;

        /// <summary>
        /// The value is 1 for the first page and grows by one for each next page. It is set to -1
        /// after an empty page, which blocks further next-page loads.
        /// </summary>
        int nextPageIndex = 1;

        /// <summary>
        /// The parameters kept from InitializeAsync choose the SendSearch branch, decide inspire-me
        /// pictures in Map and are handed to the map view model.
        /// </summary>
        object _navigationData;

        readonly ICacheService _cacheService;

        #endregion

        #region observables

        ObservableList<FilterItemViewModel> _filters;
        /// <summary>
        /// Each new non-null list gets a handler that raises Filters, HasFilterSelected and
        /// FilterCta on any collection change.
        /// </summary>
        public ObservableList<FilterItemViewModel> Filters {
            get => _filters;
            set {
                if (_filters != value) {
                    _filters = value;

                    if (value != null) {
                        _filters.CollectionChanged += (sender, e) => {
                            OnPropertyChanged(nameof(Filters));
                            OnPropertyChanged(nameof(HasFilterSelected));
                            OnPropertyChanged(nameof(FilterCta));
                        };
                    }

                    OnPropertyChanged(nameof(Filters));
                }
            }
        }

        FilterItemViewModel _openedFilter;
        /// <summary>
        /// Setting a group marks only that group Selected and clears the flag on every other group;
        /// Filters must already be set.
        /// </summary>
        public FilterItemViewModel OpenedFilter {
            get => _openedFilter;
            set {
                _openedFilter = value;

                foreach (FilterItemViewModel item in Filters) {
                    item.Selected = item == value;
                }

                OnPropertyChanged(nameof(OpenedFilter));
            }
        }

        /// <summary>
        /// This counts selected direct children of each group only, while GetSelectedFilters
        /// recurses through all levels.
        /// </summary>
        public int SelectedFiltersCount => Filters?.Sum(fg => fg.Children?.Count(f => f.Selected)) ?? 0;

        ICollection<FilterItemViewModel> _rooms = new List<FilterItemViewModel>();
        public ICollection<FilterItemViewModel> Rooms {
            get => _rooms;
            set => SetProperty(ref _rooms, value);
        }

        FilterItemViewModel _selectedRoom;
        /// <summary>
        /// Null assignments are ignored, so a binding that clears the selection keeps the previous
        /// room.
        /// </summary>
        public FilterItemViewModel SelectedRoom {
            get => _selectedRoom;
            set {
                if (value != null) {
                    SetProperty(ref _selectedRoom, value);
                }
            }
        }

        ICollection<SortItem> _sortItems;
        public ICollection<SortItem> SortItems {
            get => _sortItems;
            set {
                _sortItems = value;
                OnPropertyChanged(nameof(SortItems));
            }
        }

        SortItem _SelectedSortItem;
        /// <summary>
        /// Changing the sort does not search by itself; SendSearch reads the new value on its next
        /// run.
        /// </summary>
        public SortItem SelectedSortItem {
            get => _SelectedSortItem;
            set {
                _SelectedSortItem = value;
                OnPropertyChanged(nameof(SelectedSortItem));
            }
        }

        CalendarViewModel _calendar;
        /// <summary>
        /// Replacing the calendar raises the date-derived properties, but the PropertyChanged
        /// handler stays on the calendar that was attached in the constructor.
        /// </summary>
        public CalendarViewModel Calendar {
            get => _calendar;
            set {
                _calendar = value;
                OnPropertyChanged(nameof(Calendar));
                OnPropertyChanged(nameof(DatesSelectedText));
                OnPropertyChanged(nameof(HasDateSelected));
            }
        }

        /// <summary>
        /// A start date of MinValue means no dates are chosen.
        /// </summary>
        public bool HasDateSelected => Calendar.From != DateTime.MinValue;

        /// <summary>
        /// Only groups and their direct children are checked; the first selected child returns
        /// true.
        /// </summary>
        public bool HasFilterSelected {
            get {
                foreach (FilterItemViewModel fg in Filters) {
                    foreach (FilterItemViewModel f in fg.Children) {
                        if (f.Selected) {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// This is set from the navigation parameters in InitializeAsync and again in the
        /// inspire-me search.
        /// </summary>
        public SearchTab CurrentType { get; private set; }

        bool _isLoading;
        /// <summary>
        /// The change is raised only when the value actually changes.
        /// </summary>
        public bool IsLoading {
            get => _isLoading;
            set {
                if (_isLoading != value) {
                    _isLoading = value;
                    OnPropertyChanged(nameof(IsLoading));
                }
            }
        }

        int _totalItems;
        /// <summary>
        /// Setting the total raises ResultCount, the label built from it.
        /// </summary>
        public int TotalItems {
            get => _totalItems;
            private set {
                _totalItems = value;
                OnPropertyChanged(nameof(ResultCount));
            }
        }

        /// <summary>
        /// These are the currencies loaded in InitializeAsync, used by Map to find each item's
        /// source currency.
        /// </summary>
        IEnumerable<CurrencyModel> _currencies { get; set; }

        string _searchResultDescription;
        public string SearchResultDescription {
            get => _searchResultDescription;
            private set {
                _searchResultDescription = value;
                OnPropertyChanged(nameof(SearchResultDescription));
            }
        }

        /// <summary>
        /// The default (0,0) means no position. Code that uses this position also treats a position
        /// with either coordinate exactly zero as none.
        /// </summary>
        public Position UserPosition { get; private set; }

        long? _inspirationId;
        /// <summary>
        /// This is set only when a single inspiration is chosen. It changes detail navigation and
        /// is passed to every mapped item.
        /// </summary>
        public long? InspirationId {
            get => _inspirationId;
            set => SetProperty(ref _inspirationId, value);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets the open map command.
        /// </summary>
        /// <value>The open map command.</value>
        public ICommand OpenMapCommand { get; private set; }

        /// <summary>
        /// Gets the open filter command.
        /// </summary>
        /// <value>The open filter command.</value>
        public ICommand OpenFilterCommand { get; private set; }

        /// <summary>
        /// Gets the tapped filter command.
        /// </summary>
        /// <value>The tapped filter command.</value>
        public ICommand TappedFilterCommand { get; private set; }

        /// <summary>
        /// Gets the reset filter command.
        /// </summary>
        /// <value>The reset filter command.</value>
        public ICommand ResetFiltersCommand { get; private set; }

        /// <summary>
        /// Gets the open calendar command.
        /// </summary>
        /// <value>The open calendar command.</value>
        public ICommand OpenCalendarCommand { get; private set; }

        /// <summary>
        /// Gets the load first page command.
        /// </summary>
        /// <value>The load first page command.</value>
        public ICommand LoadFirstPageCommand { get; private set; }

        /// <summary>
        /// Gets the load next page command.
        /// </summary>
        /// <value>The load next page command.</value>
        public ICommand LoadNextPageCommand { get; private set; }

        /// <summary>
        /// Gets the send search command.
        /// </summary>
        /// <value>The send search command.</value>
        public ICommand SendSearchCommand { get; private set; }

        #endregion
    }
}
