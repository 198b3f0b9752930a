/*
 * Four message handlers for an HttpClient pipeline; each does its work around base.SendAsync,
 * which passes the request to the handler it wraps. One turns a 202 Accepted reply into an
 * HttpRequestException. A debug handler times requests and assembles header and text-body trace
 * data without Authorization. One rewrites the request URI with an unescaped query. A watcher
 * reports each call's endpoint, method and status code to a platform IHttpWatcher.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;
using ElsaNor.Interfaces;

namespace ElsaNor.Utils
{
	public class BynderHttpHandler : DelegatingHandler
	{

		public BynderHttpHandler() : base(new HttpClientHandler())
		{ }

		public BynderHttpHandler(HttpMessageHandler innerHandler)
			: base(innerHandler)
		{ }

		protected override async Task<HttpResponseMessage> SendAsync(
			HttpRequestMessage request, 
			CancellationToken cancellationToken)
		{
			var response = await base.SendAsync(request, cancellationToken);

			// Only 202 is rejected. Every other status, error statuses included, is returned
			// unchanged.
			if (response != null && response.StatusCode == System.Net.HttpStatusCode.Accepted)
			{
				throw new HttpRequestException($"Bynder {response.StatusCode} {request.RequestUri}");
			}
			return response;
		}
	}

	public class DebugHttpHandler : DelegatingHandler
	{
		/// <summary>
		/// Substrings matched against the lowercased Content-Type to decide whether a body counts
		/// as text.
		/// </summary>
		static readonly string[] TextTypes = new string[]
		{
			"html", "text", "xml", "json", "txt", "x-www-form-urlencoded"
		};


		public DebugHttpHandler() : base(new HttpClientHandler()) { }

		public DebugHttpHandler(HttpMessageHandler innerHandler)
			: base(innerHandler)
		{ }

		/// <summary>
		/// When false, request and response details are traced only for responses with a failed
		/// status.
		/// </summary>
		public bool Verbose { get; set; }

		protected async override Task<HttpResponseMessage> SendAsync(
			HttpRequestMessage request,
			CancellationToken cancellationToken)
		{
			// One GUID tags both the request and the response trace so they can be paired. The
			// stopwatch measures the time until the inner handler returns.
			var id = Guid.NewGuid();
			var st = Stopwatch.StartNew();
			await TraceAsync(
				id,
				"Request",
				string.Format("{0} {1}", request.Method, request.RequestUri),
				request.Headers,
				request.Content,
				this.Verbose);

			var response = await base.SendAsync(request, cancellationToken);

			st.Stop();
			// A failed status forces the request headers to be traced even when Verbose is off.
			if (!response.IsSuccessStatusCode)
			{
				TraceHeaders(
					request.Headers,
					request.Content,
					string.Format("[{0} -  Request]", id));
			}

            // The response, with its status code, reason and elapsed time, is traced verbosely
            // when Verbose is set or when the status is not a success.
            await TraceAsync(id, "Response",
				string.Format("{0} {1} : {2}", (int)response.StatusCode, response.ReasonPhrase, st.Elapsed), response.Headers, response.Content, this.Verbose || !response.IsSuccessStatusCode);

			return response;

		}

		/// <summary>
		/// True when any Content-Type value contains one of the TextTypes; for example,
		/// "application/json; charset=utf-8" matches "json". False when the header is absent.
		/// </summary>
		static bool IsTextBasedContentType(HttpHeaders headers)
		{
			IEnumerable<string> values;
			if (!headers.TryGetValues("Content-Type", out values))
				return false;

			var header = string.Join(" ", values).ToLowerInvariant();

			return TextTypes.Any(x => header.Contains(x));
		}

		static async Task TraceAsync(
			Guid id, string type, string message, HttpHeaders headers, HttpContent content, bool verbose)
		{
			Trace(id, type, message, headers, content, verbose);

			if (verbose && content != null)
			{
				// Only StringContent or text-like content types are read as strings, so other
				// bodies are left unread.
				if (content is StringContent ||
					IsTextBasedContentType(headers) ||
					IsTextBasedContentType(content.Headers))
				{
					var result = await content.ReadAsStringAsync();
					{
						// Bodies longer than 100000 characters are cut to that length.
						if (result?.Length > 100000)
						{
							result = result.Substring(0, 100000);
						}
					}
				}
			}
		}

		static void Trace(
			Guid id, string type, string message, HttpHeaders headers, HttpContent content, bool verbose)
		{
			var msg = string.Format("[{0} -  {1}]", id, type);

			if (verbose)
			{
				TraceHeaders(headers, content, msg);
				return;
			}
		}

		static void TraceHeaders(HttpHeaders headers, HttpContent content, string msg)
		{
			if (headers != null)
			{
				// The Authorization header is left out, and an empty header set yields the single
				// entry "None".
				var headerString = headers
					.Where(x => x.Key != "Authorization")
					.Select(x => x.Key + ": " + string.Join(" ", x.Value))
					.DefaultIfEmpty("None");
			}

			if (content != null)
			{
				var contentHeaderString = content
					.Headers
					.Select(x => x.Key + ": " + string.Join(" ", x.Value))
					.DefaultIfEmpty("None");
			}
		}
	}

	/// <summary>
	/// Rebuilds each request URI with its query percent-decoded, so spaces become '+' and other
	/// escapes become plain characters.
	/// </summary>
	public class RefitUrlEncodingDisabler : DelegatingHandler
	{
		public RefitUrlEncodingDisabler() : base(new HttpClientHandler()) { }

		public RefitUrlEncodingDisabler(HttpMessageHandler innerHandler)
			: base(innerHandler)
		{ }

		protected override Task<HttpResponseMessage> SendAsync(
			HttpRequestMessage request,
			CancellationToken cancellationToken)
		{

			var uri = request.RequestUri;
			// For example, "?q=a%20b" becomes "?q=a+b".
			var query = Uri.UnescapeDataString(uri.Query).Replace(' ', '+');
			// User info and scheme are re-added with their separators only when present, and the
			// path keeps its escaped form.
			var userInfo = string.IsNullOrWhiteSpace(uri.UserInfo) ? "" : uri.UserInfo + "@";
			var scheme = string.IsNullOrWhiteSpace(uri.Scheme) ? "" : uri.Scheme + "://";
			request.RequestUri = new Uri(scheme + userInfo + uri.Authority + uri.AbsolutePath + query + uri.Fragment);

			return base.SendAsync(request, cancellationToken);
		}
	}


    public class WatcherHttpHandler : DelegatingHandler
    {
        /// <summary>
        /// Resolved once through the Xamarin.Forms DependencyService when the class is first used,
        /// and shared by every instance.
        /// </summary>
        private static readonly IHttpWatcher httpWatcher = Xamarin.Forms.DependencyService.Get<IHttpWatcher>();

        public WatcherHttpHandler(HttpMessageHandler innerHandler)
            : base(innerHandler)
        { }

        protected override async Task<HttpResponseMessage> SendAsync(
            HttpRequestMessage request,
            CancellationToken cancellationToken)
        {
            // The reported URL omits the query string and the fragment.
            httpWatcher.Start($"{request.RequestUri.Scheme}://{request.RequestUri.Authority}{request.RequestUri.AbsolutePath}", request.Method.Method);

            var response = await base.SendAsync(request, cancellationToken);

            // A null response reports no status code, but Stop still runs.
            if (response != null)
            {
                var statusCode = response.StatusCode;
                httpWatcher.SetReponseCode((int)response.StatusCode);
            }
            httpWatcher.Stop();

            return response;
        }
    }
}
