/*
 * Reads inspiration content: all thematics sorted by title or one thematic by id, and all
 * inspirations or one inspiration by id. The list calls ask for up to 10000 items in one request.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ElsaNor.Interfaces.Api.Search
{
    public interface IInspireMeApi
    {
        [Get("/experiences_thematiques?itemsPerPage=10000&order[title]=ASC")]
        Task<HttpResponseMessage> GetInspireMeThematics([AliasAs("_locale")] string culture);

        [Get("/experiences_thematiques/{id}")]
        Task<HttpResponseMessage> GetInspireMeThematic([AliasAs("_locale")] string culture, long id);

        [Get("/experiences_inspirations?itemsPerPage=10000")]
        Task<HttpResponseMessage> GetInspireMeInspirations([AliasAs("_locale")] string culture);

        [Get("/experiences_inspirations/{id}")]
        Task<HttpResponseMessage> GetInspireMeInspiration([AliasAs("_locale")] string culture, long id);
    }
}
