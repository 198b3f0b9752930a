/*
 * Requests interstitial content for a given width, height and language. It builds a Refit client
 * over the injected HttpClient and runs the call through the API manager with no policy passed.
 */
using ElsaNor.Interfaces.Api;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Content;
using ElsaNor.Utils;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ElsaNor.Services
{
    public class InterstitialService: IInterstitialService
    {
        private readonly IApiManager _apiManager;
        private readonly IInterstitialApi _apiInterstitialClient;
        private readonly Converter<HttpResponseMessage, InterstitialModel> _apiInterstitialConverter;

        public InterstitialService(IApiManager apiManager, HttpClient apiClient)
        {
            _apiManager = apiManager;
            _apiInterstitialClient = RestService.For<IInterstitialApi>(apiClient);
            _apiInterstitialConverter = HttpResponseConverter.ConvertSuccessStatus<InterstitialModel>;
        }

        public async Task<InterstitialModel> GetInterstitial(int width, int height, string lang)
        {
            var apiTask = new ApiTask<InterstitialModel>(() => _apiInterstitialClient.GetInterstitial(width, height, lang), _apiInterstitialConverter);

            // Returns whatever the API manager yields after the converter handles the response.
            // Nothing is cached here, so each call is a fresh request.
            return await _apiManager.RunRemoteTask(apiTask, policy: null).ConfigureAwait(false);
        }
    }
}
