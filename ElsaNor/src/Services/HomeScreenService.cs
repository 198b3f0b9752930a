using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Api;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Content;
using ElsaNor.Utils;
using Refit;

namespace ElsaNor.Services
{
    public class HomeScreenService : BaseApiService, IHomeScreenService
    {
        private readonly Converter<HttpResponseMessage, ApiListItems<HomeScreen>> _apiHomeConverter;
        
        private readonly IHomeScreenApi _homeScreenApi;


        public HomeScreenService(IApiManager apiManager, IConfigurationService configurationService, HttpClient apiClient) : base(apiManager, configurationService)
        {
            _homeScreenApi = RestService.For<IHomeScreenApi>(apiClient);
            _apiHomeConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<HomeScreen>>;
        }

        public async Task<HomeScreen> GetHomeScreen()
        {
            // Always requested in en_GB, whatever the user's language.
            const string Lang = "en_GB";

            var apiTask = new ApiTask<ApiListItems<HomeScreen>>(() => _homeScreenApi.GetHomeScreen(Lang), _apiHomeConverter);

            List<HomeScreen> response;
            try
            {
                var preResult = await apiManager.GetFromCacheOrRunRemoteTask(apiTask, GetCacheInformation);
                response = preResult?.Items;
            }
            catch
            {

                response = null;
            }
            if (response != null && response.Count > 0)
            {
                // The first entry is rejected when either image is an empty string. Null image
                // values are not rejected here.
                if (response[0].ImagePhone == string.Empty || response[0].ImageTablet == string.Empty)
                {
                    return null;
                }
                return response.Count == 0 ? null : response.ToArray()[0];
            }
            return null;
        }

        private (StorageType storage, string key, DateTimeOffset date) GetCacheInformation()
        {
            // Stored under "HomeScreenPictures" with an expiry 24 hours after the request.
            return (StorageType.LocalMachine, "HomeScreenPictures", DateTimeOffset.UtcNow.AddHours(Constants.ApiDefaultCacheHoursDuration));
        }
    }
}
