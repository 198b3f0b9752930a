using ElsaNor.Interfaces.Api;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Account;
using ElsaNor.Models.Base;
using ElsaNor.Utils;
using Refit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace ElsaNor.Services.Account
{
    /// <summary>
    /// Calls the member's recorded stays endpoints. Every mutating call reports success by status
    /// code only.
    /// </summary>
    public class DigitalPassportService : IDigitalPassportService
    {
        #region Fields
        private const string DATEFORMAT = "yyyyMMdd";
        private readonly IApiManager _apiManager;
        private readonly HttpClient _apiClient;
        private readonly IDigitalPassportApi _digitalPassportApi;

        private List<DigitalPassportItem> _mockEstablishments = null;

        private readonly Converter<HttpResponseMessage, ApiListItems<DigitalPassportItem>> _apiDigitalPassportListConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<DigitalPassportItem>>;
        private readonly Converter<HttpResponseMessage, ApiItem> _apiItemConverter = HttpResponseConverter.ConvertSuccessStatus<ApiItem>;
        #endregion

        #region Public methods
        public DigitalPassportService(IApiManager apiManager, HttpClient apiClient, ICacheService cacheService)
        {
            _apiManager = apiManager ?? throw new ArgumentNullException(nameof(apiManager));
            _apiClient = apiClient ?? throw new ArgumentNullException(nameof(apiClient));
            _digitalPassportApi = RestService.For<IDigitalPassportApi>(_apiClient, new RefitSettings(new NewtonsoftJsonContentSerializer()));
        }

        /// <summary>
        /// Method that gets all the DigitalPassport items just like the website search
        /// </summary>
        /// <param name="locale">Language</param>
        /// <param name="dateFrom">Low range date</param>
        /// <param name="dateTo">High range date</param>
        /// <param name="areas">Areas that are filled with items</param>
        public async Task<List<DigitalPassportItem>> GetDigitalPassportItems(string locale, DateTime? dateFrom, DateTime? dateTo, long[] areas)
        {
            // Areas are sorted so the same set always builds the same query. A null array throws
            // here.
            var sortedAreas = areas.OrderBy(area => area).ToArray();
            // Dates use yyyyMMdd, and a null date leaves that filter out. An empty area list is
            // sent as null, so no area filter is applied.
            var apiTask = new ApiTask<ApiListItems<DigitalPassportItem>>(() => _digitalPassportApi.GetDigitalPassportEstablishments(locale, dateFrom?.ToString(DATEFORMAT), dateTo?.ToString(DATEFORMAT), sortedAreas.Length == 0 ? null : sortedAreas), _apiDigitalPassportListConverter);
            var result = await _apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);

            // A failed request gives null, not an empty list.
            return result?.Items;
        }

        /// <summary> 
        /// Method that adds an offer for consideration 
        /// </summary>
        /// <param name="locale">Language</param>
        /// <param name="establishmentId">Id for the establishment we want to add an experience</param>
        /// <param name="startDate">Start date</param>
        /// <param name="endDate">End date</param>
        /// <returns>Returns true if successfull</returns>
        public async Task<bool> AddExperience(string locale, long establishmentId, DateTime startDate, DateTime endDate)
        {
            // The :s format gives yyyy-MM-ddTHH:mm:ss without an offset. The appended Z marks the
            // time as UTC, but no conversion is done, so callers must pass UTC values.
            DigitalPassportAddExperienceRequest request = new DigitalPassportAddExperienceRequest
            {
                EstablishmentUri = $"/etablissements/{ establishmentId }",
                ExperienceStartDate = $"{ startDate:s}Z",//add Z at the end because... why not! https://en.wikipedia.org/wiki/ISO_8601#Coordinated_Universal_Time_(UTC)
                ExperienceEndDate = $"{ endDate:s}Z"     //add Z at the end because... why not! https://en.wikipedia.org/wiki/ISO_8601#Coordinated_Universal_Time_(UTC)
            };

            var apiTask = new ApiTask<ApiItem>(() => _digitalPassportApi.AddExperience(locale, request), _apiItemConverter);
            await _apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);

            // The outcome is read from the task's status code. The response body is discarded.
            return apiTask.IsSuccessStatusCode;
        }

        /// <summary> 
        /// Method that deletes an offer from the wishlist as you did not feel like you needed it anymore!
        /// </summary>
        /// <param name="locale">Language</param>
        /// <param name="crmid">id of offer from the CRM</param>
        /// <returns>Returns true if successfull</returns>
        public async Task<bool> DeleteExperience(string locale, long crmid)
        {
            // This takes the CRM id of a wishlist entry, which is not the website id used for
            // manually added entries.
            var apiTask = new ApiTask<ApiItem>(() => _digitalPassportApi.DeleteExperience(locale, crmid), _apiItemConverter);
            await _apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);

            return apiTask.IsSuccessStatusCode;
        }

        /// <summary> 
        /// Method that deletes an offer from the manually added, maybe you want to be free.
        /// </summary>
        /// <param name="locale">Language</param>
        /// <param name="id">id of offer from the website</param>
        /// <returns>Returns true if successfull</returns>
        public async Task<bool> DeleteManuallyAddedExperience(string locale, long id)
        {
            // This takes the website id of a manually added entry, not a CRM id.
            var apiTask = new ApiTask<ApiItem>(() => _digitalPassportApi.DeleteManuallyAddedExperience(locale, id), _apiItemConverter);
            await _apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);

            return apiTask.IsSuccessStatusCode;
        }

        /// <summary> 
        /// Method that update an establishment personal notes
        /// </summary>
        /// <param name="locale">Language</param>
        /// <param name="id">id of concerned establishment</param>
        /// <param name="notes">new personal note for the esablishment</param>
        /// <returns>Returns true if successfull</returns>
        public async Task<bool> UpdateEstablishmentPersonalNotes(string locale, long id, string notes)
        {
            // The establishment is sent as a resource path, as in AddExperience. The notes replace
            // the existing notes as given.
            UpdateEstablishmentPersonalNotesRequest request = new UpdateEstablishmentPersonalNotesRequest
            {
                EstablishmentUri = $"/etablissements/{ id }",
                Notes = notes
            };
            var apiTask = new ApiTask<ApiItem>(() => _digitalPassportApi.UpdateEstablishmentPersonalNotes(locale, request), _apiItemConverter);
            await _apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);

            return apiTask.IsSuccessStatusCode;
        }

        #endregion
    }
}
