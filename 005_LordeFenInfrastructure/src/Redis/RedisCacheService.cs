/*
 * Stores values in an IDistributedCache as Newtonsoft JSON strings with an absolute expiry given
 * in minutes, and deserializes them on read. Sync and async pairs cover get, set and remove.
 * GetOrAddAsync reads and, on a miss, runs a factory and caches its result. The readers and
 * GetOrAddAsync use loop-serializing, reference-preserving settings. Set and SetAsync write with
 * default settings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Distributed;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Infrastructure.Redis
{
    public class RedisCacheService : IRedisCacheService
    {
        private readonly IDistributedCache _cache;

        public RedisCacheService(IDistributedCache cache)
        {
            _cache = cache;
        }

        public T? Get<T>(string key)
        {
            var cachedResponse = _cache.GetString(key);
            // A missing key returns default(T), such as null or 0. A caller cannot tell that apart
            // from a stored default value.
            return cachedResponse != null ? JsonConvert.DeserializeObject<T>(cachedResponse, new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                PreserveReferencesHandling = PreserveReferencesHandling.Objects
            })
            : default(T);
        }

        /// <summary>
        /// Default Newtonsoft settings are used here, so an object graph with a reference loop
        /// throws. GetOrAddAsync instead writes such graphs with $id/$ref metadata.
        /// </summary>
        public T? Set<T>(string key, T value, double expireMinutes)
        {
            var options = new DistributedCacheEntryOptions()
                .SetAbsoluteExpiration(TimeSpan.FromMinutes(expireMinutes));

            _cache.SetString(key, JsonConvert.SerializeObject(value), options);

            // The caller's own object is returned, not a copy read back from the cache.
            return value;
        }

        public void Remove(string key)
        {
            _cache.Remove(key);
        }

        public async Task<T?> GetAsync<T>(string key) where T : class
        {
            var cachedResponse = await _cache.GetStringAsync(key, default);
            return cachedResponse != null ? JsonConvert.DeserializeObject<T>(cachedResponse, new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                PreserveReferencesHandling = PreserveReferencesHandling.Objects
            })
            : null;
        }

        public async Task SetAsync<T>(string key, T? value, double expireMinutes) where T : class
        {
            // A null value is stored as the JSON text "null". GetAsync turns it back into null, so
            // a cached null looks the same as a miss.
            var stringifiedValue = JsonConvert.SerializeObject(value);

            var options = new DistributedCacheEntryOptions()
                .SetAbsoluteExpiration(TimeSpan.FromMinutes(expireMinutes));

            await _cache.SetStringAsync(key, stringifiedValue, options, default);
        }

        public async Task RemoveAsync(string key)
        {
            await _cache.RemoveAsync(key, default);
        }

        public async Task<T?> GetOrAddAsync<T>(string key, Func<Task<T?>> value, double expireMinutes) where T : class
        {
            var cachedResponse = await _cache.GetStringAsync(key, default);
            // On a hit the factory is not invoked at all.
            if (cachedResponse != null)
                return JsonConvert.DeserializeObject<T>(cachedResponse, new JsonSerializerSettings
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                    PreserveReferencesHandling = PreserveReferencesHandling.Objects
                });

            else
            {
                // No lock is taken. Callers that miss at the same moment each run the factory, and
                // the last write stays in the cache.
                var taskResponse = await value();

                // These are the same settings the readers use, so any $id/$ref metadata written
                // here is resolved when the entry is read back.
                var data = JsonConvert.SerializeObject(taskResponse, Formatting.Indented, new JsonSerializerSettings
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                    PreserveReferencesHandling = PreserveReferencesHandling.Objects
                });

                var options = new DistributedCacheEntryOptions().SetAbsoluteExpiration(TimeSpan.FromMinutes(expireMinutes));

                await _cache.SetStringAsync(key, data, options, default);

                // The first caller gets the factory's own instance. Later callers get deserialized
                // copies until the entry expires.
                return taskResponse;
            }
        }

    }
}
