// Stands in for Akavache (akavache.core): InMemoryBlobCache, the store behind BlobCache.InMemory and,
// given a file, behind the persistent caches too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;

namespace Akavache
{
    public class InMemoryBlobCache : IBlobCache
    {
        private readonly object _gate = new object();
        private readonly string _path;
        private readonly Dictionary<string, Entry> _entries;

        public InMemoryBlobCache()
            : this(null)
        {
        }

        /// <summary>
        /// With a path, the entries are read from that JSON file and written back on each change.
        /// </summary>
        protected InMemoryBlobCache(string path)
        {
            _path = path;
            _entries = path != null && File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(path)) ?? new Dictionary<string, Entry>()
                : new Dictionary<string, Entry>();
        }

        public IObservable<Unit> Insert(string key, string json, DateTimeOffset? absoluteExpiration = null)
        {
            lock (_gate)
            {
                _entries[key] = new Entry { Value = json, Expires = absoluteExpiration };
                Save();
            }

            return Observable.Return(Unit.Default);
        }

        public IObservable<string> Get(string key)
        {
            lock (_gate)
            {
                if (_entries.TryGetValue(key, out var entry))
                {
                    if (entry.Expires == null || entry.Expires > DateTimeOffset.Now)
                    {
                        return Observable.Return(entry.Value);
                    }

                    _entries.Remove(key);
                    Save();
                }
            }

            return Observable.Throw<string>(new KeyNotFoundException($"The given key '{key}' was not present in the cache."));
        }

        public IObservable<Unit> Invalidate(string key)
        {
            lock (_gate)
            {
                if (_entries.Remove(key))
                {
                    Save();
                }
            }

            return Observable.Return(Unit.Default);
        }

        public IObservable<Unit> InvalidateAll()
        {
            lock (_gate)
            {
                _entries.Clear();
                Save();
            }

            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Every change is already written when it is made, so nothing is pending here.
        /// </summary>
        public IObservable<Unit> Flush()
        {
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Writes the entries to the file (through a temporary file, so a crash leaves the old one).
        /// </summary>
        private void Save()
        {
            if (_path == null)
            {
                return;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            string temporary = _path + ".tmp";
            File.WriteAllText(temporary, JsonConvert.SerializeObject(_entries, Formatting.Indented));
            File.Move(temporary, _path, true);
        }

        private class Entry
        {
            public string Value { get; set; }

            public DateTimeOffset? Expires { get; set; }
        }
    }
}
