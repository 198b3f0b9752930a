/*
 * Fetches the list of states in the current language. The inherited API manager either returns a
 * cached copy or calls the remote API and caches the result, using the storage details from
 * GetCacheInformation.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using ElsaNor.Interfaces.Api;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.State;
using ElsaNor.Utils;
using Refit;
using ElsaNor.Enum;

namespace ElsaNor.Services
{
    public class StateService : BaseApiService, IStateService
    {
        private readonly IStateApi _stateApi;

        private readonly Converter<HttpResponseMessage, ApiListItems<State>> _apiStatesConverter;

        public StateService(IApiManager apiManager, IConfigurationService configurationService, HttpClient apiClient) : base(apiManager, configurationService)
        {
            _stateApi = RestService.For<IStateApi>(apiClient);
            _apiStatesConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<State>>;
        }

        public async Task<ApiListItems<State>> GetStates()
        {
            // The language is read on each call, so after a language change the next call requests
            // states in the new language.
            var apiTask = new ApiTask<ApiListItems<State>>(() => _stateApi.GetStates(configurationService.CurrentLanguageDefinition.api_value), _apiStatesConverter);
            return await apiManager.GetFromCacheOrRunRemoteTask(apiTask, GetCacheInformation).ConfigureAwait(false);
        }

        private (StorageType StorageType, string Key, DateTimeOffset ObjectExpiration) GetCacheInformation()
        {
            // Each language gets its own key; for example, an api_value of "fr" gives "States_fr".
            // The entry is stored on the local machine and expires
            // Constants.ApiDefaultCacheHoursDuration hours after this call.
            return (StorageType.LocalMachine, "States_" + configurationService.CurrentLanguageDefinition.api_value, DateTimeOffset.UtcNow.AddHours(Constants.ApiDefaultCacheHoursDuration));
        }
    }
}
