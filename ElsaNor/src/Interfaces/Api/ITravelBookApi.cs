using System.Net.Http;
using System.Threading.Tasks;
using ElsaNor.Models;
using Refit;

namespace ElsaNor.Interfaces.Api;

/// <summary>
/// Culture travels in the Accept-Language header on every call, so the server chooses the language;
/// id fills the route of GetTravelBook.
/// </summary>
public interface ITravelBookApi
{
    /// <summary>
    /// Get travel books
    /// </summary>
    /// <returns>Travel books</returns>
    [Get("/voyage/api")]
    Task<HttpResponseMessage> GetTravelBooks([Header("Accept-Language")] string culture);
        
    /// <summary>
    /// Get travel booking suggestions
    /// </summary>
    /// <returns>Travel booking suggestions</returns>
    [Get("/voyage/api/suggestions")]
    Task<HttpResponseMessage> GetSuggestions([Header("Accept-Language")] string culture);
        
    /// <summary>
    /// Get a travel book
    /// </summary>
    /// <returns>Travel book</returns>
    [Get("/voyage/api/{id}")]
    Task<HttpResponseMessage> GetTravelBook([Header("Accept-Language")] string culture, long id);
}
