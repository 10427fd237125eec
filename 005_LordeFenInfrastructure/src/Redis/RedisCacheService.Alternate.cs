/*
 * Stores values as JSON strings in a distributed cache, and each entry expires a fixed number of
 * minutes after it is written, whatever reads happen. Reads deserialize with reference loops
 * ignored and object references preserved, and a missing key yields default or null. GetOrAddAsync
 * reads through the cache: it returns the cached value if there is one, otherwise it runs the
 * supplied factory, caches the factory's JSON and returns the result.
 */
using Newtonsoft.Json;
using Microsoft.Extensions.Caching.Distributed;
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

        /// <summary>
        /// A miss returns default(T), so for a value type such as int a miss and a stored 0 look
        /// the same.
        /// </summary>
        public T Get<T>(string key)
        {
#pragma warning disable CS8603 // Possible null reference return.
            var serializedData = _cache.GetString(key);
            if (serializedData != null)
            {
                return JsonConvert.DeserializeObject<T>(serializedData, new JsonSerializerSettings()
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    PreserveReferencesHandling = PreserveReferencesHandling.Objects
                });
            }
#pragma warning restore CS8603 // Possible null reference return.
            return default;


        }
        /// <summary>
        /// expireMinutes becomes an absolute lifetime, so 30 removes the entry 30 minutes after
        /// this call. Serialization here uses default settings, unlike GetOrAddAsync, so a
        /// self-referencing graph makes Json.NET throw rather than skip the loop. The same value is
        /// returned to the caller.
        /// </summary>
        public T Set<T>(string key, T value, double expireMinutes)
        {
            DistributedCacheEntryOptions options = new DistributedCacheEntryOptions()
            {
                AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(expireMinutes)
            };

            _cache.SetString(key, JsonConvert.SerializeObject(value), options);
            return value;
        }
        public void Remove(string key)
        {
            _cache.Remove(key);
        }

        public async Task<T> GetAsync<T>(string key) where T : class
        {
            string? serializedData = await _cache.GetStringAsync(key);
            if (serializedData != null)
            {
                return JsonConvert.DeserializeObject<T>(serializedData, new JsonSerializerSettings()
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    PreserveReferencesHandling = PreserveReferencesHandling.Objects
                });
            }
#pragma warning disable CS8603 // Possible null reference return.
            return null;
#pragma warning restore CS8603 // Possible null reference return.
        }
        public async Task SetAsync<T>(string key, T value, double expireMinutes) where T : class
        {
            var json = JsonConvert.SerializeObject(value);
            DistributedCacheEntryOptions? options = new DistributedCacheEntryOptions()
            {
                AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(expireMinutes)
            };

            await _cache.SetStringAsync(key, json, options);
        }
        public async Task RemoveAsync(string key)
        {
            await _cache.RemoveAsync(key);
        }

        /// <summary>
        /// No lock spans the read and the write, so concurrent callers that all miss each run the
        /// factory, and the last write is the one that stays.
        /// </summary>
        public async Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> value, double expireMinutes) where T : class
        {
            string? serializedData = await _cache.GetStringAsync(key);

            if (serializedData != null)
            {
                return JsonConvert.DeserializeObject<T>(serializedData, new JsonSerializerSettings()
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    PreserveReferencesHandling = PreserveReferencesHandling.Objects
                });
            }
            // The caller gets the factory's own object, not a copy round-tripped through JSON. The
            // cached text is indented and carries reference metadata, which the deserializer
            // settings above read back.
            T taskResponse = await value.Invoke();
            string temp = JsonConvert.SerializeObject(taskResponse, Formatting.Indented, new JsonSerializerSettings()
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                PreserveReferencesHandling = PreserveReferencesHandling.Objects
            });
            DistributedCacheEntryOptions? options = new DistributedCacheEntryOptions()
            {
                AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(expireMinutes)
            };

            await _cache.SetStringAsync(key, temp, options);

            return taskResponse;
        }

    }
}
