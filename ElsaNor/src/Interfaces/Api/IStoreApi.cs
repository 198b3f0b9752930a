using System;
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ElsaNor.Interfaces.Api;

/// <summary>
/// Returns the raw response; Refit throws nothing on an error status, so callers check it.
/// </summary>
public interface IStoreApi
{
    /// <summary>
    /// Récupérer les infos nécessaires à l'application
    /// </summary>
    /// <param name="v">Version de l'application mobile</param>
    [Get("/api/appstore-info")]
    Task<HttpResponseMessage> GetAppStoreInfo(Guid? v);
}
