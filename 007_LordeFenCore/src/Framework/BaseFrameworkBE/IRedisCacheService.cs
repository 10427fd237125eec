/*
 * Cache contract offering synchronous and async get, set and remove by string key. It also has a
 * get-or-add that takes an async factory and a lifetime in minutes.
 */
using System;
using System.Threading.Tasks;

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public interface IRedisCacheService
    {
        T Get<T>(string key);
        T Set<T>(string key, T value, double expireMinutes);
        void Remove(string key);
        Task<T> GetAsync<T>(string key) where T : class;
        Task SetAsync<T>(string key, T value, double expireMinutes) where T : class;
        Task RemoveAsync(string key);
        Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> value, double expireMinutes) where T : class;
    }
}
