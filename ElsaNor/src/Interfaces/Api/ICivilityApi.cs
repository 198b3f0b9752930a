/*
 * Fetches the civility list from /civilities, passing the locale as the _locale query value.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ElsaNor.Interfaces.Api
{
    public interface ICivilityApi
    {
        [Get("/civilities")]
        Task<HttpResponseMessage> GetCivilities(string _locale);
    }
}
