/*
 * Fetches magazine rubrics and articles through a Refit-generated API client. Each call is wrapped
 * in an ApiTask with a success-status converter and handed to the API manager, which either
 * returns a cached result or runs the request. The culture sent to the API is reduced to French or
 * English and is part of each cache key, so the two languages are cached separately.
 */
using System.Net.Http;
using System.Reactive;
using System.Threading.Tasks;
using ElsaNor.Interfaces.Api;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Magazine;
using ElsaNor.Utils;
using Refit;

namespace ElsaNor.Services
{
	public class MagazineService : BaseApiService, IMagazineService
	{
		/// <summary>
		/// Matched case-insensitively against the current locale; any other locale falls back to
		/// EnglishCulture.
		/// </summary>
		private const string FrenchCulture = "fr_FR";
		private const string EnglishCulture = "en_US";
		private readonly IMagazineApi _apiMagazineClient;
		private readonly System.Converter<HttpResponseMessage, ApiListItems<Rubric>> _apiMagazineRubricConverter;
		private readonly System.Converter<HttpResponseMessage, ApiListItems<MagazineArticleItem>> _apiMagazineItemConverter;

        public MagazineService(IApiManager apiManager, IConfigurationService configurationService, HttpClient apiClient) : base(apiManager, configurationService)
        {
			// Refit builds the IMagazineApi implementation over the injected HttpClient, so that
			// client's base address and handlers apply to every call.
			_apiMagazineClient = RestService.For<IMagazineApi>(apiClient);

			_apiMagazineRubricConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<Rubric>>;
			_apiMagazineItemConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<MagazineArticleItem>>;
		}

		public async Task<ApiListItems<MagazineArticleItem>> GetMagazineArticles(int itemsPerPage = 200, int? rubric = null)
		{
			// For example, "FR_fr" becomes "fr_FR" and "de_DE" becomes "en_US".
			var culture = CurrentApiLocal.Equals(FrenchCulture, System.StringComparison.OrdinalIgnoreCase) ? FrenchCulture : EnglishCulture;
			var task = new ApiTask<ApiListItems<MagazineArticleItem>>(() => _apiMagazineClient.GetMagazineArticles(culture, itemsPerPage, rubric), _apiMagazineItemConverter);
			// A null rubric renders as empty in the key, for example
			// "MagazineArticlesByRubric__200_en_US". The cache entry expires
			// ApiDefaultCacheHoursDuration hours after now, in UTC.
			return await apiManager.GetFromCacheOrRunRemoteTask(task, () => (Enum.StorageType.LocalMachine, $"MagazineArticlesByRubric_{rubric}_{itemsPerPage}_{culture}", System.DateTimeOffset.UtcNow.AddHours(Constants.ApiDefaultCacheHoursDuration))).ConfigureAwait(false);
		}

		public async Task<ApiListItems<Rubric>> GetMagazineRubric()
		{
			var culture = CurrentApiLocal.Equals(FrenchCulture, System.StringComparison.OrdinalIgnoreCase) ? FrenchCulture : EnglishCulture;
			var task = new ApiTask<ApiListItems<Rubric>>(() => _apiMagazineClient.GetMagazinRubrics(culture), _apiMagazineRubricConverter);
			return await apiManager.GetFromCacheOrRunRemoteTask(task, () => (Enum.StorageType.LocalMachine, $"MagazineRubric_{culture}", System.DateTimeOffset.UtcNow.AddHours(Constants.ApiDefaultCacheHoursDuration))).ConfigureAwait(false);
		}
	}
}
