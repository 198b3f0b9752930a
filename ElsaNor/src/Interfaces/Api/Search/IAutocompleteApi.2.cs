/*
 * Autocomplete over non-retired search entries; type goes as its own query key and the text as q.
 */
using Refit;
using System.Net.Http;
using System.Threading.Tasks;

namespace ElsaNor.Interfaces.Api.Search
{
    public interface IAutocompleteApi
    {
        [Get("/searches?isRetire=false")]
        Task<HttpResponseMessage> GetAutocompleteResult([AliasAs("_locale")]string culture, string type, [AliasAs("q")]string text);
    }
}
