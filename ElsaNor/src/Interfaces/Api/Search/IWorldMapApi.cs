/*
 * Loads all non-retired map entries unpaginated; context picks the pluralized collection, while
 * the query context stays map.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ElsaNor.Interfaces.Api.Search
{
    public interface IWorldMapApi
    {
        [Get("/{context}s?context=map&pagination=false&isRetire=false")]
        Task<HttpResponseMessage> GetWorldMap([AliasAs("_locale")] string culture, string context);
    }
}
