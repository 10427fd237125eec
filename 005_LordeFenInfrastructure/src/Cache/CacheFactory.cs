/*
 * Maps a back-end name to a newly built ICacheService on each call, passing the injected
 * IDistributedCache only to RedisCache.
 */
using Microsoft.Extensions.Caching.Distributed;

namespace LordeFen.Infrastructure.Cache
{
    public class CacheFactory
    {
        private readonly IDistributedCache _cache;

        public CacheFactory(IDistributedCache cache)
        {
            _cache = cache;
        }
        /// <summary>
        /// Any other string, including null, falls to default and yields LazyCache.
        /// </summary>
        public Core.Framework.BaseFrameworkBE.ICacheService Get(string type)
        {
            switch (type)
            {
                case "LAZY":
                    return new LazyCache();
                case "REDIS":
                    return new RedisCache(_cache);
                default:
                    return new LazyCache();
            }
        }
    }
}
