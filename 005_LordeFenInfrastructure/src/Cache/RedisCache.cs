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
            // A cache hit returns a deserialized copy, not the original object instance.
            var cachedPayload = await _cache.GetStringAsync(key);
            if (cachedPayload != null)
            {
                // The serializer settings must match those used for writing, so that $id/$ref
                // references are rebuilt.
                return JsonConvert.DeserializeObject<T>(cachedPayload, new JsonSerializerSettings
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    PreserveReferencesHandling = PreserveReferencesHandling.Objects
                });
            }

            // Calling .Result blocks the thread until the loader finishes, and an exception from
            // the loader surfaces wrapped in an AggregateException.
            var taskResponse = value.Invoke().Result;
            var payload = JsonConvert.SerializeObject(taskResponse, Formatting.None, new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                PreserveReferencesHandling = PreserveReferencesHandling.Objects
            });
            // The options are left empty, so expireMinutes is not applied and no expiry is set on
            // the entry.
            var options = new DistributedCacheEntryOptions();
            await _cache.SetStringAsync(key, payload, options);

            return taskResponse;
        }
        public void Remove(string key)
        {
            _cache.Remove(key);
        }
    }
}
