/*
 * Cache contract like ICache, but each get-or-add call also takes a lifetime in minutes.
 */
using System;
using System.Threading.Tasks;

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public interface ICacheService
    {
        Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> value, double expireMinutes) where T : class;

        void Remove(string key);
    }
}
