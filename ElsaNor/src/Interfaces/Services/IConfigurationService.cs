/*
 * Holds app configuration: the current language and currency, flags that hide parts of the app,
 * API and base URLs, currency and language lists, store info, and typed settings lookups with a
 * caller-supplied default. Initialize and SetCurrentLanguage are asynchronous, while the flags and
 * current language are plain getters.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElsaNor.Models.Configuration;

namespace ElsaNor.Interfaces.Services
{
    public interface IConfigurationService
    {
        LanguageDefinition CurrentLanguageDefinition { get; }

        CurrencyModel CurrentCurrency { get; set; }

        bool HideGiftAndInspiration { get; }

        bool HideFavorites { get; }

        bool HideOffers { get; }

        bool HideProfile { get; }

        bool HideVillas { get; }

        bool SynxisOrderProcessMode { get; }

        string GetApiUrl();

        /// <summary>
        /// The base URL can take a culture; omitting it passes null.
        /// </summary>
        string GetBaseUrl(string culture = null);

        Task<IEnumerable<CurrencyModel>> GetCurrencies(string culture);

        IEnumerable<LanguageDefinition> GetLanguagesDefinitions();

        Task<AppStoreInfo> GetStoreInfo();

        T GetValue<T>(string key, T defaultValue);

        Task Initialize();

        Task SetCurrentLanguage(LanguageDefinition value);
    }
}
