/*
 * Fetches one establishment and related data: reviews from two sources, concierges and phone
 * country codes.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ElsaNor.Interfaces.Api.Search
{
    public interface IEstablishmentApi
    {
        /// <summary>
        /// type gets an s appended, so type hotel with id 12 reads /hotels/12.
        /// </summary>
        [Get("/{type}s/{id}")]
        Task<HttpResponseMessage> GetEstablishment([AliasAs("_locale")] string culture, string type, long id);

        /// <summary>
        /// The only call here that sends no locale.
        /// </summary>
        [Get("/qualitelis/{qualitelisId}")]
        Task<HttpResponseMessage> GetEstablishmentQualitelisReviews(long qualitelisId);

        /// <summary>
        /// Newest reviews first; the establishment id goes under the etablissement.id key.
        /// </summary>
        [Get("/tripadvisors?&order[date]=DESC")]
        Task<HttpResponseMessage> GetEstablishmentTripadvisorReviews([AliasAs("_locale")] string culture, [AliasAs("etablissement.id")] long establishmentId, int itemsPerPage);
        [Get("/concierges?page=1&itemsPerPage=10000")]
        Task<HttpResponseMessage> GetConcierges([AliasAs("_locale")] string culture);

        [Get("/phone_countries?page=1&itemsPerPage=1000")]
        Task<HttpResponseMessage> GetPhoneCountries([AliasAs("_locale")] string culture);
    }
}
