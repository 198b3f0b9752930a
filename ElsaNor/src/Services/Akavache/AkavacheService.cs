/*
 * Wraps Akavache's static BlobCache so callers can pick one of its four caches through a
 * StorageType value, then read, write or invalidate objects by string key. The constructor
 * initializes BlobCache with the app's package name, and each operation then looks up its cache
 * through GetBlobCache. Reads are synchronous and swallow errors, while writes and invalidations
 * are awaited.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ElsaNor.Interfaces;
using ElsaNor.Interfaces.Services;
using Akavache;
using ElsaNor.Utils;
using ElsaNor.Enum;

namespace ElsaNor.Services.Akavache
{
    public class AkavacheService : ICacheService
    {
        #region Lifetime
        public AkavacheService()
        {
            // Because this runs in the constructor, the caches are set up before any read or write
            // goes through this instance.
            Initialize(Xamarin.Essentials.AppInfo.PackageName);
        }
        #endregion

        #region Public methods
        public T GetObjectFromCache<T>(StorageType storageType, string key)
        {
            var cache = GetBlobCache(storageType);
            T returnValue = default;
            
            // ToEnumerable is lazy, so the observable is only waited on when Any runs inside the
            // try below. An error there, such as a missing key, leaves the default value.
            var cachedResult = cache.GetObject<T>(key).ToEnumerable();
            try
            {
                if (cachedResult != null && cachedResult.Any())
                {
                    returnValue = cachedResult.First();
                }
            }
            catch (Exception)
            {
            }

            return returnValue;
        }

        public async Task Clear(StorageType storageType)
        {
            var cache = GetBlobCache(storageType);
            // Flush follows the invalidation so the removal is written to the underlying store.
            await cache.InvalidateAll();
            await cache.Flush();
        }

        public async Task Clear(StorageType storageType, string key)
        {
            var cache = GetBlobCache(storageType);
            await cache.Invalidate(key);
            await cache.Flush();
        }

        public void Initialize(string applicationName)
        {
            BlobCache.ApplicationName = applicationName;
            Registrations.Start(applicationName);
            BlobCache.EnsureInitialized();
        }

        public async Task Save(StorageType storageType, string key, object value, DateTimeOffset? absoluteExpiration = null)
        {
            var cache = GetBlobCache(storageType);
            // A null absoluteExpiration stores the object with no expiry.
            await cache.InsertObject(key, value, absoluteExpiration);
        }

        private IBlobCache GetBlobCache(StorageType storageType)
        {
            // Any value other than the four mapped storage types throws
            // ArgumentOutOfRangeException.
            return storageType switch
            {
                StorageType.InMemory => BlobCache.InMemory,
                StorageType.LocalMachine => BlobCache.LocalMachine,
                StorageType.Secure => BlobCache.Secure,
                StorageType.UserAccount => BlobCache.UserAccount,
                _ => throw new ArgumentOutOfRangeException("Storage type not allowed"),
            };
        }

        public void ShutDown()
        {
            // Blocks the calling thread until Akavache has shut down its caches.
            BlobCache.Shutdown().GetAwaiter().GetResult();
        }
        #endregion
    }

    #region LinkerPreserves
    [Preserve]
    public static class LinkerPreserve
    {
        static LinkerPreserve()
        {
            throw new Exception($"{typeof(global::Akavache.Sqlite3.SQLitePersistentBlobCache).FullName}");
        }
    }

    public class PreserveAttribute : System.Attribute
    {
    }
    #endregion
}
