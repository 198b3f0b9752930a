/*
 * Declares how a website session id is obtained from an access token and email, and how it is
 * cleared.
 */
using ElsaNor.Models;
using System.Threading.Tasks;

namespace ElsaNor.Interfaces.Services
{
    public interface IWebsiteAuthentificationService
    {
        Task<string> GetSessionId(string accessToken, string email);

        /// <summary>
        /// clears the session id
        /// </summary>
        Task ClearSessionId();

    }
}
