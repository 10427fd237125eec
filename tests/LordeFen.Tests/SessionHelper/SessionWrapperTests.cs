/*
 * Checks the static SessionWrapper against an in-memory session. Typed objects come back by key, a
 * missing key gives null, and per-page data is kept for only a limited number of pages, with the
 * oldest page dropped first.
 */
using LordeFen.Tests.Web;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace LordeFen.Tests.SessionHelper
{
    public class SessionWrapperTests
    {
        private static void NewSession()
        {
            DefaultHttpContext context = new DefaultHttpContext { Session = new MemorySession() };
            // The SecuritySession is not kept, but the SessionWrapper calls that follow rely on it
            // being built over this context, so each test calls NewSession first.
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
            // Pages B to L add eleven more pages, twelve in all, which pushes page A out.
            for (char page = 'B'; page <= 'L'; page++)
                SessionWrapper.StoreForThisPage("page" + page + " 1", "grid", "x");
            Assert.Null(SessionWrapper.RetrieveForThisPage("pageA 9", "grid"));
            // The value was stored under "pageL 1" but is read back as "pageL 2", so a page is
            // matched by the text before the space.
            Assert.Equal("x", SessionWrapper.RetrieveForThisPage<string>("pageL 2", "grid"));
        }
    }
}
