// Stands in for Akavache (packages akavache and akavache.core): the static BlobCache with its four
// caches and Registrations.Start. LocalMachine, UserAccount and Secure keep their values in JSON files
// under LocalApplicationData/<ApplicationName>/BlobCache, so they survive a restart; InMemory does not.
// Secure is stored like the others here, without encryption.
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Akavache.Sqlite3;

namespace Akavache
{
    public static class BlobCache
    {
        private static readonly object _gate = new object();
        private static IBlobCache _inMemory;
        private static SQLitePersistentBlobCache _localMachine;
        private static SQLitePersistentBlobCache _userAccount;
        private static SQLitePersistentBlobCache _secure;

        /// <summary>
        /// Names the folder the persistent caches live in; set it before a cache is first used.
        /// </summary>
        public static string ApplicationName { get; set; } = Assembly.GetEntryAssembly()?.GetName().Name ?? "Akavache";

        public static IBlobCache InMemory
        {
            get
            {
                lock (_gate)
                {
                    return _inMemory ??= new InMemoryBlobCache();
                }
            }
        }

        public static IBlobCache LocalMachine => Open(ref _localMachine, "blobs.json");

        public static IBlobCache UserAccount => Open(ref _userAccount, "userblobs.json");

        public static IBlobCache Secure => Open(ref _secure, "secret.json");

        /// <summary>
        /// Nothing needs setting up ahead: each cache opens its file on first use.
        /// </summary>
        public static void EnsureInitialized()
        {
        }

        /// <summary>
        /// Closes the persistent caches (each change is already on disk); the next use opens them again.
        /// </summary>
        public static Task Shutdown()
        {
            lock (_gate)
            {
                _localMachine = _userAccount = _secure = null;
            }

            return Task.CompletedTask;
        }

        private static IBlobCache Open(ref SQLitePersistentBlobCache cache, string fileName)
        {
            lock (_gate)
            {
                if (cache == null)
                {
                    string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), ApplicationName, "BlobCache");
                    cache = new SQLitePersistentBlobCache(Path.Combine(folder, fileName));
                }

                return cache;
            }
        }
    }

    public static class Registrations
    {
        public static void Start(string applicationName)
        {
            BlobCache.ApplicationName = applicationName;
        }
    }
}
