// Stands in for Akavache (akavache.core): IBlobCache and the JSON extension methods the app calls
// (GetObject, InsertObject). Values are kept as JSON text (Newtonsoft.Json).
using System;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;

namespace Akavache
{
    public interface IBlobCache
    {
        /// <summary>
        /// Stores the JSON text under the key; a null expiration keeps it until invalidated.
        /// </summary>
        IObservable<Unit> Insert(string key, string json, DateTimeOffset? absoluteExpiration = null);

        /// <summary>
        /// Yields the JSON text, or fails with KeyNotFoundException when the key is missing or expired.
        /// </summary>
        IObservable<string> Get(string key);

        IObservable<Unit> Invalidate(string key);

        IObservable<Unit> InvalidateAll();

        IObservable<Unit> Flush();
    }

    public static class JsonSerializationMixin
    {
        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            return blobCache.Insert(key, JsonConvert.SerializeObject(value), absoluteExpiration);
        }

        public static IObservable<T> GetObject<T>(this IBlobCache blobCache, string key)
        {
            return blobCache.Get(key).Select(json => JsonConvert.DeserializeObject<T>(json));
        }
    }
}
