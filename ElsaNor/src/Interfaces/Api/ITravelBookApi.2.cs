/*
 * Reads the account's travel books, travel book suggestions, and a single travel book by id, each
 * localized through the _locale query value.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ElsaNor.Interfaces.Api
{
    public interface ITravelBookApi
    {
        [Get("/account/travelbooks")]
        Task<HttpResponseMessage> GetTravelBooks([AliasAs("_locale")] string culture);

        [Get("/travelbook-suggestions")]
        Task<HttpResponseMessage> GetSuggestions([AliasAs("_locale")] string culture);

        [Get("/account/travelbook/{id}")]
        Task<HttpResponseMessage> GetTravelBook([AliasAs("_locale")] string culture, long id);
    }
}
