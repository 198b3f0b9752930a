/*
 * Fetches travel books and suggested establishments from a remote API. The constructor builds a
 * Refit client over the injected HttpClient and binds one
 * HttpResponseConverter.ConvertSuccessStatus converter for each response type. Each public method
 * wraps a Refit call and its matching converter in an ApiTask. It then awaits the API manager's
 * RunRemoteTask with that task and returns the converted result.
 */
using Polly;
using ElsaNor.Interfaces.Api;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Account;
using ElsaNor.Models.Establishment;
using ElsaNor.Utils;
using Refit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace ElsaNor.Services.Account
{
	public class TravelBookService : ITravelBookService
	{
		private readonly IApiManager _apiManager;
		private readonly HttpClient _apiClient;

		private readonly ITravelBookApi _travelBookApi;

		private readonly Converter<HttpResponseMessage, ApiListItems<TravelBookListItem>> _apiTravelBookListConverter;
		private readonly Converter<HttpResponseMessage, TravelBookItem> _apiTravelBookConverter;
		private readonly Converter<HttpResponseMessage, ApiListItems<TravelbookSuggestions>> _apiSuggestionConverter;

		public TravelBookService(IApiManager apiManager, HttpClient apiClient)
		{
			_apiManager = apiManager ?? throw new ArgumentNullException(nameof(apiManager));
			_apiClient = apiClient ?? throw new ArgumentNullException(nameof(apiClient));

			// RestService.For generates the ITravelBookApi implementation, so requests go through
			// the base address and handlers already configured on the injected client.
			_travelBookApi = RestService.For<ITravelBookApi>(_apiClient);

			_apiTravelBookListConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<TravelBookListItem>>;
			_apiTravelBookConverter = HttpResponseConverter.ConvertSuccessStatus<TravelBookItem>;
			_apiSuggestionConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<TravelbookSuggestions>>;
		}

		public async Task<List<TravelBookListItem>> GetTravelBooks(string locale)
		{
			var apiCall = new ApiTask<ApiListItems<TravelBookListItem>>(
				() => _travelBookApi.GetTravelBooks(locale), _apiTravelBookListConverter);
			var response = await _apiManager
				.RunRemoteTask(apiCall)
				.ConfigureAwait(false);
			// When the manager yields no response, this returns null rather than an empty list.
			return response?.Items;
		}

		public async Task<TravelBookItem> GetTravelBook(string locale, long hotelId)
		{
			var apiCall = new ApiTask<TravelBookItem>(
				() => _travelBookApi.GetTravelBook(locale, hotelId), _apiTravelBookConverter);
			return await _apiManager
				.RunRemoteTask(apiCall)
				.ConfigureAwait(false);
		}

		public async Task<List<EtablissementModel>> SuggestedEtablissement(string culture)
		{
			var apiCall = new ApiTask<ApiListItems<TravelbookSuggestions>>(
				() => _travelBookApi.GetSuggestions(culture), _apiSuggestionConverter);
			var response = await _apiManager
				.RunRemoteTask(apiCall)
				.ConfigureAwait(false);
			// A null response or an empty group list falls through to the empty-list branch, so
			// callers get an empty list rather than null in those cases.
			if (response != null && response.Items.Count > 0)
			{
				// Only the first suggestion group's establishments are returned; any later groups
				// are ignored.
				return response?.Items?.First().Etablissements?.ToList();
			}
			else
			{
				return new List<EtablissementModel>();
			}
		}
	}
}
