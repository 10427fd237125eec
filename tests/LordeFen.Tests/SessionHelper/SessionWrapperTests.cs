using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace LordeFen.Tests.SessionHelper
{
    public class SessionWrapperTests
    {
        private class MemorySession : ISession
        {
            private readonly Dictionary<string, byte[]> store = new Dictionary<string, byte[]>();
            public bool IsAvailable => true;
            public string Id => "test";
            public IEnumerable<string> Keys => store.Keys.ToList();
            public void Clear() => store.Clear();
            public Task CommitAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;
            public Task LoadAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;
            public void Remove(string key) => store.Remove(key);
            public void Set(string key, byte[] value) => store[key] = value;
            public bool TryGetValue(string key, out byte[] value) => store.TryGetValue(key, out value);
        }

        private static void NewSession()
        {
            DefaultHttpContext context = new DefaultHttpContext { Session = new MemorySession() };
            new SecuritySession(new HttpContextAccessor { HttpContext = context });
        }

        [Fact]
        public void Objects_stored_in_the_session_come_back_by_key()
        {
            NewSession();
            SessionWrapper.SetInSession("Ids", new List<int> { 1, 2 });
            Assert.Equal(new List<int> { 1, 2 }, SessionWrapper.GetFromSession_Obj<List<int>>("Ids"));
            Assert.Null(SessionWrapper.GetFromSession_Obj<List<int>>("Missing"));
        }

        [Fact]
        public void Page_data_is_dropped_for_the_oldest_page_past_the_page_limit()
        {
            NewSession();
            SessionWrapper.StoreForThisPage("pageA 1", "grid", "first");
            for (char page = 'B'; page <= 'L'; page++)
                SessionWrapper.StoreForThisPage("page" + page + " 1", "grid", "x");
            Assert.Null(SessionWrapper.RetrieveForThisPage("pageA 9", "grid"));
            Assert.Equal("x", SessionWrapper.RetrieveForThisPage<string>("pageL 2", "grid"));
        }
    }
}
