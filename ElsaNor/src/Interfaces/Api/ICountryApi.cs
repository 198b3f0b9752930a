/*
 * Fetches the country list; the parameter name itself becomes the _locale query key.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ElsaNor.Interfaces.Api
{
    public interface ICountryApi
    {
        [Get("/countries")]
        Task<HttpResponseMessage> GetCountries(string _locale);
    }
}
