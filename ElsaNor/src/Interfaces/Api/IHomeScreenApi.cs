/*
 * Loads app settings for the home screen; culture defaults to en_GB when the caller omits it.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Refit;
using ElsaNor.Models;

namespace ElsaNor.Interfaces.Api
{
    public interface IHomeScreenApi
    {
        [Get("/app_settings?_locale={culture}")]
        Task<HttpResponseMessage> GetHomeScreen(string culture = "en_GB");
    }
}
