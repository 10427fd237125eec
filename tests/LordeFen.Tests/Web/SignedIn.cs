using System.Collections.Concurrent;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Web.Middleware;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Session;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Xunit;

namespace LordeFen.Tests.Web
{
    /// <summary>
    /// Hands every request of the program one session, signed in as the login leaves it (SessionID, the user's
    /// profile, two-factor done), for the tests that open screens and call the API as a signed-in user.
    /// </summary>
    internal sealed class SignedInSessionStore : ISessionStore
    {
        public MemorySession Session { get; } = new MemorySession();

        public SignedInSessionStore(LoggedInUser user)
        {
            Session.SetString("SessionID", user.SessionId ?? "test");
            Session.SetObject("Security_UserProfile", user);
            Session.SetObject("Security_TwoFactorAuthenticated", true);
        }

        /// <summary>
        /// Signed in as user 5 of organisation 1, who may open each given screen (its task) but holds only the read
        /// right there, so a save, create or delete posted anyway has to be refused by the screen.
        /// </summary>
        public static SignedInSessionStore WithReadRightOnly(params (int Screen, int Task)[] screens)
        {
            var store = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 5, StoreLocationId = 1, LocationId = 1 });
            store.Session.SetObject("Security_ScreenListData", screens.Select(s => new Screen { ScreenId = s.Screen, TaskId = s.Task }).ToList());
            store.Session.SetObject("Security_TaskPermissionsByUserId", screens.Select(s => new Permissions { TaskID = s.Task, OrgId = 1, UserId = 5, Read = true }).ToList());
            return store;
        }

        public ISession Create(string sessionKey, TimeSpan idleTimeout, TimeSpan ioTimeout, Func<bool> tryEstablishSession, bool isNewSessionKey) => Session;

        private const string StoreHeader = "X-Test-Session-Store";
        private static readonly ConcurrentDictionary<string, SignedInSessionStore> Stores = new();
        private readonly string id = Guid.NewGuid().ToString("N");

        /// <summary>
        /// A client of the program whose requests all run in this signed-in session. The clients of one factory share one
        /// program, which finds each request's session by the header the client sends.
        /// </summary>
        public HttpClient Client(WebStartFactory factory, bool followRedirects = false)
        {
            Stores[id] = this;
            var client = factory.SignedIn.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = followRedirects });
            client.DefaultRequestHeaders.Add(StoreHeader, id);
            return client;
        }

        /// <summary>The session store of the signed-in program: a request runs in the session of the client that sent it.</summary>
        internal sealed class ByClient : ISessionStore
        {
            private readonly IHttpContextAccessor accessor;

            public ByClient(IHttpContextAccessor accessor) => this.accessor = accessor;

            public ISession Create(string sessionKey, TimeSpan idleTimeout, TimeSpan ioTimeout, Func<bool> tryEstablishSession, bool isNewSessionKey) =>
                Stores[accessor.HttpContext!.Request.Headers[StoreHeader].ToString()].Session;
        }

        /// <summary>
        /// A caller of the API as the signed-in user 2 of organisation 1 (role 2, its login token and the headers the screens send),
        /// with the given configuration settings in the session: posts encrypted JSON to <c>api/v1.0/&lt;path&gt;</c> and answers the reply's fields.
        /// </summary>
        public static Func<string, string, Task<Dictionary<string, object>>> Api(WebStartFactory factory, Dictionary<string, string> configuration)
        {
            string role = IdHelper.GetIntIdForOrg(1, 2).ToString();
            string token = new TokenGeneration(factory.Services.GetRequiredService<IOptions<LordeFen.Portal.Portal.Entity.TokenManagement>>())
                .GetLoginToken("2", "admin", "1", "1", role);
            var store = new SignedInSessionStore(new LoggedInUser { OrgId = 1, LocationId = 1, UserId = 2, StoreLocationId = 1 });
            store.Session.SetObject("Configuration_ConfigurationItemList", configuration);
            var client = store.Client(factory);
            return async (path, json) =>
            {
                var request = new HttpRequestMessage(HttpMethod.Post, "/api/v1.0/" + path)
                {
                    Content = new StringContent(JsonConvert.SerializeObject(Common.EncryptAPIData_unicode(json)), Encoding.UTF8, "application/json")
                };
                foreach (var (name, value) in new[] { ("AuthenticationKey", "YOUR_AUTHENTICATION_KEY"), ("OrgId", "1"), ("UserId", "2"), ("StoreLocationId", "1"), ("LocationId", "1"),
                    ("RoleId", Common.EncryptAPIData_unicode(role)), ("Authorization", "Bearer " + token) })
                    request.Headers.Add(name, value);
                var response = await client.SendAsync(request);
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                return new Dictionary<string, object>(JsonConvert.DeserializeObject<Dictionary<string, object>>(await response.Content.ReadAsStringAsync()), StringComparer.OrdinalIgnoreCase);
            };
        }

        /// <summary>The named inputs of a rendered page (checkboxes aside) with their values, as a browser posts them.</summary>
        public static Dictionary<string, string> FormFields(string html) =>
            Regex.Matches(html, "<input(?=[^>]*\\bname=\"([^\"]+)\")(?![^>]*type=\"checkbox\")(?:(?=[^>]*\\bvalue=\"([^\"]*)\"))?[^>]*>")
                .GroupBy(m => m.Groups[1].Value).ToDictionary(g => g.Key, g => WebUtility.HtmlDecode(g.First().Groups[2].Value));
    }

    /// <summary>Collects what the program logs, to see which data-access class a job reached (no SQL Server here).</summary>
    internal sealed class ErrorSink : ILogEventSink
    {
        public List<LogEvent> Events { get; } = new();

        public void Emit(LogEvent logEvent) { lock (Events) Events.Add(logEvent); }

        public static ErrorSink Capture()
        {
            var sink = new ErrorSink();
            Log.Logger = new LoggerConfiguration().WriteTo.Sink(sink).CreateLogger();
            return sink;
        }

        /// <summary>True when an error was logged from within the named member.</summary>
        public bool Reached(string member) => Events.Any(e => e.Exception?.StackTrace?.Contains(member) == true);
    }
}
