/*
 * Implements ISession over a dictionary so the session helpers can run without a host. Commit and
 * load do nothing, and the id is fixed.
 */
using Microsoft.AspNetCore.Http;

namespace LordeFen.Tests.Web
{
    /// <summary>A session held in memory, for the tests that sign a user in without the host.</summary>
    internal class MemorySession : ISession
    {
        private readonly Dictionary<string, byte[]> store = new Dictionary<string, byte[]>();
        public bool IsAvailable => true;
        public string Id => "test";
        /// <summary>
        /// Returns a copy of the keys, so a caller may remove entries while looping over it.
        /// </summary>
        public IEnumerable<string> Keys => store.Keys.ToList();
        public void Clear() => store.Clear();
        public Task CommitAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;
        public Task LoadAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;
        public void Remove(string key) => store.Remove(key);
        /// <summary>
        /// Replaces any value already held under the key.
        /// </summary>
        public void Set(string key, byte[] value) => store[key] = value;
        public bool TryGetValue(string key, out byte[] value) => store.TryGetValue(key, out value);
    }
}
