/*
 * Checks expiry and error flow for the in-memory and distributed cache wrappers, with expiry given
 * in minutes. Store gives each test its own MemoryDistributedCache, so entries cannot pass from
 * one test to another.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Cache;
using LordeFen.Infrastructure.Redis;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using Xunit;

namespace LordeFen.Tests.Infrastructure
{
    public class CacheTests
    {
        private static MemoryDistributedCache Store() => new MemoryDistributedCache(Options.Create(new MemoryDistributedCacheOptions()));

        [Fact]
        public async Task LazyCache_entry_expires_after_the_given_minutes()
        {
            // A fresh Guid key keeps an entry stored by another test under the same name from
            // answering the second call.
            string key = "CacheTests_" + Guid.NewGuid();
            // 0.001 minutes is 60 ms, so the 300 ms wait is well past expiry; getting "second"
            // back shows the first entry was gone.
            await new LordeFen.Infrastructure.Cache.LazyCache().GetOrAddAsync(key, () => Task.FromResult("first"), 0.001);
            await Task.Delay(300);

            Assert.Equal("second", await new LordeFen.Infrastructure.Cache.LazyCache().GetOrAddAsync(key, () => Task.FromResult("second"), 0.001));
        }

        [Fact]
        public async Task RedisCache_entry_expires_after_the_given_minutes()
        {
            var store = Store();
            await new RedisCache(store).GetOrAddAsync("list", () => Task.FromResult(new List<string> { "a" }), 0.001);
            await Task.Delay(300);

            // Reading the underlying store directly checks that the expiry was set on the
            // distributed entry itself.
            Assert.Null(store.GetString("list"));
        }

        [Fact]
        public async Task Loader_error_reaches_the_caller_as_thrown()
        {
            Func<Task<string>> loader = () => Task.FromException<string>(new InvalidOperationException("no data"));

            // The loader's own InvalidOperationException must come out of both Redis wrappers
            // unchanged.
            await Assert.ThrowsAsync<InvalidOperationException>(() => new RedisCache(Store()).GetOrAddAsync("k", loader, 1));
            await Assert.ThrowsAsync<InvalidOperationException>(() => new RedisCacheService(Store()).GetOrAddAsync("k", loader, 1));
        }
    }
}
