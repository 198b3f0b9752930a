/*
 * Loads all menu destination areas in one request of up to 10000 items, ordered by slug, excluding
 * retired ones.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ElsaNor.Interfaces.Api.Search
{
    public interface IDestinationsApi
    {
        [Get("/areas?menu=true&itemsPerPage=10000&context=menu&order[slug]=asc&withoutRetire=true")]
        Task<HttpResponseMessage> GetDestinationsItems([AliasAs("_locale")]string culture);
    }
}
