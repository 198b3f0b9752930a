using ElsaNor.Enum;
using ElsaNor.Models;
using ElsaNor.Models.Account;
using ElsaNor.Models.Establishment;
using ElsaNor.Models.Search;
using ElsaNor.ViewParameters;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElsaNor.Interfaces.Services
{
    /// <summary>
    /// Interface of SearchService
    /// </summary>
    public interface ISearchService
    {

        /// <summary>
        /// The item type matches what SearchRecent returns, so entries added here are of the kind
        /// it can list.
        /// </summary>
        Task AddRecent(EstablishmentPageParams item, int amount);

        /// <summary>
        /// Keyed by string, with each key mapping to a sequence of ids; the key text is whatever
        /// the service returns.
        /// </summary>
        Task<Dictionary<string, IEnumerable<long>>> GetAllDestinationsIds(string culture);

        /// <summary>
        /// Get autocomplete result for search
        /// </summary>
        /// <param name="culture"> Culture Info </param>
        /// <param name="type"> type of item </param>
        /// <param name="text"> searched text </param>
        /// <returns> List of AutocompleteResultItemModel </returns>
        Task<ApiListItems<AutocompleteResultItemModel>> GetAutocompleteResult(string culture, SearchTab type, string text);

        /// <summary>
        /// Get List of aailaible room ids
        /// </summary>
        /// <param name="culture"> Culture Info </param>
        /// <param name="hotelId"> Hotel Id </param>
        /// <param name="from"> Date from </param>
        /// <param name="to"> Date to </param>
        /// <param name="rooms"> Rooms </param>
        /// <param name="persons"> Persons </param>
        /// <returns> List of ids </returns>
        Task<List<SynxisRoomAvailabilityModel>> GetAvailabilityRoomIds(string hotelId, DateTime from, DateTime to, long rooms, long persons, string culture);

        /// <summary>
        /// Get List of Concierges
        /// </summary>
        /// <param name="culture"> Culture Info </param>
        /// <returns> List of concierges </returns>
        Task<List<ConciergeModel>> GetConcierges(string culture);

        /// <summary>
        /// Get Phone country infos
        /// </summary>
        /// <param name="culture"> Culture Info </param>
        /// <param name="countryCode"> CountryCode Info </param>
        /// <returns> Phone Country Model </returns>
        Task<PhoneCountryModel> GetPhoneCountry(string culture, string countryCode);

        /// <summary>
        /// Get Phone countries
        /// </summary>
        /// <param name="culture"> Culture Info </param>
        /// <returns> PhoneCountryModel </returns>
        Task<List<PhoneCountryModel>> GetPhoneCountries(string culture);

        /// <summary>
        /// Get List of DestinationItem
        /// </summary>
        /// <param name="culture"> Culture Info </param>
        /// <returns> List of DestinationItem </returns>
        Task<ApiListItems<DestinationItemModel>> GetDestinationsItems(string culture);

        /// <summary>
        /// Get Establiment deatils
        /// </summary>
        /// <param name="culture"> Culture Info </param>
        /// <param name="type"> Typ of Item type </param>
        /// <param name="id"> Der id </param>
        /// <returns> Establishment model </returns>
        Task<object> GetEstablishment(string culture, string type, long id);
        /// <summary>
        /// Both GetEstablishment overloads return object, so callers must check or cast the runtime
        /// type. This one has no type string and selects by culture and id alone.
        /// </summary>
        Task<object> GetEstablishment(string culture, long id);

        /// <summary>
        /// Get List of filter
        /// </summary>
        /// <param name="culture"> Culture Info </param>
        /// <returns> List of FilterItemModel </returns>
        Task<List<FilterItemModel>> GetFilters(string culture);

        /// <summary>
        /// Get inspire me tiems
        /// </summary>
        /// <param name="culture"> Culture info </param>
        /// <returns> InspireMeItemsModel </returns>
        Task<InspireMeItemsModel> GetInspireMeItems(string culture);

        /// <summary>
        /// Get Thematic Item
        /// </summary>
        /// <param name="culture"> Culture Info </param>
        /// <param name="id"> Thematic Id </param>
        /// <returns> ThematicItemModel </returns>
        Task<ThematicItemModel> GetThematicItem(string culture, long id);

        /// <summary>
        /// Get inspiration Item
        /// </summary>
        /// <param name="culture"> Culture info </param>
        /// <param name="id"> Inspiration id </param>
        /// <returns> InspirationItemModel </returns>
        Task<InspirationItemModel> GetInspirationItem(string culture, long id);

        /// <summary>
        /// Get Points of Interest by geoloc
        /// </summary>
        /// <param name="culture"> Culture info </param>
        /// <param name="latitudeMin"> Minimum value for latitude </param>
        /// <param name="latitudeMax"> Maximum value for latitude </param>
        /// <param name="longitudeMin"> Minimum value for longitude </param>
        /// <param name="longitudeMax"> Maximum value for longitude </param>
        /// <returns></returns>
        Task<List<PointOfInterestModel>> GetPointsOfInterest(string culture, double latitudeMin, double latitudeMax, double longitudeMin, double longitudeMax);

        /// <summary>
        /// Get Qualitelis reviews
        /// </summary>
        /// <param name="qualitelisId"> Qualitelis Id </param>
        /// <returns> QualitelisReviewsModel </returns>
        Task<QualitelisReviewsModel> GetQualitelisReviews(long qualitelisId);

        /// <summary>
        /// Get Tripad
        /// </summary>
        /// <param name="culture"> Culture Info </param>
        /// <param name="establishmentId"> Establishment Id </param>
        /// <returns> TripadvisorReviewModel </returns>
        Task<ApiListItems<TripadvisorReviewModel>> GetTripadvisorReviews(string culture, long establishmentId, int itemsPerPage = 5);

        /// <summary>
        /// Get World map elements
        /// </summary>
        /// <param name="culture"> Culture Info </param>
        /// <returns> WorldMapItemModel </returns>
        Task<ApiListItems<WorldMapItemModel>> GetWorldMap(string culture, SearchTab type);

        /// <summary>
        /// Search in bound
        /// </summary>
        /// <param name="culture"> Culture info </param>
        /// <param name="type"> Esst type </param>
        /// <param name="boundsX1"> bound 1 </param>
        /// <param name="boundsY1"> bound 1 </param>
        /// <param name="boundsX2"> bound 2 </param>
        /// <param name="boundsY2"> bound 2 </param>
        /// <param name="nbRooms"> Number of rooms </param>
        /// <param name="filters"> Array of filters </param>
        /// <param name="dateFrom"> date from </param>
        /// <param name="dateTo"> date to </param>
        /// <param name="page"> Page </param>
        /// <param name="itemsPerPage"> item per page </param>
        /// <param name="orderByProperty"> oder by </param>
        /// <param name="orderByDesc"> order by desc</param>
        /// <returns> EtablissementSearchItem </returns>
        /// 
        Task<ApiListItems<EtablissementSearchItem>> SearchBoundAsync(string culture, SearchTab type, double boundsX1, double boundsY1, double boundsX2, double boundsY2, long[] filters, DateTime? dateFrom, DateTime? dateTo, string orderByProperty, bool orderByDesc, long nbRooms = 1, int page = 1, short itemsPerPage = short.MaxValue);

        /// <summary>
        /// Search in destinations
        /// </summary>
        /// <param name="culture"> Culture info </param>
        /// <param name="type"> Esst type </param>
        /// <param name="areas"> Areas ids</param>
        /// <param name="nbRooms"> Number of rooms </param>
        /// <param name="filters">  Array of filters </param>
        /// <param name="dateFrom"> Date from </param>
        /// <param name="dateTo"> Date to </param>
        /// <param name="page"> page number</param>
        /// <param name="itemsPerPage"> items per page </param>
        /// <param name="orderByProperty"> oder by </param>
        /// <param name="orderByDesc"> order by desc</param>
        /// <returns></returns>
        /// 
        Task<ApiListItems<EtablissementSearchItem>> SearchDestinationAsync(string culture, SearchTab type, long[] areas, long[] filters, DateTime? dateFrom, DateTime? dateTo, string orderByProperty, bool orderByDesc, long nbRooms = 1, int page = 1, short itemsPerPage = short.MaxValue, string context = "search");

        /// <summary>
        /// Search inspire
        /// </summary>
        /// <param name="culture"> Culture info </param>
        /// <param name="type"> Esst type </param>
        /// <param name="nbRooms"> Number of rooms </param>
        /// <param name="experiences"> experiences ids </param>
        /// <param name="inspirations"> inspirations ids </param>
        /// <param name="filters"> Array of filters </param>
        /// <param name="dateFrom"> date from </param>
        /// <param name="dateTo"> date to </param>
        /// <param name="page"> Page </param>
        /// <param name="itemsPerPage"> item per page </param>
        /// <param name="orderByProperty"> oder by </param>
        /// <param name="orderByDesc"> order by desc</param>
        /// <returns></returns>
        /// 
        Task<ApiListItems<EtablissementSearchItem>> SearchInspireAsync(string culture, SearchTab type, long[] experiences, long[] inspirations, long[] filters, DateTime? dateFrom, DateTime? dateTo, string orderByProperty, bool orderByDesc, long nbRooms = 1, int page = 1, short itemsPerPage = short.MaxValue, string context = "search", string withRestaurants = "false");

        /// <summary>
        /// Search by proxy
        /// </summary>
        /// <param name="culture"> Culture Info </param>
        /// <param name="type"> Esst type </param>
        /// <param name="proxyX"> Proxyx ids </param>
        /// <param name="proxyY"> Proxyy ids</param>
        /// <param name="nbRooms"> Number of rooms </param>
        /// <param name="filters"> Array of filters </param>
        /// <param name="dateFrom"> date from </param>
        /// <param name="dateTo"> date to </param>
        /// <param name="orderByProperty"> oder by </param>
        /// <param name="orderByDesc"> order by desc</param>
        /// <returns></returns>
        /// 
        Task<ApiListItems<EtablissementSearchItem>> SearchProxyAsync(string culture, SearchTab type, double proxyX, double proxyY, long[] filters, DateTime? dateFrom, DateTime? dateTo, string orderByProperty, bool orderByDesc, long nbRooms = 1, string context = "search");

        /// <summary>
        /// Unlike the other search methods, this one takes no culture and is selected by the tab
        /// alone.
        /// </summary>
        Task<List<EstablishmentPageParams>> SearchRecent(SearchTab type);

        /// <summary>
        /// Search text
        /// </summary>
        /// <param name="culture"> Culture info</param>
        /// <param name="type"> Esst type </param>
        /// <param name="text"> Text </param>
        /// <param name="nbRooms"> Number of rooms </param>
        /// <param name="filters"> Array of filters </param>
        /// <param name="dateFrom"> date from </param>
        /// <param name="dateTo"> date to </param>
        /// <param name="orderByProperty"> oder by </param>
        /// <param name="orderByDesc"> order by desc</param>
        /// <returns></returns>
        Task<ApiListItems<EtablissementSearchItem>> SearchTextAsync(string culture, SearchTab type, string text, long[] filters, DateTime? dateFrom, DateTime? dateTo, string orderByProperty, bool orderByDesc, long nbRooms = 1, string context = "search");
    }
}
