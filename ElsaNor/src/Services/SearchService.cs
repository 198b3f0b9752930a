/*
 * Puts many REST endpoints for search, autocomplete, destinations, filters, establishments, the
 * world map, reviews, concierges, phone countries and points of interest behind one service. Each
 * remote call is wrapped in an ApiTask, which pairs a lambda that issues the Refit request with a
 * converter that turns the HttpResponseMessage into a model; the shared IApiManager then runs it.
 * Several culture-keyed lists are read from the in-memory cache first, and fresh results are saved
 * there. Recent searches are kept per type in local-machine storage. The Etablissement tab is
 * usually answered by querying hotels and restaurants separately and merging them with
 * getMixedEtablishments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Polly;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Api;
using ElsaNor.Interfaces.Api.Search;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Establishment;
using ElsaNor.Models.Search;
using ElsaNor.Utils;
using ElsaNor.ViewParameters;
using Refit;

namespace ElsaNor.Services
{
    /// <summary>
    /// Every Refit client below is generated over the one HttpClient passed to the constructor, so
    /// they all share its base address, handlers and headers.
    /// </summary>
    public class SearchService : ISearchService
    {
        #region Constants
        /// <summary>
        /// Search dates are sent as eight digits, a four-digit year then a two-digit month and day,
        /// with no separators. Bound, Proxy and Text searches send an empty string for a missing
        /// date; Inspire and Destination searches send null.
        /// </summary>
        private const string DATEFORMAT = "yyyyMMdd";
        /// <summary>
        /// Label of the phone-country entry that GetPhoneCountry falls back to when no entry
        /// matches the requested code. It is compared after lowercasing both sides.
        /// </summary>
        private const string CountryCodeOther = "OTHER";
        #endregion
        #region private fields
        /// <summary>
        /// Runs every ApiTask built in this class. This class never touches an HttpResponseMessage
        /// itself; the converter handed to each task does that.
        /// </summary>
        private readonly IApiManager _apiManager;
        /// <summary>
        /// Holds culture-keyed lists under StorageType.InMemory and per-type recent searches under
        /// StorageType.LocalMachine.
        /// </summary>
        private readonly ICacheService _cacheService;

        /// <summary>
        /// Typed Refit clients, assigned once in the constructor and never replaced.
        /// </summary>
        private readonly IInspireMeApi _apiInspirationsClient;
        private readonly IAutocompleteApi _apiAutocompleteClient;
        private readonly IDestinationsApi _apiDestinationsClient;
        private readonly ISearchResultApi _apiSearchClient;
        private readonly IEstablishmentApi _apiEstablishmentClient;
        private readonly IWorldMapApi _apiWorldmapClient;

        private readonly IEtablissementSearchService _apiSearchEstablishmentClient;
        private readonly IPointOfInterestApi _apiPoiClient;

        /// <summary>
        /// Delegates from a raw response to a model, one per result type. Most are the generic
        /// ConvertSuccessStatus closed over a concrete type, so choosing the right field decides
        /// which model the response is read into.
        /// </summary>
        private readonly Converter<HttpResponseMessage, ApiListItems<ThematicItemModel>> _apiThematicsConverter;
        private readonly Converter<HttpResponseMessage, ApiListItems<InspirationItemModel>> _apiInspirationsConverter;
        private readonly Converter<HttpResponseMessage, ThematicItemModel> _apiThematicConverter;
        private readonly Converter<HttpResponseMessage, InspirationItemModel> _apiInspirationConverter;
        private readonly Converter<HttpResponseMessage, ApiListItems<AutocompleteResultItemModel>> _apiAutocompleteConverter;
        private readonly Converter<HttpResponseMessage, ApiListItems<DestinationItemModel>> _apiDestinationsConverter;
        private readonly Converter<HttpResponseMessage, ApiListItems<FilterItemModel>> _apiFiltersConverter;
        private readonly Converter<HttpResponseMessage, HotelModel> _apiHotelConverter;
        private readonly Converter<HttpResponseMessage, RestaurantModel> _apiRestaurantConverter;
        private readonly Converter<HttpResponseMessage, EtablissementModel> _apiEtablissementConverter;
        private readonly Converter<HttpResponseMessage, ApiListItems<WorldMapItemModel>> _apiWorldmapConverter;

        /// <summary>
        /// These four converters share one signature but come from different
        /// EtablissementSearchItem methods. Bound, Proxy and Text searches always use this first
        /// one; Inspire and Destination searches pick one of the other three through getConverter.
        /// </summary>
        private readonly Converter<HttpResponseMessage, ApiListItems<EtablissementSearchItem>> _apiSearchEstablishmentSearchConverter;
        private readonly Converter<HttpResponseMessage, ApiListItems<EtablissementSearchItem>> _apiSearchEstablishmentConverter;
        private readonly Converter<HttpResponseMessage, ApiListItems<EtablissementSearchItem>> _apiSearchHotelConverter;
        private readonly Converter<HttpResponseMessage, ApiListItems<EtablissementSearchItem>> _apiSearchRestaurantConverter;

        private readonly Converter<HttpResponseMessage, ApiListItems<SynxisRoomAvailabilityModel>> _apiRoomAvailabilityConverter;
        private readonly Converter<HttpResponseMessage, QualitelisReviewsModel> _apiQualitelisConverter;
        private readonly Converter<HttpResponseMessage, ApiListItems<ConciergeModel>> _apiConciergeConverter;
        private readonly Converter<HttpResponseMessage, ApiListItems<PhoneCountryModel>> _apiPhoneCountriesConverter;
        private readonly Converter<HttpResponseMessage, ApiListItems<TripadvisorReviewModel>> _apiTripadvisorConverter;
        private readonly Converter<HttpResponseMessage, ApiListItems<PointOfInterestModel>> _apiPoiConverter;

        #endregion
        #region public methods
        /// <summary>
        /// The HttpClient is checked before the other two arguments, so a null apiClient throws
        /// first even when apiManager or cacheService is also null.
        /// </summary>
        public SearchService(IApiManager apiManager, HttpClient apiClient, ICacheService cacheService)
        {
            if (apiClient == null)
            {
                throw new ArgumentNullException(nameof(apiClient));
            }

            _apiManager = apiManager ?? throw new ArgumentNullException(nameof(apiManager));
            _cacheService = cacheService ?? throw new ArgumentNullException(nameof(cacheService));

            // RestService.For builds an implementation of the interface whose attributed methods
            // send requests through the given HttpClient. Nothing is sent at construction time.
            _apiInspirationsClient = RestService.For<IInspireMeApi>(apiClient);
            _apiAutocompleteClient = RestService.For<IAutocompleteApi>(apiClient);
            _apiDestinationsClient = RestService.For<IDestinationsApi>(apiClient);
            _apiSearchClient = RestService.For<ISearchResultApi>(apiClient);
            _apiEstablishmentClient = RestService.For<IEstablishmentApi>(apiClient);
            _apiWorldmapClient = RestService.For<IWorldMapApi>(apiClient);

            _apiSearchEstablishmentClient = RestService.For<IEtablissementSearchService>(apiClient);
            _apiPoiClient = RestService.For<IPointOfInterestApi>(apiClient);

            // Method-group conversions only: these bind the converters and call nothing. Each runs
            // later, once per response, inside the ApiManager.
            _apiThematicsConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<ThematicItemModel>>;
            _apiInspirationsConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<InspirationItemModel>>;
            _apiThematicConverter = HttpResponseConverter.ConvertSuccessStatus<ThematicItemModel>;
            _apiInspirationConverter = HttpResponseConverter.ConvertSuccessStatus<InspirationItemModel>;
            _apiAutocompleteConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<AutocompleteResultItemModel>>;
            _apiDestinationsConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<DestinationItemModel>>;
            _apiFiltersConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<FilterItemModel>>;
            _apiHotelConverter = HttpResponseConverter.ConvertSuccessStatus<HotelModel>;
            _apiRestaurantConverter = HttpResponseConverter.ConvertSuccessStatus<RestaurantModel>;
            _apiEtablissementConverter = HttpResponseConverter.ConvertSuccessStatus<EtablissementModel>;
            _apiWorldmapConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<WorldMapItemModel>>;

            // Search results need a type-specific converter, so these come from
            // EtablissementSearchItem rather than the generic ConvertSuccessStatus.
            _apiSearchEstablishmentSearchConverter = EtablissementSearchItem.HttpResponseListEtablishmentSearchItemConverter;
            _apiSearchEstablishmentConverter = EtablissementSearchItem.HttpResponseListEtablishmentConverter;
            _apiSearchHotelConverter = EtablissementSearchItem.HttpResponseListHotelConverter;
            _apiSearchRestaurantConverter = EtablissementSearchItem.HttpResponseListRestaurantConverter;

            _apiRoomAvailabilityConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<SynxisRoomAvailabilityModel>>;
            _apiQualitelisConverter = HttpResponseConverter.ConvertSuccessStatus<QualitelisReviewsModel>;
            _apiConciergeConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<ConciergeModel>>;
            _apiPhoneCountriesConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<PhoneCountryModel>>;
            _apiTripadvisorConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<TripadvisorReviewModel>>;

            _apiPoiConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<PointOfInterestModel>>;
        }
        #region Inspire me
        /// <summary>
        /// The cache key holds the culture, so each culture gets its own entry. On a miss,
        /// thematics and then inspirations are fetched one after the other.
        /// </summary>
        public async Task<InspireMeItemsModel> GetInspireMeItems(string culture)
        {
            var _inspireMeItems = _cacheService.GetObjectFromCache<InspireMeItemsModel>(StorageType.InMemory, $"InpireMeItems-{culture}");

            if (_inspireMeItems == null)
            {
                // Experiences
                var apiThematics = new ApiTask<ApiListItems<ThematicItemModel>>(task: () => _apiInspirationsClient.GetInspireMeThematics(culture), apiConverter: _apiThematicsConverter);
                var _thematics = await _apiManager.RunRemoteTask(apiThematics);
                // Inspirations
                var apiInspirations = new ApiTask<ApiListItems<InspirationItemModel>>(task: () => _apiInspirationsClient.GetInspireMeInspirations(culture), apiConverter: _apiInspirationsConverter);
                var _inspirations = await _apiManager.RunRemoteTask(apiInspirations);

                // Experiences are sorted by Label. Inspirations are shuffled by ordering on a
                // fresh Guid per item, so each fetch gives a new random order, which then stays
                // fixed while the cached object lives. If a call returns null, the matching list
                // is null, not empty.
                _inspireMeItems = new InspireMeItemsModel
                {
                    Experiences = _thematics?.Items?.OrderBy(experience => experience.Label).ToList(),
                    Inspirations = _inspirations?.Items?.OrderBy(e => Guid.NewGuid()).ToList()
                };

                // The object is cached only if at least one list has items. When both calls give
                // nothing, the near-empty object is still returned but not saved, so the next call
                // asks the API again.
                if (_inspireMeItems?.Experiences?.Count > 0 || _inspireMeItems?.Inspirations?.Count > 0)
                {
                    await _cacheService.Save(StorageType.InMemory, $"InpireMeItems-{culture}", _inspireMeItems);
                }
            }

            return _inspireMeItems;
        }

        /// <summary>
        /// Not cached: each call sends a request for the thematic with this id.
        /// </summary>
        public async Task<ThematicItemModel> GetThematicItem(string culture, long id)
        {
            var apiTask = new ApiTask<ThematicItemModel>(task: () => _apiInspirationsClient.GetInspireMeThematic(culture, id), apiConverter: _apiThematicConverter);
            return await _apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
        }

        /// <summary>
        /// Like GetThematicItem, but for one inspiration, and also without caching.
        /// </summary>
        public async Task<InspirationItemModel> GetInspirationItem(string culture, long id)
        {
            var apiTask = new ApiTask<InspirationItemModel>(task: () => _apiInspirationsClient.GetInspireMeInspiration(culture, id), apiConverter: _apiInspirationConverter);
            return await _apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
        }
        #endregion
        #region Autocomplete
        /// <summary>
        /// For Hotel or Restaurant, one autocomplete request is sent with the lowercased tab name,
        /// and the list is cut to maxEstablishment1 entries, where 0 means no limit. For
        /// Etablissement, the method calls itself once per concrete tab, passing each its own cap,
        /// and merges the two lists.
        /// </summary>
        private async Task<ApiListItems<AutocompleteResultItemModel>> GetEstablishmentAutocompleteTask(
            string culture,
            SearchTab type,
            string text,
            int maxEstablishment1 = 0,
            int maxEstablishments2 = 0
        )
        {
            if (SearchTab.Etablissement.Equals(type))
            {
                // The recursive calls take the single-tab path, so each list is already truncated
                // and tagged before merging. The merge then applies the same caps a second time.
                var hostels = await GetEstablishmentAutocompleteTask(culture, SearchTab.Hotel, text, maxEstablishment1);
                var restaurants = await GetEstablishmentAutocompleteTask(culture, SearchTab.Restaurant, text, maxEstablishments2);

                // The merged result keeps every hotel first. It then appends restaurants whose
                // EtablissementId is not already present, up to maxEstablishments2 of them.
                return getMixedEtablishments(hostels, maxEstablishment1, restaurants, maxEstablishments2);
            }

            var apiTask = new ApiTask<ApiListItems<AutocompleteResultItemModel>>(task: () => _apiAutocompleteClient.GetAutocompleteResult(culture, type.ToString().ToLower(), text), apiConverter: _apiAutocompleteConverter);
            var establishments = await _apiManager.RunRemoteTask(apiTask);

            if (establishments != null)
            {
                if (establishments.Items?.Count > 0)
                {
                    foreach (var item in establishments.Items)
                    {
                        // Overwrites whatever type the API returned with the lowercased tab name,
                        // for example "hotel", so the merged lists stay consistent.
                        item.Type = type.ToString().ToLower();
                    }
                }
            }

            var _result = new ApiListItems<AutocompleteResultItemModel>();
            // Cut example: 8 results with a cap of 5 give GetRange(0, 5), the first five. With a
            // cap of 0, or 5 or fewer results, the whole list is kept. A null response adds an
            // empty list. This relies on a new ApiListItems already having a non-null Items list.
            _result.Items.AddRange(maxEstablishment1 != 0 && establishments?.Items?.Count() > maxEstablishment1 ? establishments.Items.GetRange(0, maxEstablishment1) : establishments?.Items ?? new List<AutocompleteResultItemModel>());

            // TotalItems counts what was kept, not what the API found: 8 results cut to 5 report
            // 5.
            _result.TotalItems = _result.Items.Count();
            return _result;
        }
        #endregion
        /// <summary>
        /// Any date, a room count other than 1, or at least one filter id counts as an active
        /// filter. For example, nbRooms 2 with no dates and no filters gives true. filters must be
        /// non-null, because Count() is called on it.
        /// </summary>
        private bool hasFiltersActive(
            DateTime? from,
            DateTime? to,
            long nbRooms,
            long[] filters
        )
        {
            return
                (from != null)
                || (to != null)
                || nbRooms != 1
                || filters.Count() > 0;
        }

        /// <summary>
        /// Central dispatcher for every establishment search. The meaning of the params array
        /// depends on apiType. Bound takes x1, y1, x2, y2 (double), page (int) and itemsPerPage
        /// (Int16). Proxy takes x and y (double). Text takes the text (string). Inspire takes
        /// experiences, inspirations and filters (long[]), page, itemsPerPage and withRestaurants
        /// (string). Destination takes areas (long[]), page and itemsPerPage. The casts below
        /// unbox, so a value with another boxed type, such as an int where a double is expected,
        /// throws InvalidCastException.
        /// </summary>
        private async Task<ApiListItems<EtablissementSearchItem>> GetEtablissementSearchTask(
            string culture,
            SearchTab type,
            ApiSearchType apiType,
            long[] filters,
            DateTime? dateFrom,
            DateTime? dateTo,
            string orderByProperty,
            bool orderByDesc,
            long nbRooms = 1,
            string context = "search",
            params object[] parameters
        )
        {
            // With any active filter, an Etablissement search is redone as a Hotel search with the
            // same arguments, so restaurants drop out of the result. This applies to every
            // apiType, including Inspire and Destination.
            if (
                SearchTab.Etablissement.Equals(type)
                && hasFiltersActive(dateFrom, dateTo, nbRooms, filters)
            )
            {
                return await GetEtablissementSearchTask(
                    culture,
                    SearchTab.Hotel,
                    apiType,
                    filters,
                    dateFrom,
                    dateTo,
                    orderByProperty,
                    orderByDesc,
                    nbRooms,
                    context,
                    parameters
                );
            }

            // With no active filter, Text, Proxy and Bound searches on the Etablissement tab run
            // once for hotels and once for restaurants and are merged. Inspire and Destination
            // fall through to the switch, which sends them to a dedicated establishment endpoint.
            if (SearchTab.Etablissement.Equals(type))
            {
                if (
                    apiType.Equals(ApiSearchType.Text)
                    || apiType.Equals(ApiSearchType.Proxy)
                    || apiType.Equals(ApiSearchType.Bound)
                )
                {
                    var hostels = await GetEtablissementSearchTask(
                        culture,
                        SearchTab.Hotel,
                        apiType,
                        filters,
                        dateFrom,
                        dateTo,
                        orderByProperty,
                        orderByDesc,
                        nbRooms,
                        context,
                        parameters
                    );

                    var restaurants = await GetEtablissementSearchTask(
                        culture,
                        SearchTab.Restaurant,
                        apiType,
                        filters,
                        dateFrom,
                        dateTo,
                        orderByProperty,
                        orderByDesc,
                        nbRooms,
                        context,
                        parameters
                    );

                    // Caps of 0 mean no limit, so every hotel is kept, and every restaurant not
                    // already present by EtablissementId is added.
                    return getMixedEtablishments(hostels, 0, restaurants, 0);
                }
            }

            switch (apiType)
            {
                // Map-rectangle search: four corner coordinates plus paging. This is the only
                // branch that reads page and itemsPerPage from params positions 4 and 5. The sort
                // direction is sent as "DESC" or "ASC".
                case ApiSearchType.Bound:
                    return await _apiManager.RunRemoteTask(
                        new ApiTask<ApiListItems<EtablissementSearchItem>>(
                            task: () => _apiSearchEstablishmentClient.SearchBoundAsync(
                                culture,
                                type.ToString().ToLower(),
                                (double)parameters[0],
                                (double)parameters[1],
                                (double)parameters[2],
                                (double)parameters[3],
                                filters,
                                dateFrom?.ToString(DATEFORMAT) ?? string.Empty,
                                dateTo?.ToString(DATEFORMAT) ?? string.Empty,
                                nbRooms,
                                (int)parameters[4],
                                (Int16)parameters[5],
                                orderByProperty,
                                orderByDesc ? "DESC" : "ASC"
                            ),
                            apiConverter: _apiSearchEstablishmentSearchConverter
                        )
                    ).ConfigureAwait(false);

                // Search around a single point. It sends no paging, but does pass the caller's
                // context.
                case ApiSearchType.Proxy:
                    return await _apiManager.RunRemoteTask(
                        new ApiTask<ApiListItems<EtablissementSearchItem>>(
                            task: () => _apiSearchEstablishmentClient.SearchProxyAsync(
                                culture,
                                type.ToString().ToLower(),
                                (double)parameters[0],
                                (double)parameters[1],
                                filters,
                                dateFrom?.ToString(DATEFORMAT) ?? string.Empty,
                                dateTo?.ToString(DATEFORMAT) ?? string.Empty,
                                nbRooms,
                                orderByProperty,
                                orderByDesc ? "DESC" : "ASC",
                                context
                            ),
                            apiConverter: _apiSearchEstablishmentSearchConverter
                        )
                    ).ConfigureAwait(false);

                // Free-text search. The text is the only entry in params.
                case ApiSearchType.Text:
                    return await _apiManager.RunRemoteTask(
                        new ApiTask<ApiListItems<EtablissementSearchItem>>(
                            task: () => _apiSearchEstablishmentClient.SearchTextAsync(
                                culture,
                                type.ToString().ToLower(),
                                (string)parameters[0],
                                filters,
                                dateFrom?.ToString(DATEFORMAT) ?? string.Empty,
                                dateTo?.ToString(DATEFORMAT) ?? string.Empty,
                                nbRooms,
                                orderByProperty,
                                orderByDesc ? "DESC" : "ASC",
                                context
                            ),
                            apiConverter: _apiSearchEstablishmentSearchConverter
                        )
                    ).ConfigureAwait(false);

                // The third argument is null here; in the Destination case the areas go in that
                // slot. The filters sent are the sorted copy in params[2], not the filters
                // argument, which on this path only feeds hasFiltersActive. The Etablissement tab
                // goes to GetEtablissementSearchResults, the other tabs go to GetSearchResults,
                // and getConverter picks the matching converter.
                case ApiSearchType.Inspire:
                    if (SearchTab.Etablissement.Equals(type))
                    {
                        return await _apiManager.RunRemoteTask(
                            new ApiTask<ApiListItems<EtablissementSearchItem>>(
                                task: () => _apiSearchEstablishmentClient.GetEtablissementSearchResults(
                                    culture,
                                    type.ToString().ToLower(),
                                    null,
                                    (long[])parameters[0],
                                    (long[])parameters[1],
                                    (long[])parameters[2],
                                    dateFrom?.ToString(DATEFORMAT),
                                    dateTo?.ToString(DATEFORMAT),
                                    nbRooms,
                                    (int)parameters[3],
                                    (Int16)parameters[4],
                                    orderByProperty,
                                    orderByDesc ? "DESC" : "ASC",
                                    context,
                                    (string)parameters[5]
                                ),
                                apiConverter: getConverter(type)
                            )
                        ).ConfigureAwait(false);
                    }
                    else
                    {
                        return await _apiManager.RunRemoteTask(
                            new ApiTask<ApiListItems<EtablissementSearchItem>>(
                                task: () => _apiSearchEstablishmentClient.GetSearchResults(
                                    culture,
                                    type.ToString().ToLower(),
                                    null,
                                    (long[])parameters[0],
                                    (long[])parameters[1],
                                    (long[])parameters[2],
                                    dateFrom?.ToString(DATEFORMAT),
                                    dateTo?.ToString(DATEFORMAT),
                                    nbRooms,
                                    (int)parameters[3],
                                    (Int16)parameters[4],
                                    orderByProperty,
                                    orderByDesc ? "DESC" : "ASC",
                                    context,
                                    (string)parameters[5]
                                ),
                                apiConverter: getConverter(type)
                            )
                        ).ConfigureAwait(false);
                    }

                // Areas take the third argument, and the experience and inspiration slots are
                // null. The filters argument is sent as given, and the last argument is always
                // "false", unlike Inspire, where the caller chooses it.
                case ApiSearchType.Destination:
                    if (SearchTab.Etablissement.Equals(type))
                    {
                        return await _apiManager.RunRemoteTask(
                            new ApiTask<ApiListItems<EtablissementSearchItem>>(
                                task: () => _apiSearchEstablishmentClient.GetEtablissementSearchResults(
                                    culture,
                                    type.ToString().ToLower(),
                                    (long[])parameters[0],
                                    null,
                                    null,
                                    filters,
                                    dateFrom?.ToString(DATEFORMAT),
                                    dateTo?.ToString(DATEFORMAT),
                                    nbRooms,
                                    (int)parameters[1],
                                    (Int16)parameters[2],
                                    orderByProperty,
                                    orderByDesc ? "DESC" : "ASC",
                                    context,
                                    "false"
                                ),
                                apiConverter: getConverter(type)
                            )
                        ).ConfigureAwait(false);
                    }
                    else
                    {
                        return await _apiManager.RunRemoteTask(
                            new ApiTask<ApiListItems<EtablissementSearchItem>>(
                                task: () => _apiSearchEstablishmentClient.GetSearchResults(
                                    culture,
                                    type.ToString().ToLower(),
                                    (long[])parameters[0],
                                    null,
                                    null,
                                    filters,
                                    dateFrom?.ToString(DATEFORMAT),
                                    dateTo?.ToString(DATEFORMAT),
                                    nbRooms,
                                    (int)parameters[1],
                                    (Int16)parameters[2],
                                    orderByProperty,
                                    orderByDesc ? "DESC" : "ASC",
                                    context,
                                    "false"
                                ),
                                apiConverter: getConverter(type)
                            )
                        ).ConfigureAwait(false);
                    }
            }

            // Reached for any ApiSearchType the switch does not list, since every listed case
            // returns.
            throw new NotSupportedException($"{apiType.ToString()} isn't supported in the search service");
        }

        /// <summary>
        /// Hotel and Restaurant each have their own list converter. Every other tab, Etablissement
        /// included, gets the general establishment converter.
        /// </summary>
        private Converter<HttpResponseMessage, ApiListItems<EtablissementSearchItem>> getConverter(SearchTab type)
        {
            switch (type)
            {
                case SearchTab.Hotel:
                    return _apiSearchHotelConverter;
                case SearchTab.Restaurant:
                    return _apiSearchRestaurantConverter;
                default:
                    return _apiSearchEstablishmentConverter;
            }
        }

        /// <summary>
        /// Fixed caps of 5: a single tab returns at most 5 suggestions, and Etablissement at most 5
        /// hotels plus 5 restaurants.
        /// </summary>
        public async Task<ApiListItems<AutocompleteResultItemModel>> GetAutocompleteResult(string culture, SearchTab type, string text)
        {
            return await GetEstablishmentAutocompleteTask(culture, type, text, 5, 5);
        }
        #endregion
        #region Destinations

        /// <summary>
        /// On a cache miss, the list is fetched, then pruned in place by RemoveOnlySons, then
        /// filtered by RemoveFrance, and only then cached. The cache therefore holds the cleaned
        /// list. Any non-null response is cached, even one with no items.
        /// </summary>
        public async Task<ApiListItems<DestinationItemModel>> GetDestinationsItems(string culture)
        {
            var _destinationList = _cacheService.GetObjectFromCache<ApiListItems<DestinationItemModel>>(StorageType.InMemory, $"DestinationsList-{culture}");

            if (_destinationList == null)
            {
                ApiTask<ApiListItems<DestinationItemModel>> apiTask = new ApiTask<ApiListItems<DestinationItemModel>>(task: () => _apiDestinationsClient.GetDestinationsItems(culture), apiConverter: _apiDestinationsConverter);
                var apiListDestination = await _apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
                if (apiListDestination != null)
                {
                    // RemoveOnlySons changes the list in place. RemoveFrance builds a new list, so
                    // its result has to be assigned back to Items.
                    RemoveOnlySons(apiListDestination.Items);
                    apiListDestination.Items = RemoveFrance(apiListDestination.Items);
                    _destinationList = apiListDestination;
                    await _cacheService.Save(StorageType.InMemory, $"DestinationsList-{culture}", apiListDestination);
                }
            }

            return _destinationList;
        }
        #endregion
        #region Filters
        /// <summary>
        /// Unlike GetDestinationsItems, this caches the bare Items list, not the wrapper, and only
        /// when the list has items. An empty or failed response returns null and is not cached, so
        /// the next call retries.
        /// </summary>
        public async Task<List<FilterItemModel>> GetFilters(string culture)
        {
            var filters = _cacheService.GetObjectFromCache<List<FilterItemModel>>(StorageType.InMemory, $"FiltersList-{culture}");

            if (filters == null)
            {
                var apiTask = new ApiTask<ApiListItems<FilterItemModel>>(task: () => _apiSearchClient.GetFilters(culture), apiConverter: _apiFiltersConverter);
                var _filters = await _apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);

                if (_filters?.Items?.Count > 0)
                {
                    filters = _filters.Items;

                    await _cacheService.Save(StorageType.InMemory, $"FiltersList-{culture}", filters);
                }
            }

            return filters;
        }

        #endregion
        #region Establishment
        /// <summary>
        /// The return type is dynamic because the model depends on type. "hotel" in any letter case
        /// gives a HotelModel, and any other value is read as a RestaurantModel. The lowercased
        /// type is sent as the endpoint's type argument.
        /// </summary>
        public async Task<dynamic> GetEstablishment(string culture, string type, long id)
        {
            if (type.Equals("HOTEL", StringComparison.OrdinalIgnoreCase))
            {
                var apiTask = new ApiTask<HotelModel>(task: () => _apiEstablishmentClient.GetEstablishment(culture, type.ToLower(), id), apiConverter: _apiHotelConverter);
                return await _apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
            }
            else
            {
                var apiTask = new ApiTask<RestaurantModel>(task: () => _apiEstablishmentClient.GetEstablishment(culture, type.ToLower(), id), apiConverter: _apiRestaurantConverter);
                return await _apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Same endpoint as above, but with the fixed type "etablissement", read into an
        /// EtablissementModel.
        /// </summary>
        public async Task<dynamic> GetEstablishment(string culture, long id)
        {
            var apiTask = new ApiTask<EtablissementModel>(task: () => _apiEstablishmentClient.GetEstablishment(culture, "etablissement", id), apiConverter: _apiEtablissementConverter);
            return await _apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
        }
        #endregion
        #region Worldmap
        /// <summary>
        /// For Etablissement, two world-map requests run in sequence, one for hotels and one for
        /// restaurants, and are merged with no caps. Any other tab is a single request using its
        /// lowercased name.
        /// </summary>
        public async Task<ApiListItems<WorldMapItemModel>> GetWorldMap(string culture, SearchTab type)
        {
            if (SearchTab.Etablissement.Equals(type))
            {
                var hostels = await _apiManager.RunRemoteTask(
                    new ApiTask<ApiListItems<WorldMapItemModel>>(
                        task: () => _apiWorldmapClient.GetWorldMap(culture, SearchTab.Hotel.ToString().ToLower()),
                        apiConverter: _apiWorldmapConverter
                    )
                ).ConfigureAwait(false);

                var restaurants = await _apiManager.RunRemoteTask(
                    new ApiTask<ApiListItems<WorldMapItemModel>>(
                        task: () => _apiWorldmapClient.GetWorldMap(culture, SearchTab.Restaurant.ToString().ToLower()),
                        apiConverter: _apiWorldmapConverter
                    )
                ).ConfigureAwait(false);

                return getMixedEtablishments(hostels, 0, restaurants, 0);
            }

            return await _apiManager.RunRemoteTask(
                new ApiTask<ApiListItems<WorldMapItemModel>>(
                    task: () => _apiWorldmapClient.GetWorldMap(culture, type.ToString().ToLower()),
                    apiConverter: _apiWorldmapConverter
                )
            ).ConfigureAwait(false);
        }

        /// <summary>
        /// Merges search results. Both input lists have their Type overwritten in place. Hotels are
        /// added first, optionally capped. Each restaurant is appended if no entry with its
        /// EtablissementId exists yet, counting only these additions against maxRestaurants. If a
        /// match exists, it is swapped out only when the existing entry is a non-main restaurant
        /// and the incoming one is a main restaurant. Example: an entry with id 7, ParentType
        /// "Restaurant" and IsMainRestaurant false is removed, and the incoming main restaurant
        /// with id 7 is appended at the end.
        /// </summary>
        private ApiListItems<EtablissementSearchItem> getMixedEtablishments(
            ApiListItems<EtablissementSearchItem> hostels,
            int maxHostels,
            ApiListItems<EtablissementSearchItem> restaurants,
            int maxRestaurants
        )
        {
            if (hostels?.Items?.Count > 0)
            {
                foreach (var item in hostels.Items)
                {
                    item.Type = SearchTab.Hotel.ToString().ToLower();
                }
            }

            if (restaurants?.Items?.Count > 0)
            {
                foreach (var item in restaurants.Items)
                {
                    item.Type = SearchTab.Restaurant.ToString().ToLower();
                }
            }

            var establishments = new ApiListItems<EtablissementSearchItem>();
            // With a cap of 0, every hotel is kept; otherwise Take keeps at most that many. A null
            // hotel list adds nothing.
            establishments.Items.AddRange((maxHostels == 0 ? hostels?.Items : hostels?.Items?.Take(maxHostels)) ?? Enumerable.Empty<EtablissementSearchItem>());

            var nbRestaurant = 0;
            restaurants?.Items?.ForEach(restaurant =>
            {
                // Find searches the growing list, so it also matches restaurants added earlier in
                // this loop, not just hotels.
                var mixedEstablishment = establishments.Items.Find(establishment => establishment.EtablissementId == restaurant.EtablissementId);

                if (mixedEstablishment == null)
                {
                    if ((maxRestaurants == 0) || (nbRestaurant < maxRestaurants))
                    {
                        establishments.Items.Add(restaurant);
                        nbRestaurant++;
                    }
                }
                else
                {
                    if (mixedEstablishment.ParentType == "Restaurant" && !mixedEstablishment.IsMainRestaurant)
                    {
                        if (restaurant.ParentType == "Restaurant" && restaurant.IsMainRestaurant)
                        {
                            // Remove then Add moves the replacement to the end of the list, not to
                            // the old position. A replacement does not count toward
                            // maxRestaurants.
                            establishments.Items.Remove(mixedEstablishment);
                            establishments.Items.Add(restaurant);
                        }
                    }
                }
            });

            // TotalItems counts the merged entries, not the sum of the two inputs.
            establishments.TotalItems = establishments.Items.Count();
            return establishments;
        }

        /// <summary>
        /// Autocomplete version of the merge. It also tags and caps, but when a restaurant's
        /// EtablissementId already exists, the restaurant is simply skipped; there is no
        /// main-restaurant swap.
        /// </summary>
        private ApiListItems<AutocompleteResultItemModel> getMixedEtablishments(
            ApiListItems<AutocompleteResultItemModel> hostels,
            int maxHostels,
            ApiListItems<AutocompleteResultItemModel> restaurants,
            int maxRestaurants
        )
        {
            if (hostels?.Items?.Count > 0)
            {
                foreach (var item in hostels.Items)
                {
                    item.Type = SearchTab.Hotel.ToString().ToLower();
                }
            }

            if (restaurants?.Items?.Count > 0)
            {
                foreach (var item in restaurants.Items)
                {
                    item.Type = SearchTab.Restaurant.ToString().ToLower();
                }
            }

            var establishments = new ApiListItems<AutocompleteResultItemModel>();
            // This variant passes the hotel items straight to AddRange, without the empty-list
            // fallback that the search variant uses.
            establishments.Items.AddRange(maxHostels == 0 ? hostels?.Items : hostels?.Items.Take(maxHostels));

            var nbRestaurant = 0;
            if (restaurants?.Items?.Count > 0)
            {
                restaurants.Items.ForEach(restaurant =>
                {
                    var mixedEstablishment = establishments.Items.Exists(establishment => establishment.EtablissementId == restaurant.EtablissementId);

                    if (!mixedEstablishment)
                    {
                        if ((maxRestaurants == 0) || (nbRestaurant < maxRestaurants))
                        {
                            establishments.Items.Add(restaurant);
                            nbRestaurant++;
                        }
                    }
                });
            }

            establishments.TotalItems = establishments.Items.Count();
            return establishments;
        }

        /// <summary>
        /// World-map version of the merge. Each list is first deduplicated by Etablissement.Id and
        /// then capped, and the restaurants are appended after the hotels, skipping ids already
        /// present. Example: hotels with ids 1 and 2 and restaurants with ids 2 and 3 give 1, 2 and
        /// 3, and the entry for id 2 is the hotel.
        /// </summary>
        private ApiListItems<WorldMapItemModel> getMixedEtablishments(
            ApiListItems<WorldMapItemModel> hostels,
            int maxHostels,
            ApiListItems<WorldMapItemModel> restaurants,
            int maxRestaurants
        )
        {
            if (hostels?.Items?.Count > 0)
            {
                foreach (var item in hostels.Items)
                {
                    item.Type = SearchTab.Hotel.ToString().ToLower();
                }
            }

            if (restaurants?.Items?.Count > 0)
            {
                foreach (var item in restaurants.Items)
                {
                    item.Type = SearchTab.Restaurant.ToString().ToLower();
                }
            }

            var establishments = new ApiListItems<WorldMapItemModel>();

            // Merging into an empty first list removes duplicate restaurant ids. A null restaurant
            // list gives the empty first list back, so the cap below never sees null.
            var establishmentsRestaurants = getDeduplicatedList(new List<WorldMapItemModel>(), restaurants?.Items);
            // The cap is applied after deduplication, so a cap of 5 keeps 5 distinct
            // establishments.
            establishmentsRestaurants = maxRestaurants == 0 ? establishmentsRestaurants : new List<WorldMapItemModel>((establishmentsRestaurants.ToList()).Take(maxRestaurants));

            var establishmentsHotels = getDeduplicatedList(new List<WorldMapItemModel>(), hostels?.Items);
            establishmentsHotels = maxHostels == 0 ? establishmentsHotels : new List<WorldMapItemModel>((establishmentsHotels.ToList()).Take(maxHostels));

            // Because hotels are passed as the first list, a hotel always wins over a restaurant
            // with the same Etablissement.Id.
            var establishmentsDisplayed = getDeduplicatedList(establishmentsHotels, establishmentsRestaurants);

            establishments.Items.AddRange(establishmentsDisplayed);

            establishments.TotalItems = establishmentsDisplayed.Count();
            return establishments;
        }

        /// <summary>
        /// If one list is null, the other is returned as is, neither copied nor deduplicated.
        /// Otherwise the first list is copied unchanged, and each item of the second is appended
        /// unless its Etablissement.Id is already in the copy. That check includes second-list
        /// items added earlier, so duplicates inside the second list are dropped, while duplicates
        /// inside the first are kept.
        /// </summary>
        private List<WorldMapItemModel> getDeduplicatedList(List<WorldMapItemModel> firstList, List<WorldMapItemModel> secondList)
        {
            if (firstList == null)
            {
                return secondList;
            }

            if (secondList == null)
            {
                return firstList;
            }

            var mergedList = new List<WorldMapItemModel>(firstList);

            foreach (var secondListItem in secondList)
            {
                if (!mergedList.Exists(item => item.Etablissement.Id == secondListItem.Etablissement.Id))
                {
                    mergedList.Add(secondListItem);
                }
            }

            return mergedList;
        }
        #endregion
        #region Search
        /// <summary>
        /// The text is passed as the only params entry, which the Text case reads as params[0].
        /// </summary>
        public async Task<ApiListItems<EtablissementSearchItem>> SearchTextAsync(
            string culture,
            SearchTab type,
            string text,
            long[] filters,
            DateTime? dateFrom,
            DateTime? dateTo,
            string orderByProperty,
            bool orderByDesc,
            long nbRooms = 1,
            string context = "search"
        )
        {
            return await GetEtablissementSearchTask(
                culture,
                type,
                ApiSearchType.Text,
                filters,
                dateFrom,
                dateTo,
                orderByProperty,
                orderByDesc,
                nbRooms,
                context,
                text
            );
        }

        /// <summary>
        /// proxyX and proxyY are already typed double, so they box as double and the Proxy case can
        /// unbox them.
        /// </summary>
        public async Task<ApiListItems<EtablissementSearchItem>> SearchProxyAsync(
            string culture,
            SearchTab type,
            double proxyX,
            double proxyY,
            long[] filters,
            DateTime? dateFrom,
            DateTime? dateTo,
            string orderByProperty,
            bool orderByDesc,
            long nbRooms = 1,
            string context = "search"
        )
        {
            return await GetEtablissementSearchTask(
                culture,
                type,
                ApiSearchType.Proxy,
                filters,
                dateFrom,
                dateTo,
                orderByProperty,
                orderByDesc,
                nbRooms,
                context,
                proxyX,
                proxyY
            );
        }

        /// <summary>
        /// The context is fixed to "search" here, unlike the other entry points. The itemsPerPage
        /// default, Int16.MaxValue (32767), in effect asks for every result on one page.
        /// </summary>
        public async Task<ApiListItems<EtablissementSearchItem>> SearchBoundAsync(
            string culture,
            SearchTab type,
            double boundsX1,
            double boundsY1,
            double boundsX2,
            double boundsY2,
            long[] filters,
            DateTime? dateFrom,
            DateTime? dateTo,
            string orderByProperty,
            bool orderByDesc,
            long nbRooms = 1,
            int page = 1,
            Int16 itemsPerPage = Int16.MaxValue
        )
        {
            // The order of these arguments is the order the Bound case reads them in: four
            // coordinates, then page, then itemsPerPage.
            return await GetEtablissementSearchTask(
                culture,
                type,
                ApiSearchType.Bound,
                filters,
                dateFrom,
                dateTo,
                orderByProperty,
                orderByDesc,
                nbRooms,
                "search",
                boundsX1,
                boundsY1,
                boundsX2,
                boundsY2,
                page,
                itemsPerPage
            );
        }

        /// <summary>
        /// Areas are sorted ascending into a copy, so the same set of areas in any order gives the
        /// same request, and the caller's array is left unchanged.
        /// </summary>
        public async Task<ApiListItems<EtablissementSearchItem>> SearchDestinationAsync(
            string culture,
            SearchTab type,
            long[] areas,
            long[] filters,
            DateTime? dateFrom,
            DateTime? dateTo,
            string orderByProperty,
            bool orderByDesc,
            long nbRooms = 1,
            int page = 1,
            Int16 itemsPerPage = Int16.MaxValue,
            string context = "search"
        )
        {
            var _areas = areas.OrderBy(area => area).ToArray();

            return await GetEtablissementSearchTask(
                culture,
                type,
                ApiSearchType.Destination,
                filters,
                dateFrom,
                dateTo,
                orderByProperty,
                orderByDesc,
                nbRooms,
                context,
                _areas,
                page,
                itemsPerPage
            );
        }

        /// <summary>
        /// Experiences, inspirations and filters are each sorted into copies. Only the copies are
        /// sent as params; the original filters argument is used only to decide whether filters are
        /// active. withRestaurants reaches the request as params[5].
        /// </summary>
        public async Task<ApiListItems<EtablissementSearchItem>> SearchInspireAsync(
            string culture,
            SearchTab type,
            long[] experiences,
            long[] inspirations,
            long[] filters,
            DateTime? dateFrom,
            DateTime? dateTo,
            string orderByProperty,
            bool orderByDesc,
            long nbRooms = 1,
            int page = 1,
            Int16 itemsPerPage = Int16.MaxValue,
            string context = "search",
            string withRestaurants = "false"
        )
        {
            var _inspirations = inspirations.OrderBy(inspiration => inspiration).ToArray();
            var _experiences = experiences.OrderBy(experience => experience).ToArray();
            var _filters = filters.OrderBy(filter => filter).ToArray();

            return await GetEtablissementSearchTask(
                culture,
                type,
                ApiSearchType.Inspire,
                filters,
                dateFrom,
                dateTo,
                orderByProperty,
                orderByDesc,
                nbRooms,
                context,
                _experiences,
                _inspirations,
                _filters,
                page,
                itemsPerPage,
                withRestaurants
            );
        }
        #region availability

        /// <summary>
        /// Not cached. The DateTime values go straight to the client rather than through
        /// DATEFORMAT. Returns the item list, or null when the call gives no result.
        /// </summary>
        public async Task<List<SynxisRoomAvailabilityModel>> GetAvailabilityRoomIds(
            string hotelId,
            DateTime from,
            DateTime to,
            long rooms,
            long persons,
            string culture
        )
        {
            var apiTask = new ApiTask<ApiListItems<SynxisRoomAvailabilityModel>>(task: () => _apiSearchEstablishmentClient.GetAvailability(hotelId, from, to, rooms, persons, culture), apiConverter: _apiRoomAvailabilityConverter);
            var establishments = await _apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);

            return establishments?.Items;
        }

        #endregion
        #region Qualitelis
        /// <summary>
        /// Keyed only by qualitelisId, with no culture, and not cached.
        /// </summary>
        public async Task<QualitelisReviewsModel> GetQualitelisReviews(long qualitelisId)
        {
            var apiTask = new ApiTask<QualitelisReviewsModel>(task: () => _apiEstablishmentClient.GetEstablishmentQualitelisReviews(qualitelisId), apiConverter: _apiQualitelisConverter);
            return await _apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
        }
        #endregion
        #region Concierge
        /// <summary>
        /// Same cache pattern as GetFilters: only a non-empty list is stored, and an empty or
        /// failed fetch returns null without caching.
        /// </summary>
        public async Task<List<ConciergeModel>> GetConcierges(string culture)
        {
            var concierges = _cacheService.GetObjectFromCache<List<ConciergeModel>>(StorageType.InMemory, $"ConciergeList-{culture}");

            if (concierges == null)
            {
                var apiTask = new ApiTask<ApiListItems<ConciergeModel>>(task: () => _apiEstablishmentClient.GetConcierges(culture), apiConverter: _apiConciergeConverter);
                var _concierges = await _apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);

                if (_concierges?.Items?.Count > 0)
                {
                    concierges = _concierges.Items;

                    await _cacheService.Save(StorageType.InMemory, $"ConciergeList-{culture}", concierges);
                }
            }

            return concierges;
        }
        #endregion
        #region PhoneCountry
        /// <summary>
        /// Same cache pattern again. GetPhoneCountry depends on it, so repeated lookups within one
        /// culture reuse the cached list.
        /// </summary>
        public async Task<List<PhoneCountryModel>> GetPhoneCountries(string culture)
        {
            var phoneCountries = _cacheService.GetObjectFromCache<List<PhoneCountryModel>>(StorageType.InMemory, $"PhoneCountries-{culture}");

            if (phoneCountries == null)
            {
                var apiTask = new ApiTask<ApiListItems<PhoneCountryModel>>(task: () => _apiEstablishmentClient.GetPhoneCountries(culture), apiConverter: _apiPhoneCountriesConverter);
                var _phoneCountries = await _apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);

                if (_phoneCountries?.Items?.Count > 0)
                {
                    phoneCountries = _phoneCountries.Items;

                    await _cacheService.Save(StorageType.InMemory, $"PhoneCountries-{culture}", phoneCountries);
                }
            }

            return phoneCountries;
        }

        /// <summary>
        /// The code is compared with each entry's Label, both lowercased, not with any other field.
        /// If nothing matches, the entry labelled "other" in any letter case is returned. The
        /// result is null if the code is blank or whitespace, if the list could not be loaded, or
        /// if neither lookup matches.
        /// </summary>
        public async Task<PhoneCountryModel> GetPhoneCountry(string culture, string countryCode)
        {
            if (!string.IsNullOrWhiteSpace(countryCode))
            {
                var phoneCountries = await GetPhoneCountries(culture).ConfigureAwait(false);

                if (phoneCountries != null)
                {
                    var phoneCountry = phoneCountries.Find(C => C.Label?.ToLower() == countryCode.ToLower());
                    if (phoneCountry == null)
                    {
                        // country not supported, fallback to other
                        phoneCountry = phoneCountries.Find(C => C.Label?.ToLower() == CountryCodeOther.ToLower());
                    }

                    return phoneCountry;
                }
            }

            return null;
        }
        #endregion
        #region Recents
        /// <summary>
        /// Items without a Title or Type are ignored. The list lives in local-machine storage under
        /// a key built from the type in lower case, and newest entries are kept first.
        /// </summary>
        public async Task AddRecent(EstablishmentPageParams item, int amount)
        {
            if (item == null || string.IsNullOrEmpty(item.Title) || string.IsNullOrEmpty(item.Type))
            {
                return;
            }

            var cacheKey = $"RecentSearch-{item.Type.ToLowerInvariant()}";
            var cache = _cacheService.GetObjectFromCache<List<EstablishmentPageParams>>(StorageType.LocalMachine, cacheKey);

            if (cache == null)
            {
                // A capacity hint only. A new list starts empty.
                cache = new List<EstablishmentPageParams>(amount);
            }

            // List.Contains uses the item type's Equals. An item already present is neither moved
            // to the front nor saved again.
            if (!cache.Contains(item))
            {
                // Example with amount 3: the list a, b, c plus a new d becomes d, a, b, c, and the
                // trim below drops c. With amount 0, the new item is inserted and then removed at
                // once, and an empty list is saved.
                cache.Insert(0, item);
                if (cache.Count > amount)
                {
                    cache.RemoveRange(amount, cache.Count - amount);
                }

                await _cacheService.Save(StorageType.LocalMachine, cacheKey, cache);
            }
        }

        /// <summary>
        /// No I/O is awaited, so completed tasks are returned. The key is built from the enum name
        /// in lower case, so AddRecent entries are found only if their Type matches the tab name in
        /// some letter case, for example "HOTEL" for Hotel.
        /// </summary>
        public Task<List<EstablishmentPageParams>> SearchRecent(SearchTab type)
        {
            // For Etablissement, the hotel list comes first and then the restaurant list. The
            // result is neither deduplicated nor capped, so it can hold up to twice the amount
            // used in AddRecent.
            if (SearchTab.Etablissement.Equals(type))
            {
                var hostels = _cacheService.GetObjectFromCache<List<EstablishmentPageParams>>(StorageType.LocalMachine, $"RecentSearch-{SearchTab.Hotel.ToString().ToLowerInvariant()}");
                var restaurants = _cacheService.GetObjectFromCache<List<EstablishmentPageParams>>(StorageType.LocalMachine, $"RecentSearch-{SearchTab.Restaurant.ToString().ToLowerInvariant()}");

                var establishments = new List<EstablishmentPageParams>();

                if (hostels != null)
                {
                    establishments.AddRange(hostels);
                }

                if (restaurants != null)
                {
                    establishments.AddRange(restaurants);
                }

                return Task.FromResult(establishments);
            }

            // A fresh list is returned rather than the cached one, so callers can change it
            // without touching the stored list.
            var _result = new List<EstablishmentPageParams>();

            var results = _cacheService.GetObjectFromCache<List<EstablishmentPageParams>>(StorageType.LocalMachine, $"RecentSearch-{type.ToString().ToLowerInvariant()}");

            if (results != null)
            {
                _result.AddRange(results);
            }

            return Task.FromResult(_result);
        }
        #endregion
        #region Tripadvisor
        /// <summary>
        /// Not cached. By default it asks for 5 reviews per page.
        /// </summary>
        public async Task<ApiListItems<TripadvisorReviewModel>> GetTripadvisorReviews(string culture, long establishmentId, int itemsPerPage = 5)
        {
            var apiTask = new ApiTask<ApiListItems<TripadvisorReviewModel>>(task: () => _apiEstablishmentClient.GetEstablishmentTripadvisorReviews(culture, establishmentId, itemsPerPage), apiConverter: _apiTripadvisorConverter);
            return await _apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
        }
        #endregion

        /// <summary>
        /// Sends the latitude and longitude bounds as given, with no caching. Returns the item
        /// list, or null when the call gives no result.
        /// </summary>
        public async Task<List<PointOfInterestModel>> GetPointsOfInterest(string culture, double latitudeMin, double latitudeMax, double longitudeMin, double longitudeMax)
        {
            var apiTask = new ApiTask<ApiListItems<PointOfInterestModel>>(task: () => _apiPoiClient.GetPointsOfInterest(culture, latitudeMin, latitudeMax, longitudeMin, longitudeMax), apiConverter: _apiPoiConverter);
            var _poi = await _apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);

            return _poi?.Items;
        }

        /// <summary>
        /// Built from the pruned, cached destination list, so the ids reflect RemoveOnlySons and
        /// RemoveFrance.
        /// </summary>
        public async Task<Dictionary<string, IEnumerable<long>>> GetAllDestinationsIds(string culture)
        {
            var destinations = await GetDestinationsItems(culture).ConfigureAwait(false);

            return GetDestinationIds(destinations?.Items);
        }

        /// <summary>
        /// First drops entries at this level that have neither establishments nor children. A
        /// remaining node with exactly one child takes that child's Id and loses all its children,
        /// grandchildren included. A node with more than one child is pruned the same way,
        /// recursively. Example: node 10 with one child 11 keeps its own label but gets Id 11 and
        /// no children.
        /// </summary>
        private void RemoveOnlySons(List<DestinationItemModel> destinations)
        {
            destinations.RemoveAll(e => (e.Establishments.Any() == false) && (e.Children.Any() == false));

            foreach (var destination in destinations)
            {
                if (destination.Children != null && destination.Children.Count == 1)
                {
                    destination.Id = destination.Children.FirstOrDefault().Id;
                    destination.Children.Clear();
                }
                else if (destination.Children != null && destination.Children.Count > 1)
                {
                    RemoveOnlySons(destination.Children);
                }
            }
        }

        /// <summary>
        /// Maps each non-empty label, lowercased, to the ids of its leaf destinations, then repeats
        /// this for all children and concatenates the results. GroupBy then keeps the first value
        /// for a key, so a shallower level wins over a deeper one. Labels must be unique at one
        /// level once lowercased, or ToDictionary throws. Example: Europe with leaf children Italy
        /// (id 5) and Spain (id 6) gives europe 5 and 6, italy 5, spain 6.
        /// </summary>
        private Dictionary<string, IEnumerable<long>> GetDestinationIds(IEnumerable<DestinationItemModel> destinations)
        {
            // Ends the recursion: a level with no destinations gives an empty dictionary, which
            // adds nothing to the concatenation.
            if (destinations == null || destinations.Any() == false)
            {
                return new Dictionary<string, IEnumerable<long>>(0);
            }

            // An entry with an empty label gets no key of its own, but its children are still
            // visited through SelectMany.
            return destinations.Where(d => string.IsNullOrEmpty(d.Label) == false)
                               .ToDictionary(d => d.Label.ToLower(), GetDestinationIds)
                               .Concat(GetDestinationIds(destinations.SelectMany(d => d.Children)))
                               .GroupBy(d => d.Key)
                               .ToDictionary(d => d.Key, d => d.First().Value);
        }

        /// <summary>
        /// A node with no children yields its own Id. After RemoveOnlySons, that includes collapsed
        /// nodes that took their single child's Id. Otherwise it yields the leaf ids of all
        /// descendants. SelectMany is lazy, so the ids are gathered only when the result is
        /// enumerated.
        /// </summary>
        private IEnumerable<long> GetDestinationIds(DestinationItemModel destination)
        {
            if (destination.Children.Count <= 0)
            {
                return new List<long> { destination.Id };
            }

            return destination.Children.SelectMany(GetDestinationIds);
        }

        /// <summary>
        /// Filters only the top level, so an entry with Constants.IdAreaFrance nested under another
        /// destination stays. FindAll returns a new list, and a null list gives null.
        /// </summary>
        private List<DestinationItemModel> RemoveFrance(List<DestinationItemModel> destinations)
        {
            return destinations?.FindAll(d => d.Id != Constants.IdAreaFrance);
        }
        #endregion
    }
}
