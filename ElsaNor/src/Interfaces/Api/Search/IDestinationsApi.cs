using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ElsaNor.Interfaces.Api.Search;

/// <summary>
/// Returns the raw response; callers check the status and parse the filter themselves.
/// </summary>
public interface IDestinationsApi
{
    /// <summary>
    /// Get the destinations search filter
    /// </summary>
    /// <returns>Destinations filter</returns>
    [Get("/recherche/filter/destinations")]
    Task<HttpResponseMessage> GetDestinationsItems([Header("Accept-Language")] string culture);
}
