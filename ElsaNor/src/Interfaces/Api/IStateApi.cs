/*
 * Fetches the state list, using the parameter name as the _locale query key.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ElsaNor.Interfaces.Api
{
    public interface IStateApi
    {
        [Get("/states")]
        Task<HttpResponseMessage> GetStates(string _locale);
    }
}
