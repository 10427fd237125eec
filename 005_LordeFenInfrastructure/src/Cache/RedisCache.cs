/*
 * Implements get-or-add over IDistributedCache by storing values as JSON strings. On a hit the
 * stored JSON is deserialized; on a miss the loader runs, and its result is serialized and stored
 * with an expiry. Both directions use the same settings with object reference preservation, so
 * reference ids written on store are resolved on read.
 */
using Microsoft.Extensions.Caching.Distributed;
using Newtonsoft.Json;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Infrastructure.Cache
{
    public class RedisCache : ICacheService
    {
        private readonly IDistributedCache _cache;

        public RedisCache(IDistributedCache cache)
        {
            _cache = cache;
        }
        public async Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> value, double expireMinutes) where T : class
        {
            var cachedPayload = await _cache.GetStringAsync(key);
            // A null string means the key is absent or has expired, and only then does the loader
            // run.
            if (cachedPayload != null)
            {
                return JsonConvert.DeserializeObject<T>(cachedPayload, new JsonSerializerSettings
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    PreserveReferencesHandling = PreserveReferencesHandling.Objects
                });
            }

            // Awaiting the loader keeps the thread free, and an exception from the loader
            // surfaces as thrown.
            var taskResponse = await value.Invoke();
            // SerializeObject of a null loader result produces the text "null". That text is
            // stored, and a later read deserializes it back to null, so null results are cached
            // too.
            var payload = JsonConvert.SerializeObject(taskResponse, Formatting.None, new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                PreserveReferencesHandling = PreserveReferencesHandling.Objects
            });
            // expireMinutes is applied as an expiry relative to now on the entry.
            var options = new DistributedCacheEntryOptions
            {
                AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(expireMinutes)
            };
            // AbsoluteExpirationRelativeToNow must be positive. An expireMinutes of 0 or less
            // makes the options setter throw ArgumentOutOfRangeException before anything is
            // stored.
            await _cache.SetStringAsync(key, payload, options);

            // The caller gets the loader's own object, not a copy round-tripped through JSON.
            return taskResponse;
        }
        /// <summary>
        /// Removal is synchronous, unlike the get-or-add path.
        /// </summary>
        public void Remove(string key)
        {
            _cache.Remove(key);
        }
    }
}
