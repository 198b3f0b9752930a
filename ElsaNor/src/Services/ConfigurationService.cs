/*
 * Loads app-wide settings from three bundled JSON files into a GlobalConfiguration, and keeps the
 * chosen language and currency in the local-machine cache so they survive restarts. Initialize
 * picks a default language from the device culture, then a default currency from the API currency
 * list for that language. The Hide flags and SynxisOrderProcessMode all read the stored language,
 * so they change as soon as SetCurrentLanguage saves a new one. Currency lists are cached per
 * culture, and remote calls go through the API manager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using ElsaNor.Comparer;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Api;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Configuration;
using ElsaNor.Resources;
using ElsaNor.Utils;
using ElsaNor.Utils.ResourceFile;
using Plugin.Multilingual;
using Polly;
using Refit;
using Xamarin.Forms;

namespace ElsaNor.Services
{
    public class ConfigurationService : IConfigurationService
    {
        private const string DefaultCulture = "en-US";
        private const string DefaultCurrency = "USD";
        private const string CacheKeyCurrentLanguage = "CurrentLanguageDefinition";
        private const string CacheKeyCurrentCurrency = "CurrentCurrency";

        private readonly IApiManager _apiManager;
        private readonly GlobalConfiguration _configuration;
        private readonly ICacheService _cacheService;
        private readonly IConfiguration _microsoftConfiguration;
        private readonly IAppConfigurationService _appConfigurationService;
        private readonly IConfigurationApi _apiConfigurationClient;
        private readonly IStoreApi _apiStoreClient;
        private readonly Converter<HttpResponseMessage, AppStoreInfo> _apiStoreInfoConverter;
        private readonly Converter<HttpResponseMessage, ApiListItems<CurrencyModel>> _apiCurrenciesConverter;

        /// <summary>
        /// Read from the cache on every access, so this is null until a language has been saved.
        /// </summary>
        public LanguageDefinition CurrentLanguageDefinition => _cacheService.GetObjectFromCache<LanguageDefinition>(StorageType.LocalMachine, CacheKeyCurrentLanguage);

        public CurrencyModel CurrentCurrency
        {
            get => _cacheService.GetObjectFromCache<CurrencyModel>(StorageType.LocalMachine, CacheKeyCurrentCurrency);
            set => _cacheService.Save(StorageType.LocalMachine, CacheKeyCurrentCurrency, value);
        }


        /// <summary>
        /// Each of these flags is true only when a language is stored and its value appears in that
        /// flag's configured list of culture values. With no stored language, all of them are
        /// false.
        /// </summary>
        public bool HideGiftAndInspiration => CurrentLanguageDefinition != null && _configuration.HideGiftAndInspiration.Contains(CurrentLanguageDefinition.value);

        public bool HideProfile => CurrentLanguageDefinition != null && _configuration.HideProfile.Contains(CurrentLanguageDefinition.value);

        public bool HideFavorites => CurrentLanguageDefinition != null && _configuration.HideFavorites.Contains(CurrentLanguageDefinition.value);

        public bool HideOffers => CurrentLanguageDefinition != null && _configuration.HideOffers.Contains(CurrentLanguageDefinition.value);

        public bool HideVillas => CurrentLanguageDefinition != null && _configuration.HideVillas.Contains(CurrentLanguageDefinition.value);

        public bool SynxisOrderProcessMode => CurrentLanguageDefinition != null && _configuration.SynxisOrderProcessMode.Contains(CurrentLanguageDefinition.value);


        public ConfigurationService(IApiManager apiManager, HttpClient apiClient, HttpClient appStoreClient, ICacheService cacheService, IAppConfigurationService appConfigurationService)
        {
            if (apiClient == null)
            {
                throw new ArgumentNullException(nameof(apiClient));
            }
            if (appStoreClient == null)
            {
                throw new ArgumentNullException(nameof(appStoreClient));
            }
            _apiManager = apiManager ?? throw new ArgumentNullException(nameof(apiManager));
            _cacheService = cacheService ?? throw new ArgumentNullException(nameof(cacheService));
            _appConfigurationService = appConfigurationService ?? throw new ArgumentNullException(nameof(appConfigurationService));
            // Refit builds typed clients over the injected HttpClients. The converters turn
            // success responses into the models that ApiTask hands back.
            _apiConfigurationClient = RestService.For<IConfigurationApi>(apiClient);
            _apiStoreClient = RestService.For<IStoreApi>(appStoreClient);
            _apiStoreInfoConverter = HttpResponseConverter.ConvertSuccessStatus<AppStoreInfo>;
            _apiCurrenciesConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<CurrencyModel>>;

            // All three files are required. Where they share a key, the later file wins, so
            // platform.json overrides config.json, which overrides common.json.
            _microsoftConfiguration = new ConfigurationBuilder()
                .AddJsonFile(new ResourceFileProvider(), "common.json", optional: false, reloadOnChange: false)
                .AddJsonFile(new ResourceFileProvider(), "config.json", optional: false, reloadOnChange: false)
                .AddJsonFile(new ResourceFileProvider(), "platform.json", optional: false, reloadOnChange: false)
                .Build();

            // Bound once here with reloadOnChange off, so _configuration stays fixed after
            // construction. GetValue reads the same built sources by key.
            _configuration = new GlobalConfiguration();
            _microsoftConfiguration.Bind(_configuration);
        }

        public string GetBaseUrl(string culture = null)
        {
            if (string.IsNullOrEmpty(culture))
            {
                return _configuration.BaseUrl;
            }

            // A culture without an exception entry uses its last segment in lower case. For
            // example, "fr-CA" gives "ca", and the result is BaseUrl + "/ca".
            if (!_configuration.UrlCultureExceptions.TryGetValue(culture, out string url))
            {
                url = culture.Split('-').Last().ToLower();
            }

            return _configuration.BaseUrl + '/' + url;
        }

        /// <summary>
        /// Taken from the shared HttpClient in Constants, not from the JSON configuration.
        /// </summary>
        public string GetApiUrl() => Constants.ApiPlatformHttpClient.BaseAddress.ToString();

        public IEnumerable<LanguageDefinition> GetLanguagesDefinitions() => _configuration.LanguageDefinitions;

        public T GetValue<T>(string key, T defaultValue) => _microsoftConfiguration.GetValue(key, defaultValue);

        /// <summary>
        /// The language default runs first, because the currency default reads the stored language
        /// definition.
        /// </summary>
        public async Task Initialize()
        {
            await SetDefaultLanguageDefinition();
            await SetDefaultCurrency();
        }

        public async Task<AppStoreInfo> GetStoreInfo()
        {
            var apiTask = new ApiTask<AppStoreInfo>(() => _apiStoreClient.GetAppStoreInfo(), _apiStoreInfoConverter);
            return await _apiManager.RunRemoteTask(apiTask, policy: null).ConfigureAwait(false);
        }

        public async Task<IEnumerable<CurrencyModel>> GetCurrencies(string culture)
        {
            // Currency lists are cached per culture, and no expiry is set here.
            var key = $"CurrenciesList-{culture}";
            var resultInCache = _cacheService.GetObjectFromCache<IEnumerable<CurrencyModel>>(StorageType.LocalMachine, key);
            if (resultInCache is null)
            {
                var apiTask = new ApiTask<ApiListItems<CurrencyModel>>(() => _apiConfigurationClient.GetCurrencies(culture), _apiCurrenciesConverter);
                var preResult = await _apiManager.RunRemoteTask(apiTask, policy: null).ConfigureAwait(false);
                // When the API returns null or no items, nothing is cached and null is returned,
                // so the next call sends the request again.
                if (preResult?.Items?.Any() == true)
                {
                    // Currencies without a rate are dropped, and blank labels fall back to the
                    // code. The list is then ordered by CurrencyComparer before it is stored.
                    var responses = preResult.Items.Where(c => c.Rate != null).ToList();
                    responses.ForEach(l => l.Label = !string.IsNullOrEmpty(l.Label) ? l.Label : l.Code);
                    responses.Sort(new CurrencyComparer());
                    resultInCache = responses;
                    await _cacheService.Save(StorageType.LocalMachine, key, resultInCache);
                }
            }

            return resultInCache;
        }

        public async Task SetCurrentLanguage(LanguageDefinition value)
        {
            // Recent hotel and restaurant searches are cleared only when a language was already
            // stored and the new value differs from it.
            if (value != null && CurrentLanguageDefinition != null && CurrentLanguageDefinition.value != null && !CurrentLanguageDefinition.value.Equals(value.value))
            {
                await Task.WhenAll(_cacheService.Clear(StorageType.LocalMachine, "RecentSearch-" + SearchTab.Hotel.ToString().ToLowerInvariant()), _cacheService.Clear(StorageType.LocalMachine, "RecentSearch-" + SearchTab.Restaurant.ToString().ToLowerInvariant()));
            }

            // The whole in-memory cache is cleared on every call, even when the language stays the
            // same, while the new definition is saved.
            await Task.WhenAll(_cacheService.Clear(StorageType.InMemory), _cacheService.Save(StorageType.LocalMachine, CacheKeyCurrentLanguage, value));
            var cultureInfo = new CultureInfo(value.value);
            // Culture is per thread, so it is applied to the calling thread and also queued for
            // the main thread.
            SetThreadCulture(cultureInfo);
            Device.BeginInvokeOnMainThread( () =>
            {
                SetThreadCulture(cultureInfo);
            });
            App.InitDefaultText();
        }

        private void SetThreadCulture(CultureInfo cultureInfo)
        {
            // The chained assignment gives the plugin, the resource class and both current
            // cultures the same instance.
            CrossMultilingual.Current.CurrentCultureInfo = AppResources.Culture = CultureInfo.CurrentUICulture = CultureInfo.CurrentCulture = cultureInfo;
        }

        private async Task SetDefaultCurrency()
        {
            // Runs only when no currency is stored yet, so a previously saved choice is kept.
            if (_cacheService.GetObjectFromCache<CurrencyModel>(StorageType.LocalMachine, CacheKeyCurrentCurrency) == null)
            {
                var response = await GetCurrencies(CurrentLanguageDefinition.ToApiValue).ConfigureAwait(false);
                // The device's currency code is preferred; otherwise the USD entry is taken.
                var currency = response?.FirstOrDefault(c => c.Code == _appConfigurationService.GetDeviceCurrencyCode()) ?? response?.First(c => c.Code == DefaultCurrency);
                CurrentCurrency = currency;
            }
        }

        private async Task SetDefaultLanguageDefinition()
        {
            // A stored language wins. Otherwise the device culture is matched exactly, then by its
            // first two letters, then against en-US. For example, a device set to "fr-BE" takes
            // the first definition starting with "fr".
            var languageDefinition = _cacheService.GetObjectFromCache<LanguageDefinition>(StorageType.LocalMachine, CacheKeyCurrentLanguage);
            if (languageDefinition == null)
            {
                var definitions = GetLanguagesDefinitions();
                languageDefinition = definitions.FirstOrDefault(l => l.value == CrossMultilingual.Current.CurrentCultureInfo.Name) ??
                                     definitions.FirstOrDefault(l => l.value.Substring(0, 2) == CrossMultilingual.Current.CurrentCultureInfo.Name.Substring(0, 2)) ??
                                     definitions.FirstOrDefault(l => l.value == DefaultCulture);
            }

            // Called even when the stored language is reused, so the culture and default text are
            // applied again at each start.
            await SetCurrentLanguage(languageDefinition);
        }
    }
}
