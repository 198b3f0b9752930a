/*
 * Cache keyed by storage type and string key: initialize with an application name, save with
 * optional absolute expiry, clear a whole storage or one key, and read typed objects
 * synchronously.
 */
using System;
using System.Threading.Tasks;
using ElsaNor.Enum;

namespace ElsaNor.Interfaces.Services
{
    public interface ICacheService
    {
        void Initialize(string applicationName);

        void ShutDown();

        Task Save(StorageType storageType, string key, object value, DateTimeOffset? absoluteExpiration = null);

        Task Clear(StorageType storageType);

        Task Clear(StorageType storageType, string key);

        T GetObjectFromCache<T>(StorageType storageType, string key);
    }
}
