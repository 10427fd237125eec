/*
 * Cache contract in which a missing key's value comes from an async factory; Remove evicts one
 * key.
 */
using System;
using System.Threading.Tasks;

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public interface ICache
    {
        Task<T> GetOrAddAsync<T>(string key, Func<Task<T>> value) where T : class;

        void Remove(string key);
    }
}
