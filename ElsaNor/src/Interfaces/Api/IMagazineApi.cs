/*
 * Reads magazine articles, newest first and active only, optionally narrowed to one rubric, plus
 * the rubric list in its light context.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ElsaNor.Interfaces.Api
{
    public interface IMagazineApi
    {
        [Get("/articles?order[createdDate]=desc&active=1")]
        Task<HttpResponseMessage> GetMagazineArticles([AliasAs("_locale")]string culture, int itemsPerPage = 100, int? rubric = null);

        [Get("/rubrics?context=light")]
        Task<HttpResponseMessage> GetMagazinRubrics([AliasAs("_locale")]string culture);
    }
}
