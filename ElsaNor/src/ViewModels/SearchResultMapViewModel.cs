/*
 * Turns a search request into a list of map-ready hotel or restaurant items with price pins, and
 * reruns the search over the visible map area when asked. InitializeAsync stores the navigation
 * data, loads currencies and calls SendSearch. SendSearch picks a search service call from the
 * runtime type of that data and passes each result item through Map, which builds a
 * HotelItemViewModel with its CustomPin. The filter, date, sort and room properties feed every
 * search call. currentType, set by the last full search, is reused by the map-bounds reload.
 * Favorites are worked out at mapping time and reapplied on each appearance, and SelectedItem
 * keeps at most one item flagged as selected.
 */
using ElsaNor.Controls;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Converters;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Configuration;
using ElsaNor.Models.Establishment;
using ElsaNor.Models.Offers;
using ElsaNor.Models.Rooms;
using ElsaNor.Models.Search;
using ElsaNor.Resources;
using ElsaNor.Utils;
using ElsaNor.ViewModels.Commons;
using ElsaNor.ViewParameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmHelpers;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace ElsaNor.ViewModels
{
    public class SearchResultMapViewModel : BaseListHotelItemViewModel
    {
        /// <summary>
        /// Passed as the last context argument of the destination, text, proximity and inspire
        /// searches; the bounds search does not take it.
        /// </summary>
        private const string _searchMapContext = "search";

        /// <summary>
        /// Kept from InitializeAsync because both SendSearch (to pick the search kind) and Map (to
        /// detect an inspire search) read it later.
        /// </summary>
        private object _navigationData;

        private readonly ISearchService _searchService;
        private IOfferService _offerService;
        private readonly ICurrencyConverter _currencyConverter;
        private IEnumerable<CurrencyModel> _currencies { get; set; }
        /// <summary>
        /// Search tab of the last full search from SendSearch; ReloadSearchMapAction reuses it, and
        /// until a search sets it, it holds the SearchTab default value.
        /// </summary>
        private SearchTab currentType;

        public bool IsOfferView { get; set; } = false;
        public bool IsResultMap { get; set; }

        private HotelItemViewModel _selectedItem;
        /// <summary>
        /// Moving the selection clears Selected on the previous item before setting it on the new
        /// one, so at most one item is flagged; assigning the same item again changes nothing and
        /// raises no notification.
        /// </summary>
        public HotelItemViewModel SelectedItem
        {
            get
            {
                return _selectedItem;
            }

            set
            {
                if (_selectedItem != value)
                {
                    if (_selectedItem != null)
                    {
                        _selectedItem.Selected = false;
                    }
                    _selectedItem = value;
                    if (_selectedItem != null)
                    {
                        _selectedItem.Selected = true;
                    }
                    OnPropertyChanged(nameof(SelectedItem));
                }

            }
        }

        private DateTime? _fromDate;
        public DateTime? FromDate
        {
            get
            {
                return _fromDate;
            }
            set => SetProperty(ref _fromDate, value);
        }

        private DateTime? _untilDate;
        public DateTime? UntilDate
        {
            get
            {
                return _untilDate;
            }
            set => SetProperty(ref _untilDate, value);
        }

        private long[] _selectedFilters;
        public long[] SelectedFilters
        {
            get
            {
                return _selectedFilters;
            }
            set => SetProperty(ref _selectedFilters, value);
        }

        private string _sortProperty;
        public string SortProperty
        {
            get
            {
                return _sortProperty;
            }
            set => SetProperty(ref _sortProperty, value);
        }

        private bool _sortOrder;
        public bool SortOrder
        {
            get
            {
                return _sortOrder;
            }
            set => SetProperty(ref _sortOrder, value);
        }

        private long _nbSelectedRooms;
        public long NbSelectedRooms
        {
            get
            {
                return _nbSelectedRooms;
            }
            set => SetProperty(ref _nbSelectedRooms, value);
        }

        private bool _showRefreshCta;
        public bool ShowRefreshCta
        {
            get
            {
                return _showRefreshCta;
            }
            // Written only from SendSearch: true for the service-backed searches, false when the
            // navigation data is a prepared list.
            private set
            {
                _showRefreshCta = value;
                OnPropertyChanged(nameof(ShowRefreshCta));
            }
        }

        public ICommand ReloadSearchMapCommand { get; private set; }

        public SearchResultMapViewModel(INavigationService navigationService, IConfigurationService configurationService, ISearchService searchService, ICurrencyConverter currencyConverter, IUserService userService)
            : base(navigationService, configurationService, userService, false)
        {
            _searchService = searchService;
            _currencyConverter = currencyConverter;

            // The command parameter is the map's visible region, which ReloadSearchMapAction turns
            // into corner coordinates.
            ReloadSearchMapCommand = new Command<MapSpan>(async (visibleRegion) => await ReloadSearchMapAction(visibleRegion));

            // Replaces the base detail command so that taps go through the select-then-open logic
            // of GoToDetailAction.
            GoToDetailCommand = new Command<HotelItemViewModel>(async (item) => await GoToDetailAction(item));
        }

        public override void OnAppearing()
        {
            // Reapplies favorites from the user service's dictionary each time the page shows, so
            // flags changed on other pages appear without a new search.
            ApplyFavorites(_userService.FavoriteIdDictionary);
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // IsBusy is cleared only after the search has finished, so any busy indicator bound to
            // it covers the currency load and the search.
            IsBusy = true;
            _navigationData = navigationData;

            await base.InitializeAsync(navigationData).ConfigureAwait(true);
            // Currencies must be loaded before SendSearch, because Map reads _currencies to find
            // each item's own currency; ConfigureAwait(true) keeps the later property changes on
            // the calling context.
            var _cur = await _configurationService.GetCurrencies(_configurationService.CurrentLanguageDefinition.ToApiValue).ConfigureAwait(true);
            _currencies = _cur.ToList();

            await SendSearch().ConfigureAwait(true);
            IsBusy = false;
        }

        public async Task InitializeAsync(object navigationData, bool isOfferView)
        {
            // Sets the flag before the shared initialization runs, so it is already in place
            // during the search.
            IsOfferView = isOfferView;
            await InitializeAsync(navigationData).ConfigureAwait(true);
        }


        private async Task SendSearch()
        {
            var items = new List<EtablissementSearchItem>();
            // Set up front for every search case; the two prepared-list cases below turn it off
            // again before returning.
            ShowRefreshCta = true;

            switch (_navigationData)
            {
                case TextSearchParams searchParams:
                    var destinations = await _searchService.GetAllDestinationsIds(_configurationService.CurrentLanguageDefinition.ToApiValue).ConfigureAwait(true);

                    // Splits the text on commas, spaces and periods and looks each token up in
                    // lower case among the destination ids. For "Paris hotel" where only "paris"
                    // is known, the ids for "paris" go to the destination search and "hotel" goes
                    // to the text search.
                    var searchItems = searchParams.SearchedText
                        .Split(',', ' ', '.')
                        .Select(s => new { Label = s, Ids = destinations.TryGetValue(s.ToLower(), out var ids) ? ids : Enumerable.Empty<long>() })
                        .ToArray();

                    // All ids from every matched token are merged into one destination search;
                    // when no token matched, this call is skipped.
                    var domainIds = searchItems.SelectMany(item => item.Ids).ToArray();
                    if (domainIds.Length > 0)
                    {
                        var result = await _searchService.SearchDestinationAsync(
                            _configurationService.CurrentLanguageDefinition.ToApiValue,
                            searchParams.SearchType,
                            domainIds,
                            SelectedFilters,
                            FromDate,
                            UntilDate,
                            SortProperty,
                            SortOrder,
                            NbSelectedRooms,
                            1,
                            short.MaxValue,
                            _searchMapContext).ConfigureAwait(true);

                        if (result != null)
                        {
                            items.AddRange(result.Items);
                        }
                    }

                    // Only tokens with no destination match are sent, joined with single spaces,
                    // to the free-text search.
                    var searchTexts = searchItems
                        .Where(item => !item.Ids.Any())
                        .Select(item => item.Label)
                        .ToArray();

                    if (searchTexts.Length > 0)
                    {
                        var result = await _searchService.SearchTextAsync(
                            _configurationService.CurrentLanguageDefinition.ToApiValue,
                            searchParams.SearchType,
                            string.Join(" ", searchTexts),
                            SelectedFilters,
                            FromDate,
                            UntilDate,
                            SortProperty,
                            SortOrder,
                            NbSelectedRooms,
                            _searchMapContext).ConfigureAwait(true);

                        if (result != null)
                        {
                            // Text results whose Id already came back from the destination search
                            // are dropped, so an establishment found both ways appears once.
                            items.AddRange(result.Items.Where(text => !items.Any(item => item.Id == text.Id)));
                        }
                    }

                    currentType = searchParams.SearchType;
                    break;

                case DestinationsSearchParams searchParams:
                    var destinationResult = await _searchService.SearchDestinationAsync(
                        _configurationService.CurrentLanguageDefinition.ToApiValue,
                        searchParams.SearchType,
                        searchParams.DestinationId,
                        SelectedFilters,
                        FromDate,
                        UntilDate,
                        SortProperty,
                        SortOrder,
                        NbSelectedRooms,
                        1,
                        short.MaxValue,
                        _searchMapContext).ConfigureAwait(true);

                    if (destinationResult != null)
                    {
                        items.AddRange(destinationResult.Items);
                    }

                    currentType = searchParams.SearchType;
                    break;

                case AroundMeSearchParams searchParams:
                    var aroundMeResult = await _searchService.SearchProxyAsync(
                        _configurationService.CurrentLanguageDefinition.ToApiValue,
                        searchParams.SearchType,
                        searchParams.Position.Latitude,
                        searchParams.Position.Longitude,
                        SelectedFilters,
                        FromDate,
                        UntilDate,
                        SortProperty,
                        SortOrder,
                        NbSelectedRooms,
                        _searchMapContext).ConfigureAwait(true);

                    if (aroundMeResult != null)
                    {
                        items.AddRange(aroundMeResult.Items);
                    }

                    currentType = searchParams.SearchType;
                    break;

                case InspireMeSearchParams searchParams:
                    var inspireMeResult = await _searchService.SearchInspireAsync(
                        _configurationService.CurrentLanguageDefinition.ToApiValue,
                        searchParams.SearchType,
                        searchParams.ThematicsIds.Where(id => searchParams.SearchType != SearchTab.Hotel || id != SearchResultViewModel.RESTAURANT_THEMATIQUE_ID).ToArray(),
                        searchParams.InspirationsIds.ToArray(),
                        SelectedFilters,
                        FromDate,
                        UntilDate,
                        SortProperty,
                        SortOrder,
                        NbSelectedRooms,
                        1,
                        short.MaxValue,
                        _searchMapContext,
                        "false").ConfigureAwait(true);

                    if (inspireMeResult != null)
                    {
                        items.AddRange(inspireMeResult.Items);
                    }

                    currentType = searchParams.SearchType;
                    break;
                // A prepared list of items is shown as is: no search runs, no mapping or favorite
                // lookup is done, and its first item starts out selected.
                case ObservableList<HotelItemViewModel> itemsList:
                    ShowRefreshCta = false;
                    Items = new ObservableRangeCollection<HotelItemViewModel>(itemsList);
                    SelectedItem = Items.First();
                    return;
                case List<DigitalPassportItemViewModel> itemsCart:
                    ShowRefreshCta = false;
                    return;
            }

            // Favorites are fetched fresh here for the full search, whereas ReloadSearchMapAction
            // uses the user service's cached dictionary.
            var favoriteResult = await _userService.GetFavoriteIds(_configurationService.CurrentLanguageDefinition.ToApiValue).ConfigureAwait(true);
            var favorieIds = favoriteResult;

            // Replacing the whole collection, rather than editing it, is how both search paths
            // publish new results.
            Items = new ObservableRangeCollection<HotelItemViewModel>(items?.Select(it => Map(it, currentType, favorieIds)));
        }

        /// <summary>
        /// A restaurant inside a hotel is checked against restaurant favorites by its Id; any other
        /// item is checked against hotel favorites by EtablissementId. A null dictionary or a
        /// missing key sets every item to not favorite.
        /// </summary>
        private void ApplyFavorites(IDictionary<FavoriteType, ICollection<long>> favoriteIdDictionary)
        {
            foreach (var i in Items)
            {
                i.IsFavorite
                    = favoriteIdDictionary != null
                    && favoriteIdDictionary.TryGetValue(i.IsHotelRestaurant ? FavoriteType.Restaurant : FavoriteType.Hotel, out var ids)
                    && ids.Contains(i.IsHotelRestaurant ? i.Id : i.EtablissementId);
            }
        }

        /// <summary>
        /// Builds one list item and its map pin from a search item. The price is converted from the
        /// item's own currency to the current currency. Images are chosen by tab and may be
        /// replaced by a matching experience's carousel. The favorite rule matches ApplyFavorites.
        /// It also writes Type and, when ParentType is set, IsHotelRestaurant back onto the search
        /// item.
        /// </summary>
        private HotelItemViewModel Map(EtablissementSearchItem item, SearchTab type, IDictionary<FavoriteType, ICollection<long>> favoriteIdDictionary)
        {
            CurrencyModel currentCurrency = _configurationService.CurrentCurrency;
            // The item's currency code is matched without regard to case; an unknown or missing
            // code leaves the current currency as the source, so the conversion has the same
            // source and target.
            if (_currencies != null && !string.IsNullOrEmpty(item.sinxisCurrencyCode))
            {
                var convCur = _currencies.FirstOrDefault(c => c.Code.Equals(item.sinxisCurrencyCode, StringComparison.InvariantCultureIgnoreCase));
                if (convCur != null)
                    currentCurrency = convCur;
            }
            else
            {
                currentCurrency = _configurationService.CurrentCurrency;
            }
            var priceFromFormated = _currencyConverter.GetConvertedDisplayPrice(item.PriceFrom, currentCurrency, _configurationService.CurrentCurrency);

            // On the restaurant tab, Pictures are used when there is at least one and
            // CarouselInformations otherwise; other tabs use Images.
            var imagesFromItem = type == SearchTab.Restaurant ? (item.Pictures?.Count() > 0 ? item.Pictures : item.CarouselInformations) : item.Images;
            string[] enteredImages = imagesFromItem;

            if (_navigationData is InspireMeSearchParams inspireMeSearchParams && item.EtablissementExperiences != null)
            {
                // For an inspire search, the first experience that has carousel media and a
                // category among the chosen inspirations supplies the images instead.
                var selectedExperience = item.EtablissementExperiences.FirstOrDefault(e => (e.CarouselMedias?.Any() ?? false) && e.Categories.Any(c => inspireMeSearchParams.InspirationsIds.Contains(c.Id)));
                if (selectedExperience != null)
                {
                    enteredImages = selectedExperience.CarouselMedias;
                }
            }
            // An empty array becomes a one-element array, while a null array stays null, so Images
            // below is null only when no source had an array.
            if (enteredImages != null && enteredImages.Length == 0)
            {
                enteredImages = new[] { "" };
            }

            if (item.Type == null)
            {
                // Missing types take the lower-cased tab name, for example "restaurant" on the
                // restaurant tab, which the case-insensitive check below then sees.
                item.Type = type.ToString().ToLower();
            }

            if (item.ParentType != null)
            {
                // True only for a restaurant whose parent is a hotel, with both compared without
                // regard to case; when ParentType is null the item's existing value is kept.
                item.IsHotelRestaurant = item.Type.Equals("Restaurant", StringComparison.OrdinalIgnoreCase) && item.ParentType.Equals("Hotel", StringComparison.OrdinalIgnoreCase);
            }

            var isFavorite
                = favoriteIdDictionary != null
                && favoriteIdDictionary.TryGetValue(item.IsHotelRestaurant ? FavoriteType.Restaurant : FavoriteType.Hotel, out var ids)
                && ids.Contains(item.IsHotelRestaurant ? item.Id : item.EtablissementId);

            var hotelItemViewModel = new HotelItemViewModel(NavigationService, _configurationService, _userService, _configurationService.CurrentLanguageDefinition.api_value)
            {
                IsFavorite = isFavorite,
                Id = item.Id,
                Filters = item.Filters,
                Images = enteredImages?.Take(5)?.Select(img => img.ToHttpsUrl())?.ToArray(),
                Localisation = !string.IsNullOrEmpty(item.State) ? $"{item.City} - {item.State} - {item.Country}" : $"{item.City} - {item.Country}",
                PriceFrom = item.PriceFrom,
                PriceFromFormated = priceFromFormated,
                Rate = item.Rate.HasValue ? (double)item.Rate : 0,
                SubTitle = item.SubTitle,
                Title = item.Title,
                Type = item.Type,
                Available = item.Available,
                EtablissementId = item.EtablissementId,
                IsHotelRestaurant = item.IsHotelRestaurant,
                IsFavoritable = type == SearchTab.Restaurant && !item.IsMainRestaurant || HideFavorites ? false : true,
                Pin = new CustomPin
                {
                    EstablishmentId = item.Id,
                    Label = !string.IsNullOrWhiteSpace(item.Title) ? item.Title : " ",
                    Position = (item.Location != null && item.Location.Latitude.HasValue && item.Location.Longitude.HasValue) ? new Position((double)item.Location.Latitude, (double)item.Location.Longitude) : new Position(0, 0),
                    DisplayPrice = (item.PriceFrom > 0) ?
                    priceFromFormated : AppResources.PropertySeeDetailCta,
                    PinType = CustomPinType.Price
                }
            };
            return hotelItemViewModel;
        }

        /// <summary>
        /// The first tap on an item only selects it, which highlights its pin; a tap on the item
        /// already selected opens its detail page through the base action.
        /// </summary>
        protected override async Task GoToDetailAction(HotelItemViewModel item)
        {
            if (item != SelectedItem)
            {
                SelectedItem = item;
            }
            else
            {
                await base.GoToDetailAction(item);
            }
        }

        /// <summary>
        /// Searches inside the visible map area, with the current filters, and replaces the list; a
        /// null result or null items give an empty list.
        /// </summary>
        private async Task ReloadSearchMapAction(MapSpan visibleRegion)
        {
            IsBusy = true;

            // The region spans are full widths, so half of each is taken on both sides of the
            // center. Center (48.0, 2.0) with spans 0.4 and 0.6 gives south-west (47.8, 1.7) and
            // north-east (48.2, 2.3).
            double latitude = visibleRegion.LatitudeDegrees / 2;
            double longitude = visibleRegion.LongitudeDegrees / 2;

            var southWest = new Position(visibleRegion.Center.Latitude - latitude, visibleRegion.Center.Longitude - longitude);

            var northEast = new Position(visibleRegion.Center.Latitude + latitude, visibleRegion.Center.Longitude + longitude);

            // The north-east corner (northEast) is passed before the south-west corner
            // (southWest). The search type is the one from the last full search.
            var result = await _searchService.SearchBoundAsync(
                _configurationService.CurrentLanguageDefinition.ToApiValue,
                currentType,
                northEast.Latitude,
                northEast.Longitude,
                southWest.Latitude,
                southWest.Longitude,
                SelectedFilters,
                FromDate,
                UntilDate,
                SortProperty,
                SortOrder,
                NbSelectedRooms,
                1,
                short.MaxValue).ConfigureAwait(true);

            // Favorites come from the user service's cached dictionary, with no new fetch as in
            // SendSearch.
            Items = new ObservableRangeCollection<HotelItemViewModel>(result?.Items?.Select(it => Map(it, currentType, _userService.FavoriteIdDictionary)) ?? Enumerable.Empty<HotelItemViewModel>());
            IsBusy = false;
        }
        /// <summary>
        /// After a language change, the reload label is raised again so bindings re-read the
        /// resource text in the new language.
        /// </summary>
        public override void ChangeMultilingualProperties()
        {
            base.ChangeMultilingualProperties();
            OnPropertyChanged(nameof(ReloadSearchMapText));
        }

        public string ReloadSearchMapText
        {
            get
            {
                return AppResources.SearchReloadSearchMapText;
            }
        }

        public bool CenterOnChange { get; internal set; }
    }
}
