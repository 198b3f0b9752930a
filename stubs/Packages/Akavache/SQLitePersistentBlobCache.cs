// Stands in for Akavache.Sqlite3 (akavache.sqlite3): SQLitePersistentBlobCache, the cache kept on disk.
// This one keeps its entries in a JSON file rather than a SQLite database.
namespace Akavache.Sqlite3
{
    public class SQLitePersistentBlobCache : InMemoryBlobCache
    {
        public SQLitePersistentBlobCache(string databaseFile)
            : base(databaseFile)
        {
        }
    }
}
