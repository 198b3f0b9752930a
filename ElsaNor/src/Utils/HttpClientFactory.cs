/*
 * Builds an HttpClient with the given base address and timeout. It adds an Accept header and a
 * User-Agent header only when the corresponding argument is non-empty.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace ElsaNor.Utils
{
    public static class HttpClientFactory
    {
        public static HttpClient Create(Uri baseAddress, TimeSpan timeout, string userAgent = null, string acceptType = null)
        {
            // Outgoing requests pass first through the query rewrite, then through the watcher,
            // then through an HttpClientHandler that sends default credentials and keeps no cookie
            // container.
            var httpClient = new HttpClient(new RefitUrlEncodingDisabler(new WatcherHttpHandler(new HttpClientHandler() { UseDefaultCredentials = true, UseCookies = false
            })))
            {
                Timeout = timeout,
                BaseAddress = baseAddress
            };

            if (!string.IsNullOrEmpty(acceptType))
            {
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(acceptType));
            }
            if (!string.IsNullOrEmpty(userAgent))
            {
                httpClient.DefaultRequestHeaders.Add("User-Agent", userAgent);
            }
            
            return httpClient;
        }
    }
}
