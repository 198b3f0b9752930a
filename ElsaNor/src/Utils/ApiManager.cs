/*
 * Runs HTTP calls through a Polly pipeline in which a fallback policy wraps a wait-and-retry
 * policy, and pairs those calls with a cache. Each call is described by an ApiTask or
 * ApiTask<TModel>, which holds the request delegate and optional fallback and completion
 * callbacks, and which receives the raw HttpResponseMessage after the run. The generic form
 * converts that response to a model when the model is first read. The cache-aware methods use the
 * response's success status to decide whether to store the model or read a stored copy instead. No
 * remote call is made when the connectivity service reports no network access.
 */
using Polly;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace ElsaNor.Utils
{
    public class ApiManager : IApiManager
    {
        /// <summary>
        /// Used for the fallback notification when the task has no Fallback of its own; when this
        /// is null too, nothing is notified.
        /// </summary>
        private readonly Action<HttpResponseMessage, Exception> _defaultFallBack;
        private readonly PolicyBuilder<HttpResponseMessage> _myPolicy;
        private readonly IConnectivityService _connectivityService;
        private readonly ICacheService _cacheService;

        public ApiManager(IConnectivityService connectivityService, ICacheService cacheService, Action<HttpResponseMessage, Exception> fallback, PolicyBuilder<HttpResponseMessage> policy = null)
        {
            _defaultFallBack = fallback;
            // The default builder handles any thrown exception, so with it only exceptions, not
            // error status codes, trigger retries and the fallback.
            _myPolicy = policy ?? Policy<HttpResponseMessage>.Handle<Exception>();
            _connectivityService = connectivityService;
            _cacheService = cacheService ?? throw new ArgumentNullException(nameof(cacheService));
        }

        /// <summary>
        /// Returns the converted model, or null when apiTask is null, the network is unavailable,
        /// or the fallback left HttpResult null. nbRetry counts retries after the first try, so the
        /// defaults allow at most two attempts, two seconds apart.
        /// </summary>
        public async Task<TModel> RunRemoteTask<TModel>(ApiTask<TModel> apiTask, int nbRetry = 1, int secondsToWaitBeforeRetry = 2, PolicyBuilder<HttpResponseMessage> policy = null)
            where TModel : class
        {
            if (apiTask == null || !_connectivityService.HasNetworkAccess())
            {
                return null;
            }

            var checkedPolicy = policy ?? _myPolicy;

            // The sleep function ignores the attempt number, so every retry waits the same fixed
            // delay.
            var retryPolicy = checkedPolicy.WaitAndRetryAsync(nbRetry, retryAttempt => TimeSpan.FromSeconds(secondsToWaitBeforeRetry));

            // Runs only when the last attempt is still a handled outcome: the second delegate
            // notifies the task's callback or the default one first, then the first delegate
            // supplies a null response.
            var fallBackPolicy = checkedPolicy.FallbackAsync(
                (exception, context, token) =>
                    {
                        return Task.FromResult<HttpResponseMessage>(null);
                    },
                (delegateResult, context) =>
                {
                    return DefaultFallbackTask(apiTask, delegateResult);
                });

            // The fallback policy is outermost, so it sees the outcome only after the retry policy
            // has given up. Assigning HttpResult also clears any model converted from an earlier
            // run.
            apiTask.HttpResult = await fallBackPolicy.WrapAsync(retryPolicy)
                .ExecuteAsync(async () => { return await apiTask.RemoteTask(); });

            // Reading Model here runs the converter; the model is cached in the task, so the
            // return below reuses it unless the converter gave null.
            apiTask.Callback?.Invoke(apiTask.HttpResult, apiTask.Model);

            return apiTask.Model;
        }

        /// <summary>
        /// Uses the same pipeline as the generic overload but returns the raw response, with no
        /// conversion; it returns null on a null task, with no network, or after the fallback.
        /// </summary>
        public async Task<HttpResponseMessage> RunRemoteTask(ApiTask apiTask, int nbRetry = 1, int secondsToWaitBeforeRetry = 2, PolicyBuilder<HttpResponseMessage> policy = null)
        {
            if (apiTask == null || !_connectivityService.HasNetworkAccess())
            {
                return null;
            }

            var checkedPolicy = policy ?? _myPolicy;

            var retryPolicy = checkedPolicy.WaitAndRetryAsync(nbRetry, retryAttempt => TimeSpan.FromSeconds(secondsToWaitBeforeRetry));

            var fallBackPolicy = checkedPolicy.FallbackAsync(
                (exception, context, token) =>
                {
                    return Task.FromResult<HttpResponseMessage>(null);
                },
                (delegateResult, context) =>
                {
                    return DefaultFallbackTask(apiTask, delegateResult);
                });

            apiTask.HttpResult = await fallBackPolicy.WrapAsync(retryPolicy)
                .ExecuteAsync(async () => { return await apiTask.RemoteTask(); });

            apiTask.Callback?.Invoke(apiTask.HttpResult);

            return apiTask.HttpResult;
        }

        /// <summary>
        /// Looks in the cache first. A remote call is made only on a cache miss with network
        /// access, and only a successful status code saves the model under the key with the given
        /// expiration. Offline with a miss, the result is null.
        /// </summary>
        public async ValueTask<TModel> GetFromCacheOrRunRemoteTask<TModel>(ApiTask<TModel> apiTask, Func<(StorageType storageType, string cacheKey, DateTimeOffset expiration)> getCacheInfoFunc, int nbRetry = 1, int secondsToWaitBeforeRetry = 2, PolicyBuilder<HttpResponseMessage> policy = null)
            where TModel : class
        {
            // Invoked once, before the lookup, even when the cached copy ends up being returned.
            var (storageType, cacheKey, expiration) = getCacheInfoFunc.Invoke();

            var result = _cacheService.GetObjectFromCache<TModel>(storageType, cacheKey);

            if (result == null && _connectivityService.HasNetworkAccess())
            {
                result = await RunRemoteTask(apiTask, nbRetry, secondsToWaitBeforeRetry, policy).ConfigureAwait(false);

                if (apiTask.IsSuccessStatusCode)
                {
                    await _cacheService.Save(storageType, cacheKey, result, expiration)
                        .ConfigureAwait(false);
                }
            }

            return result;
        }

        /// <summary>
        /// Goes to the network first; the cache is read only when the response was not a success,
        /// and a successful model overwrites the cached copy.
        /// </summary>
        public async Task<TModel> RunRemoteTaskWithCacheFallback<TModel>(ApiTask<TModel> apiTask, Func<(StorageType storageType, string cacheKey, DateTimeOffset? expiration)> getCacheInfoFunc,
            Action onNoNetworkAccess = null, int nbRetry = 1, int secondsToWaitBeforeRetry = 2, PolicyBuilder<HttpResponseMessage> policy = null)
            where TModel : class
        {
            TModel result = null;

            if (_connectivityService.HasNetworkAccess())
            {
                result = await RunRemoteTask(apiTask, nbRetry, secondsToWaitBeforeRetry, policy).ConfigureAwait(false);
            }
            else
            {
                // Only notifies; the method still goes on to the cache lookup below.
                onNoNetworkAccess?.Invoke();
            }

            var (storageType, cacheKey, expiration) = getCacheInfoFunc.Invoke();

            // A failed call or a null response from the fallback leads to the cache read, which
            // replaces any result from the remote task.
            if (!apiTask.IsSuccessStatusCode)
            {
                result = _cacheService.GetObjectFromCache<TModel>(storageType, cacheKey);
            }
            else
            {
                await _cacheService.Save(storageType, cacheKey, result, expiration)
                    .ConfigureAwait(false);
            }

            return result;
        }

        public TModel GetFromCache<TModel>(StorageType storageType, string cacheKey)
            where TModel : class
        {
            return _cacheService.GetObjectFromCache<TModel>(storageType, cacheKey);
        }

        #region private methods

        /// <summary>
        /// Runs the notification on the thread pool. A Fallback set on the task takes precedence
        /// over the constructor default; delegateResult carries either the last response or the
        /// exception.
        /// </summary>
        private Task DefaultFallbackTask(ApiTask apiTask, DelegateResult<HttpResponseMessage> delegateResult)
        {
            return Task.Run(() =>
            {
                var callback = apiTask.Fallback ?? _defaultFallBack;
                callback?.Invoke(delegateResult.Result, delegateResult.Exception);
            });
        }

        private Task DefaultFallbackTask<TModel>(ApiTask<TModel> apiTask, DelegateResult<HttpResponseMessage> delegateResult)
            where TModel : class
        {
            return Task.Run(() =>
            {
                var callback = apiTask.Fallback ?? _defaultFallBack;
                callback?.Invoke(delegateResult.Result, delegateResult.Exception);
            });

        }

        #endregion

    }

    /// <summary>
    /// Wraps the call that sends a request, made again on each retry, and the converter that turns
    /// its response into a model.
    /// </summary>
    public class ApiTask<TModel> where TModel : class
    {
        /// <summary>
        /// Model cached by the Model getter; null means it has not been converted yet.
        /// </summary>
        private TModel model;

        private HttpResponseMessage httpResult;

        public Func<Task<HttpResponseMessage>> RemoteTask { get; private set; }

        public Converter<HttpResponseMessage, TModel> Converter { get; private set; }

        public Action<HttpResponseMessage, Exception> Fallback { get; private set; }

        public Action<HttpResponseMessage, TModel> Callback { get; private set; }

        public HttpResponseMessage HttpResult
        {
            get
            {
                return httpResult;
            }
            set
            {
                httpResult = value;
                // Reset the model result when httpResult is updated
                model = null;
            }
        }

        public TModel Model
        {
            get
            {
                // Converts lazily and only when a response exists, so a null HttpResult yields
                // null without calling Converter.
                if (model == null && HttpResult != null)
                {
                    model = Converter(HttpResult);
                }

                return model;
            }

            private set
            {
                model = value;
            }
        }

        public bool IsSuccessStatusCode
        {
            get
            {
                // False when there is no response, for instance after the fallback returned null.
                return HttpResult?.IsSuccessStatusCode ?? false;
            }
        }

        /// <summary>
        /// Only stores the delegates; nothing runs until ApiManager executes RemoteTask, which it
        /// may call several times when retrying.
        /// </summary>
        public ApiTask(Func<Task<HttpResponseMessage>> task, Converter<HttpResponseMessage, TModel> apiConverter, Action<HttpResponseMessage, Exception> fallback = null, Action<HttpResponseMessage, TModel> callback = null)
        {
            Converter = apiConverter;
            RemoteTask = task;
            Fallback = fallback;
            Callback = callback;
        }
    }

    /// <summary>
    /// Non-generic form for calls whose response is used as is; HttpResult is a plain property with
    /// no model to reset.
    /// </summary>
    public class ApiTask
    {
        public Func<Task<HttpResponseMessage>> RemoteTask { get; private set; }

        public Action<HttpResponseMessage, Exception> Fallback { get; private set; }

        public Action<HttpResponseMessage> Callback { get; private set; }


        public HttpResponseMessage HttpResult { get; set; }

        public ApiTask(Func<Task<HttpResponseMessage>> remoteTask, Action<HttpResponseMessage, Exception> fallback = null, Action<HttpResponseMessage> callback = null)
        {
            RemoteTask = remoteTask;
            Fallback = fallback;
            Callback = callback;
        }
    }
}
