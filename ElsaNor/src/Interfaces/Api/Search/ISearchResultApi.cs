/*
 * Loads the localized search filter list, up to 10000 entries in one request.
 */
using Refit;
using System.Net.Http;
using System.Threading.Tasks;

namespace ElsaNor.Interfaces.Api.Search
{
    public interface ISearchResultApi
    {
        [Get("/filters?itemsPerPage=10000")]
        Task<HttpResponseMessage> GetFilters([AliasAs("_locale")]string culture);
    }
}
