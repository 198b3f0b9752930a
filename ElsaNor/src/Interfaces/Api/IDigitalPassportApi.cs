/*
 * Refit client for the account's digital passport: listing establishments, adding or deleting
 * experiences, and saving personal notes on an establishment. Every call returns the raw
 * HttpResponseMessage, so callers must check the status and read the body themselves.
 */
using System.Net.Http;
using System.Threading.Tasks;
using ElsaNor.Models.Account;
using Refit;

namespace ElsaNor.Interfaces.Api
{
    public interface IDigitalPassportApi
    {
        /// <summary>
        /// Each area id is sent as its own areas[] pair, e.g. {3, 8} gives areas[]=3&amp;areas[]=8,
        /// and the two dates go as startDate and endDate.
        /// </summary>
        [Get("/account/digital-passeport")]
        Task<HttpResponseMessage> GetDigitalPassportEstablishments([AliasAs("_locale")]string culture,
                                                                    [AliasAs("startDate")]string dateFrom = null,
                                                                    [AliasAs("endDate")]string dateTo = null, 
                                                                    [AliasAs("areas[]"), Query(CollectionFormat.Multi)]long[] areas = null);

        [Post("/account/digital-passeport")]
        Task<HttpResponseMessage> AddExperience([AliasAs("_locale")]string culture, [Body]DigitalPassportAddExperienceRequest body);

        /// <summary>
        /// The two delete routes differ only by path, /crmid/{crmid} here and /{id} directly below.
        /// </summary>
        [Delete("/account/digital-passeport/crmid/{crmid}")]
        Task<HttpResponseMessage> DeleteExperience([AliasAs("_locale")] string culture, long crmid);

        [Delete("/account/digital-passeport/{id}")]
        Task<HttpResponseMessage> DeleteManuallyAddedExperience([AliasAs("_locale")] string culture, long id);

        [Post("/account/comments")]
        Task<HttpResponseMessage> UpdateEstablishmentPersonalNotes([AliasAs("_locale")] string culture, [Body]UpdateEstablishmentPersonalNotesRequest body);
    }
}
