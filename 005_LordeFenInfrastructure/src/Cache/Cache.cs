/*
 * Routes cache reads and removals to one of two ICacheService back ends, chosen on each call from
 * settings read once in the constructor. RedisCache is used when RedisCache:AllowRedis is true and
 * LazyCache otherwise. Every entry gets the RedisCache:CacheTimeOut value as its expiry in
 * minutes.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Infrastructure.Cache
{
    public class Cache
        : ICache
    {

        private readonly IDistributedCache _cache;
        public IConfiguration _configuration { get; }
        private readonly bool _allowRedis;
        private readonly double _expireMinutes;
        public Cache(IDistributedCache cache, IConfiguration configuration)
        {
            this._cache = cache;
            this._configuration = configuration;
            _allowRedis = Convert.ToBoolean(_configuration["RedisCache:AllowRedis"]);
            _expireMinutes = Convert.ToDouble(_configuration["RedisCache:CacheTimeOut"]);
        }


        /// <summary>
        /// Each read builds a new CacheFactory, so every call below gets a fresh back-end instance
        /// from it.
        /// </summary>
        CacheFactory cacheFactoryObj
        {
            get
            {
                return new CacheFactory(_cache);
            }
        }
        /// <summary>
        /// Returns the cached value for key, or runs value, caches its result and returns it.
        /// </summary>
        public async Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> value) where T : class
        {
            ICacheService cache;
            if (_allowRedis)
            {
                cache = cacheFactoryObj.Get("REDIS");
            }
            else 
            {
                cache = cacheFactoryObj.Get("LAZY");
            }
            return await cache.GetOrAddAsync(key, value, _expireMinutes);
        }

        public void Remove(string key)
        {
            ICacheService cache;
            if (_allowRedis)
            {
                cache = cacheFactoryObj.Get("REDIS");
            }
            else
            {
                cache = cacheFactoryObj.Get("LAZY");
            }
            cache.Remove(key);
        }
    }
}
