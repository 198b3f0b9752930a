/*
 * Looks up store information for a fixed bundle id; a non-null v is added as a query value.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ElsaNor.Interfaces.Api
{
    public interface IStoreApi
    {
        [Get("/GB/lookup?bundleId=com.elsanor.guide")]
        Task<HttpResponseMessage> GetAppStoreInfo(Guid? v = null);
    }
}
