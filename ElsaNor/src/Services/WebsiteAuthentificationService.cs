/*
 * Obtains a website session id for a signed-in user by sending an auto-login request and reading
 * the PHPSESSID cookie it sets. GetSessionId caches the id together with the access token it came
 * from under one LocalMachine key for twenty minutes. It calls GenerateSessionId only when the
 * cached id is blank or missing, or the token has changed.
 */
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.Utils;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace ElsaNor.Services
{
    public class WebsiteAuthentificationService : IWebsiteAuthentificationService
    {
        private const string SessionIdCacheKey = "PHPSESSID";

        private readonly ICacheService _cacheService;
        private readonly IConfigurationService _configurationService;

        public WebsiteAuthentificationService(ICacheService cacheService, IConfigurationService configurationService )
        {
            _cacheService = cacheService ?? throw new ArgumentNullException(nameof(cacheService));
            _configurationService = configurationService ?? throw new ArgumentNullException(nameof(configurationService));
        }

        public async Task ClearSessionId()
        {
            await _cacheService.Clear(StorageType.LocalMachine, SessionIdCacheKey);
        }

        public async Task<string> GetSessionId(string accessToken, string email)
        {
            var sessionId = _cacheService.GetObjectFromCache<Tuple<string, string>>(StorageType.LocalMachine, SessionIdCacheKey);
            // A blank cached id, or a cached token that differs from the one passed in, triggers a
            // fresh login.
            if (string.IsNullOrWhiteSpace(sessionId?.Item1) || sessionId?.Item2 != accessToken)
            {
                var newSessionId = await GenerateSessionId(accessToken, email);
                // If generation returns an empty string, nothing is saved and whatever tuple was
                // already cached, if any, provides the returned id.
                if (!string.IsNullOrWhiteSpace(newSessionId))
                {
                    sessionId = new Tuple<string, string>(newSessionId, accessToken);
                    await _cacheService.Save(StorageType.LocalMachine, SessionIdCacheKey, sessionId, DateTime.Now.AddMinutes(20));
                }
            }

            return sessionId?.Item1;
        }

        private async Task<string> GenerateSessionId(string accessToken, string email)
        {
            var cookieContainer = new CookieContainer();
            var sessionId = string.Empty;

            // The email goes into the path only as its SHA1 hash, placed after the access token.
            var uri = new Uri($"{_configurationService.GetBaseUrl()}/auto-login/{accessToken}/{CryptographyUtils.SHA1Hash(email)}");
            // A new handler and cookie container for each call keep cookies from earlier logins
            // out of this lookup.
            using (var handler = new HttpClientHandler { CookieContainer = cookieContainer })
            using (var httpClient = new HttpClient(handler))
            {
                // An exception, a non-success status or a missing cookie all leave the empty
                // string as the result.
                try
                {
                    var result = await httpClient.GetAsync(uri);

                    if (result.IsSuccessStatusCode)
                    {
                        var cookie = cookieContainer.GetCookies(uri).Cast<Cookie>().FirstOrDefault(x => x.Name == "PHPSESSID");
                        if (cookie != null)
                        {
                            sessionId = cookie.Value;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            return sessionId;
        }
    }
}
