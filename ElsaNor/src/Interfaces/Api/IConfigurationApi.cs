/*
 * Requests the currency list for a culture, which Refit places in the _locale query placeholder.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ElsaNor.Interfaces.Api
{
    public interface IConfigurationApi
    {
        [Get("/currencies?_locale={culture}")]
        Task<HttpResponseMessage> GetCurrencies(string culture);
    }
}
