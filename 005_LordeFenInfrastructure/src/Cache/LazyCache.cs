/*
 * Wraps the LazyCache library's CachingService behind ICacheService. Each instance holds its own
 * IAppCache field, and entries get an absolute expiry computed from the caller's minute count.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using LazyCache;

namespace LordeFen.Infrastructure.Cache
{
    public class LazyCache : ICacheService
    {
        private readonly global::LazyCache.IAppCache cache = new CachingService();
        public async Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> value, double expireMinutes) where T : class
        {
            // The entry expires expireMinutes after it is added.
            return await (cache.GetOrAddAsync(key, value, DateTimeOffset.Now.AddMinutes(expireMinutes)));
        }
        /// <summary>
        /// Evicts key from this instance's IAppCache.
        /// </summary>
        public void Remove(string key)
        {
            cache.Remove(key);
        }

    }
}
