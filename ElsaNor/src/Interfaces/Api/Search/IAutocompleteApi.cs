using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ElsaNor.Interfaces.Api.Search;

/// <summary>
/// Refit escapes type and text as path segments, so slashes cannot split the route.
/// </summary>
public interface IAutocompleteApi
{
    /// <summary>
    /// Get autocomplete search results
    /// </summary>
    /// <returns>List of Autocomplete</returns>
    [Get("/recherche/autocompletion/{type}/{text}")]
    Task<HttpResponseMessage> GetAutocompleteResult([Header("Accept-Language")] string culture, string type, string text);
}
