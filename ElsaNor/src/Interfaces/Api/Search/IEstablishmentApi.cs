using System.Net.Http;
using System.Threading.Tasks;
using ElsaNor.Models;
using Refit;

namespace ElsaNor.Interfaces.Api.Search;

/// <summary>
/// Only the Qualitelis call sends no Accept-Language header. itemsPerPage, absent from the route,
/// goes in the query string. All calls return raw responses for the caller to check.
/// </summary>
public interface IEstablishmentApi
{
    /// <summary>
    /// Get the establishment detail
    /// </summary>
    /// <returns>Establishment detail</returns>
    [Get("/recherche/{type}/{id}")]
    Task<HttpResponseMessage> GetEstablishment([Header("Accept-Language")] string culture, string type, long id);

    /// <summary>
    /// Get Qualitelis reviews for an establishment
    /// </summary>
    /// <param name="qualitelisId">Establishment id</param>
    /// <returns>Qualitelis reviews</returns>
        
    [Get("/recherche/reviews/{qualitelisId}")]
    Task<HttpResponseMessage> GetEstablishmentQualitelisReviews(long qualitelisId);
    /// <summary>
    /// Get tripadvisor reviews for an establishment
    /// </summary>
    /// <param name="establishmentId">Establishment Id</param>
    /// <param name="itemsPerPage">Number of tripadvisor reviews to retrieve</param>
    /// <returns>Tripadvisor reviews</returns>
    [Get("/recherche/avis/{establishmentId}")]
    Task<HttpResponseMessage> GetEstablishmentTripadvisorReviews([Header("Accept-Language")] string culture, long establishmentId, int itemsPerPage);

    /// <summary>
    /// Get concierges infos
    /// </summary>
    /// <returns>Concierges infos</returns>
    [Get("/api/concierge")]
    Task<HttpResponseMessage> GetConcierges([Header("Accept-Language")] string culture);
        
    /// <summary>
    /// Phone countries share this interface but sit under /api, not /recherche.
    /// </summary>
    [Get("/api/phone")]
    Task<HttpResponseMessage> GetPhoneCountries([Header("Accept-Language")] string culture);
}
