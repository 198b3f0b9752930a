/*
 * Fetches the country list in the current API locale through the API manager, which serves it
 * either from the local-machine cache or from the remote API. GetCountry looks up one country's
 * label by id. GetCountries reads only an in-memory entry and sends no request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ElsaNor.Enum;
using ElsaNor.Extensions;
using ElsaNor.Interfaces.Api;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Utils;
using Refit;

namespace ElsaNor.Services
{
    public class CountryService : BaseApiService, ICountryService
    {
        private readonly Converter<HttpResponseMessage, ApiListItems<Country>> _apiCountriesConverter;
        
        private readonly ICountryApi _countryApi;
        
        public CountryService(IApiManager apiManager, IConfigurationService configurationService, HttpClient apiClient) : base(apiManager, configurationService)
        {
            _countryApi = RestService.For<ICountryApi>(apiClient);
            _apiCountriesConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<Country>>;
        }

        public async ValueTask<List<Country>> GetCountriesAsync()
        {
            // Requested in the current API locale and kept in LocalMachine storage under
            // "Countries_" and that locale.
            var apiTask = new ApiTask<ApiListItems<Country>>(() => _countryApi.GetCountries(CurrentApiLocal), _apiCountriesConverter);
            // GetCountriesCacheInfo is passed as a method. It supplies the storage, the
            // locale-specific key and an expiry ApiDefaultCacheHoursDuration hours from now.
            var result = await apiManager.GetFromCacheOrRunRemoteTask(apiTask, GetCountriesCacheInfo).ConfigureAwait(false);
            // A missing result yields an empty list, never null.
            return result?.Items ?? new List<Country>(0);
        }

        /// <summary>
        /// Returns null when the in-memory "Countries" entry is absent.
        /// </summary>
        public List<Country> GetCountries() => apiManager.GetFromCache<ApiListItems<Country>>(StorageType.InMemory, "Countries")?.Items;


        public async ValueTask<string> GetCountry(int id)
        {
            // Goes through the cached-or-remote list, so a lookup may send a request. An unknown
            // id gives an empty string.
            return (await GetCountriesAsync().ConfigureAwait(false))
                    .FirstOrDefault(civility => civility.Id == id)?.Label ?? string.Empty;
        }

        private (StorageType storage, string key, DateTimeOffset date) GetCountriesCacheInfo()
        {
            return (StorageType.LocalMachine, $"Countries_{CurrentApiLocal}", DateTimeOffset.UtcNow.AddHours(Constants.ApiDefaultCacheHoursDuration));
        }
    }
}
