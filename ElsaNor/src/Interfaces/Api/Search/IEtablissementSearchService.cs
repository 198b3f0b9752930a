/*
 * Refit client for establishment search in several shapes: free text, around a point, inside a map
 * rectangle, and filtered listings of a type, plus room availability for one hotel. Sort field and
 * direction are written into the query through the route template, so order[name]=ASC applies
 * unless a caller overrides them. Dates are passed as preformatted strings except in
 * GetAvailability, which takes DateTime values. Array filters use two encodings: Csv joins ids
 * into one comma separated value, while Multi repeats the bracketed key once per id.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ElsaNor.Interfaces.Api.Search
{
    public interface IEtablissementSearchService
    {
        /// <summary>
        /// Filters are sent comma joined, e.g. {4, 9} gives filters=4,9, unlike the repeated keys
        /// the other searches use; rooms defaults to 1 and context to search.
        /// </summary>
        [Get("/searches?isRetire=false&order[{orderProperty}]={orderBy}&context={context}")]
        Task<HttpResponseMessage> SearchTextAsync([AliasAs("_locale")] string culture, string type, [AliasAs("q")] string text,
                                                        [AliasAs("filters"), Query(CollectionFormat.Csv)] long[] filters = null,
                                                        [AliasAs("date_debut")] string dateFrom = null,
                                                        [AliasAs("date_fin")] string dateTo = null,
                                                        [AliasAs("rooms")] long nbRooms = 1, string orderProperty = "name", string orderBy = "ASC", string context = "search");

        /// <summary>
        /// proxyX is sent as lat and proxyY as lon, so X carries latitude here; filters go as
        /// repeated etablissement.filters.id[] pairs.
        /// </summary>
        [Get("/searches?isRetire=false&order[{orderProperty}]={orderBy}&context={context}")]
        Task<HttpResponseMessage> SearchProxyAsync([AliasAs("_locale")] string culture, string type, [AliasAs("lat")] double proxyX, [AliasAs("lon")] double proxyY,
                                                        [AliasAs("etablissement.filters.id[]"), Query(CollectionFormat.Multi)] long[] filters = null,
                                                        [AliasAs("date_debut")] string dateFrom = null,
                                                        [AliasAs("date_fin")] string dateTo = null,
                                                        [AliasAs("rooms")] long nbRooms = 1, string orderProperty = "name", string orderBy = "ASC", string context = "search");


        /// <summary>
        /// The rectangle's corners go as lat1/lon1 and lat2/lon2; this template has no context
        /// placeholder, and paging defaults to page 1 with 32767 items per page.
        /// </summary>
        [Get("/searches?isRetire=false&order[{orderProperty}]={orderBy}")]
        Task<HttpResponseMessage> SearchBoundAsync([AliasAs("_locale")] string culture, string type,
                                                        [AliasAs("lat1")] double boundsX1,
                                                        [AliasAs("lon1")] double boundsY1,
                                                        [AliasAs("lat2")] double boundsX2,
                                                        [AliasAs("lon2")] double boundsY2,
                                                        [AliasAs("etablissement.filters.id[]"), Query(CollectionFormat.Multi)] long[] filters = null,
                                                        [AliasAs("date_debut")] string dateFrom = null,
                                                        [AliasAs("date_fin")] string dateTo = null, 
                                                        [AliasAs("rooms")]long nbRooms = 1,
                                                        int page = 1, 
                                                        int itemsPerPage = 32767, 
                                                        string orderProperty = "name",
                                                        string orderBy = "ASC"
                                                     );

        /// <summary>
        /// Queries the pluralized type collection and filters through the establishment relation,
        /// e.g. areas {7} becomes etablissement.area.id[]=7; inspirations stay comma joined and
        /// withRestaurants is a string defaulting to false.
        /// </summary>
        [Get("/{type}s?isRetire=false&context={context}&order[{orderProperty}]={orderBy}")]
        Task<HttpResponseMessage> GetSearchResults([AliasAs("_locale")] string culture, string type,
                                                        [AliasAs("etablissement.area.id[]"), Query(CollectionFormat.Multi)] long[] areas = null,
                                                        [AliasAs("etablissement.experiences.id[]"), Query(CollectionFormat.Multi)] long[] experiences = null,
                                                        [AliasAs("inspirations"), Query(CollectionFormat.Csv)] long[] inspirations = null,
                                                        [AliasAs("etablissement.filters.id[]"), Query(CollectionFormat.Multi)] long[] filters = null,
                                                        [AliasAs("date_debut")] string dateFrom = null,
                                                        [AliasAs("date_fin")] string dateTo = null,
                                                        [AliasAs("rooms")] long nbRooms = 1, int page = 1, int itemsPerPage = 32767, string orderProperty = "name",
                                                        string orderBy = "ASC", string context = "search", string withRestaurants = "false");

        /// <summary>
        /// Every argument is placed by the route template, the locale included, so nothing else is
        /// appended to the query; hotelId is sent as the synxis value.
        /// </summary>
        [Get("/synxis_rooms?synxis={hotelId}&date_debut={from}&date_fin={to}&rooms={rooms}&persons={persons}&_locale={culture}")]
        Task<HttpResponseMessage> GetAvailability(string hotelId, DateTime from, DateTime to, long rooms, long persons, string culture);

        /// <summary>
        /// Same route and defaults as GetSearchResults, but the filter keys lack the etablissement.
        /// prefix, e.g. areas {7} becomes area.id[]=7, so they name the type's own area,
        /// experiences and filters.
        /// </summary>
        [Get("/{type}s?isRetire=false&context={context}&order[{orderProperty}]={orderBy}")]
        Task<HttpResponseMessage> GetEtablissementSearchResults([AliasAs("_locale")] string culture, string type,
                                                        [AliasAs("area.id[]"), Query(CollectionFormat.Multi)] long[] areas = null,
                                                        [AliasAs("experiences.id[]"), Query(CollectionFormat.Multi)] long[] experiences = null,
                                                        [AliasAs("inspirations"), Query(CollectionFormat.Csv)] long[] inspirations = null,
                                                        [AliasAs("filters.id[]"), Query(CollectionFormat.Multi)] long[] filters = null,
                                                        [AliasAs("date_debut")] string dateFrom = null,
                                                        [AliasAs("date_fin")] string dateTo = null,
                                                        [AliasAs("rooms")] long nbRooms = 1, int page = 1, int itemsPerPage = 32767, string orderProperty = "name",
                                                        string orderBy = "ASC", string context = "search", string withRestaurants = "false");
    }
}
