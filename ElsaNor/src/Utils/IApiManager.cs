/*
 * Declares the remote-call runner, which takes a retry count, a wait between retries and an
 * optional Polly policy builder, and returns either the raw HTTP response or a typed model, with
 * cache-aware variants.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Polly;
using ElsaNor.Enum;
using ElsaNor.Helpers;
using ElsaNor.Interfaces.Services;

namespace ElsaNor.Utils
{
    public interface IApiManager
    {
        Task<System.Net.Http.HttpResponseMessage> RunRemoteTask(ApiTask apiTask, int nbRetry = 1, int secondsToWaitBeforeRetry = 2, PolicyBuilder<System.Net.Http.HttpResponseMessage> policy = null);
        Task<TModel> RunRemoteTask<TModel>(ApiTask<TModel> apiTask, int nbRetry = 1, int secondsToWaitBeforeRetry = 2, PolicyBuilder<System.Net.Http.HttpResponseMessage> policy = null) where TModel : class;
        /// <summary>
        /// The cache info comes from a delegate, so it is evaluated only when needed. Its
        /// expiration may be null here, unlike in GetFromCacheOrRunRemoteTask.
        /// </summary>
        Task<TModel> RunRemoteTaskWithCacheFallback<TModel>(ApiTask<TModel> apiTask, Func<(StorageType storageType, string cacheKey, DateTimeOffset? expiration)> getCacheInfoFunc, Action onNoNetworkAccess = null, int nbRetry = 1, int secondsToWaitBeforeRetry = 2, PolicyBuilder<System.Net.Http.HttpResponseMessage> policy = null) where TModel : class;
        /// <summary>
        /// ValueTask lets a result that is already available complete without allocating a Task;
        /// here the cache info tuple requires a non-null expiration.
        /// </summary>
        ValueTask<TModel> GetFromCacheOrRunRemoteTask<TModel>(ApiTask<TModel> apiTask, Func<(StorageType storageType, string cacheKey, DateTimeOffset expiration)> getCacheInfoFunc, int nbRetry = 1, int secondsToWaitBeforeRetry = 2, PolicyBuilder<System.Net.Http.HttpResponseMessage> policy = null) where TModel : class;
        /// <summary>
        /// Takes only a storage type and key, with no task to run; TModel is restricted to
        /// reference types.
        /// </summary>
        TModel GetFromCache<TModel>(StorageType storageType, string cacheKey) where TModel : class;
    }

}
