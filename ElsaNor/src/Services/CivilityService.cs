using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Api;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Utils;
using Refit;

namespace ElsaNor.Services
{
    /// <summary>
    ///     Civility Service
    /// </summary>
    public class CivilityService : BaseApiService, ICivilityService
    {
        /// <summary>
        ///     The API Civility
        /// </summary>
        private readonly ICivilityApi _civilityApi;

        /// <summary>
        ///     The API Civility response converter
        /// </summary>
        private readonly Converter<HttpResponseMessage, ApiListItems<Civility>> _apiCivilitiesConverter;

        /// <summary>
        ///     Constructor
        /// </summary>
        public CivilityService(IApiManager apiManager, IConfigurationService configurationService, HttpClient apiClient) : base(apiManager, configurationService)
        {
            _civilityApi = RestService.For<ICivilityApi>(apiClient);
            _apiCivilitiesConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<Civility>>;
        }

        /// <summary>
        ///     Get list of civilities
        /// </summary>
        /// <returns>List of civilities</returns>
        public async ValueTask<List<Civility>> GetCivilitiesAsync()
        {
            // The request uses the current API language value.
            var apiCivilities = new ApiTask<ApiListItems<Civility>>(() => _civilityApi.GetCivilities(CurrentApiLocal), _apiCivilitiesConverter);
            // Uses the LocalMachine cache entry of the current language when one exists, otherwise runs the
            // remote call and caches the result for 24 hours.
            var civilities = await apiManager.GetFromCacheOrRunRemoteTask(apiCivilities, GetCivilitiesCacheInfo).ConfigureAwait(false);
            // Never returns null. It returns an empty list when nothing comes back or Items is
            // null.
            return civilities?.Items ?? new List<Civility>();
        }

        /// <summary>
        ///     Get list of civilities from cache
        /// </summary>
        /// <returns>List of civilities</returns>
        public List<Civility> GetCivilities()
        {
            // Reads only in-memory storage under "Civilities" and never calls the server. It
            // yields null when the lookup returns null, unlike GetCivilitiesAsync.
            var apiCivilities = apiManager.GetFromCache<ApiListItems<Civility>>(StorageType.InMemory, "Civilities");
            return apiCivilities?.Items;
        }

        /// <summary>
        ///     Get civility label from id
        /// </summary>
        /// <param name="id">the id</param>
        /// <returns>Civility Label</returns>
        public async ValueTask<string> GetCivility(int id)
        {
            var civilities = await GetCivilitiesAsync().ConfigureAwait(false);
            // Returns an empty string when no civility has this id.
            return civilities.FirstOrDefault(civility => civility.Id == id)?.Label ?? string.Empty;
        }

        /// <summary>
        /// The expiry is computed each time this is called, so it falls 24 hours after the call.
        /// </summary>
        private (StorageType StorageType, string Key, DateTimeOffset ExpirationDate) GetCivilitiesCacheInfo() => (StorageType.LocalMachine, $"Civilities_{CurrentApiLocal}", DateTimeOffset.UtcNow.AddHours(Constants.ApiDefaultCacheHoursDuration));
    }
}
