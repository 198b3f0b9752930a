/*
 * Holds the API manager and configuration service that derived API services share, and exposes the
 * current language's API value and app value from the configuration.
 */
using System;
using ElsaNor.Interfaces.Services;
using ElsaNor.Utils;

namespace ElsaNor.Services
{
    /// <summary>
    ///     Base API service
    /// </summary>
    public class BaseApiService
    {
        /// <summary>
        ///     The API Manager
        /// </summary>
        protected readonly IApiManager apiManager;

        /// <summary>
        ///     The configuration Service
        /// </summary>
        protected readonly IConfigurationService configurationService;

        /// <summary>
        /// Read again on each access, so it follows language changes made after construction;
        /// derived services put it in request parameters and cache keys.
        /// </summary>
        protected string CurrentApiLocal => configurationService.CurrentLanguageDefinition.api_value;

        protected string CurrentLocal => configurationService.CurrentLanguageDefinition.value;

        /// <summary>
        ///     Constructor
        /// </summary>
        public BaseApiService(IApiManager apiManager, IConfigurationService configurationService)
        {
            // Null dependencies fail here at construction rather than on first use by a derived
            // service.
            this.apiManager = apiManager ?? throw new ArgumentNullException(nameof(apiManager));
            this.configurationService = configurationService ?? throw new ArgumentNullException(nameof(configurationService));
        }
    }
}
