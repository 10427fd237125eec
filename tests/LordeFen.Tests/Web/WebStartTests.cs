/*
 * Starts the web program in-process and checks, through HTTP clients and one raw WebSocket, what
 * it does for anonymous and signed-in callers: the login redirect, the login's database error,
 * host, input and script filtering, the sign-on redirect, the chat hub and the two-factor
 * redirect. WebStartFactory finds the program's source folder, sets the process's working
 * directory and file-watcher mode before any host is built, and pins the content root. Its
 * SignedIn program is built once per factory from the same configuration plus a session store that
 * picks each request's session by header. The test class shares one factory across all its tests.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.WebSockets;
using System.Text;
using System.Text.RegularExpressions;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Session;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace LordeFen.Tests.Web
{
    /// <summary>
    /// Starts the web program in-process from its content root, where Program reads
    /// appsettings.json from the current directory.
    /// </summary>
    public class WebStartFactory : WebApplicationFactory<LordeFen.Web.Startup>
    {
        /// <summary>
        /// The static initializer runs once, on first use of the type, so every factory and
        /// SiteScriptTests (for site.js) resolve the same folder.
        /// </summary>
        public static readonly string ContentRoot = FindContentRoot();

        public WebStartFactory()
        {
            // Each test program watches its files; polling keeps the many programs of a run within the machine's inotify limit.
            Environment.SetEnvironmentVariable("DOTNET_USE_POLLING_FILE_WATCHER", "true");
            // The working directory is process-wide; each factory sets it to the same path, so
            // factories built in the same run agree.
            Directory.SetCurrentDirectory(ContentRoot);
        }

        private static string FindContentRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            // Climbs from the test's output folder one parent at a time until a folder holds
            // 006_LordeFenWeb/src/appsettings.json.
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "006_LordeFenWeb", "src", "appsettings.json")))
                dir = dir.Parent;
            // With no such ancestor, dir is null here and the type's initializer throws, so no
            // factory can be built.
            return Path.Combine(dir!.FullName, "006_LordeFenWeb", "src");
        }

        /// <summary>
        /// Filled on the first read of SignedIn and kept, so every signed-in client of this factory
        /// reaches one server and one session lookup.
        /// </summary>
        private WebApplicationFactory<LordeFen.Web.Startup>? signedIn;

        /// <summary>The program that the signed-in clients of this factory share (see <see cref="SignedInSessionStore.Client"/>).</summary>
        internal WebApplicationFactory<LordeFen.Web.Startup> SignedIn =>
            signedIn ??= WithWebHostBuilder(b => b.ConfigureTestServices(s => s.AddSingleton<ISessionStore, SignedInSessionStore.ByClient>()));

        /// <summary>
        /// Without this the host would use its default content root, and views and wwwroot would be
        /// looked up relative to the test output.
        /// </summary>
        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseContentRoot(ContentRoot);
        }
    }

    public class WebStartTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public WebStartTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        [Fact]
        public async Task Root_leads_to_the_login_screen_in_its_layout()
        {
            // This client follows redirects, so the response and its RequestMessage describe the
            // page where the redirects ended.
            var client = factory.CreateClient();

            var response = await client.GetAsync("/");
            var html = await response.Content.ReadAsStringAsync();

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("/Pages/Baseframework/Security/Login", response.RequestMessage!.RequestUri!.AbsolutePath);
            Assert.Contains("<title>Login</title>", html);
            Assert.Contains("class=\"main-content\"", html);
            Assert.Contains("name=\"UserName\"", html);
        }

        [Fact]
        public async Task Login_without_a_database_shows_the_sql_client_message()
        {
            var client = factory.CreateClient();
            var page = await (await client.GetAsync("/Pages/BaseFramework/Security/Login")).Content.ReadAsStringAsync();
            // The antiforgery token is taken from the rendered form; the same client carries the
            // matching cookie, so the post gets past the token check and reaches the login itself.
            var token = Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;

            var response = await client.PostAsync("/Pages/BaseFramework/Security/Login", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__RequestVerificationToken"] = token,
                ["DefaultOrgId"] = "1",
                ["UserName"] = "admin",
                ["UserPassword"] = Common.EncryptString("secret"),
                ["StoreLocationId"] = "1"
            }));
            var html = await response.Content.ReadAsStringAsync();

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // With no database the login's SqlClient call fails and its message, which names SQL
            // Server, is shown in the error label.
            Assert.Matches("id=\"lblError\"[^>]*>[^<]*SQL Server", html);
        }

        [Theory]
        [InlineData("http://localhost", false)]
        [InlineData("http://intruder.example", true)]
        public async Task Host_validation_refuses_hosts_not_allowed(string baseAddress, bool refused)
        {
            // The base address sets the Host header of each request; redirects are not followed,
            // so a 400 from host filtering is seen as is.
            var client = factory.CreateClient(new WebApplicationFactoryClientOptions { BaseAddress = new Uri(baseAddress), AllowAutoRedirect = false });

            var response = await client.GetAsync("/Pages/Common/Default");

            Assert.Equal(refused, response.StatusCode == HttpStatusCode.BadRequest);
        }

        [Theory]
        [InlineData("{\"Name\":\"text <b>bold</b>\"}", "HTML Tag are not allowed")]
        [InlineData("{\"Name\":\"=SUM(A1:A9)\"}", "Formula characters are not allowed")]
        [InlineData("{\"Name\":\"-SUM(A1:A9)\"}", "Formula characters are not allowed")]
        [InlineData("{\"Name\":\"[\\\"<b>bold</b>\\\",\\\"text <i>it</i>\\\"]\"}", "HTML Tag are not allowed")]
        [InlineData("{\"Name\":\"plain text\"}", null)]
        public async Task Input_validation_refuses_tags_and_formulas_in_json(string json, string reason)
        {
            var client = factory.CreateClient();

            // No controller serves this path; a refused body answers 400 with its reason, while a
            // clean body may answer any other status.
            var response = await client.PostAsync("/api/v1.0/Nothing/Here", new StringContent(json, Encoding.UTF8, "application/json"));
            var body = await response.Content.ReadAsStringAsync();

            if (reason == null)
                Assert.NotEqual(HttpStatusCode.BadRequest, response.StatusCode);
            else
            {
                Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
                Assert.Contains(reason, body);
            }
        }

        /// <summary>
        /// The script filter finds a tag of its list in the query whatever its letter case, also on a request that
        /// names itself multipart (whose body alone goes unscanned).
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("multipart/form-data; boundary=b")]
        public async Task Xss_filter_refuses_a_listed_tag_in_the_query_in_any_case(string contentType)
        {
            var client = factory.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
            // The tag is sent in capitals and URL-escaped, so the filter has to decode the query
            // and compare without regard to case.
            var request = new HttpRequestMessage(HttpMethod.Get, "/Pages/Common/Default?note=" + Uri.EscapeDataString("<HTML>"));
            if (contentType != null)
                request.Content = new StringContent("") { Headers = { ContentType = MediaTypeHeaderValue.Parse(contentType) } };

            var response = await client.SendAsync(request);

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            // The filter's name in the body shows the 400 came from it and not from some other
            // check.
            Assert.Contains("AntiXssMiddleware", await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// The single sign-on entry without a token sends to the login page at the whole host, with a redirect the
        /// browser does not keep.
        /// </summary>
        [Fact]
        public async Task Sign_on_entry_without_a_token_redirects_to_the_login_at_the_whole_host()
        {
            var client = factory.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

            var response = await client.GetAsync("/Default/Index");

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            // The Location is an absolute URL on the test host, not a path relative to /Default.
            Assert.Equal("http://localhost/Pages/Baseframework/Security/Login", response.Headers.Location!.ToString());
        }

        /// <summary>
        /// A client of the chat hub (/chatHub, over a WebSocket) that invokes SendNotification, which the program's export
        /// jobs call to push a message as "Admin", is told the hub has no such method: the hub runs nothing for it.
        /// </summary>
        [Fact]
        public async Task Chat_hub_client_cannot_send_a_notification_as_the_administrator()
        {
            // Creating a client starts the program, so its test server exists before a WebSocket
            // client is taken from it.
            factory.CreateClient();
            using var socket = await factory.Server.CreateWebSocketClient().ConnectAsync(new Uri(factory.Server.BaseAddress, "chatHub"), CancellationToken.None);
            // The first message is the SignalR JSON handshake, the second an invocation (type 1)
            // with id 1; the JSON protocol ends each message with the 0x1E record separator.
            foreach (string message in new[] { "{\"protocol\":\"json\",\"version\":1}", "{\"type\":1,\"invocationId\":\"1\",\"target\":\"SendNotification\",\"arguments\":[\"5\",\"Your latest export is available\"]}" })
                await socket.SendAsync(Encoding.UTF8.GetBytes(message + "\u001e"), WebSocketMessageType.Text, true, CancellationToken.None);

            string received = "";
            var buffer = new byte[4096];
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(60));
            // Frames can arrive in pieces, so text is appended until a completion (type 3) or
            // close (type 7) shows up; the 60-second token ends the wait with an exception if
            // neither comes.
            while (!received.Contains("\"type\":3") && !received.Contains("\"type\":7"))
                received += Encoding.UTF8.GetString(buffer, 0, (await socket.ReceiveAsync(buffer, timeout.Token)).Count);

            Assert.Contains("\"invocationId\":\"1\"", received);
            Assert.Contains("Method does not exist", received);
        }

        /// <summary>
        /// An employee whose second factor is still due is sent on from the default page with a redirect the
        /// browser does not keep, so the page decides again once the factor is done.
        /// </summary>
        [Fact]
        public async Task Default_page_sends_to_the_second_factor_with_a_redirect_the_browser_does_not_keep()
        {
            var store = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 5, StoreLocationId = 1, LocationId = 1, DisplayTitle = "Employee", UserSourceTypeId = (int)UserSourceType.Employee });
            // Overrides the true that the store's constructor writes, leaving the second factor
            // still due.
            store.Session.SetObject("Security_TwoFactorAuthenticated", false);
            // Enables two-factor by email and keeps it on for sign-on users, so the default page
            // has to send this employee on.
            store.Session.SetObject("Configuration_ConfigurationItemList", new Dictionary<string, string>
            {
                ["Security.IsEnableTwoFactorAuthentication"] = "true",
                ["Security.InactiveMultiFactorForSsoUser"] = "false",
                ["Security.SetTwoFactorAuthenticationValue"] = "Email"
            });

            // Client does not follow redirects by default, so the redirect itself is the response.
            var response = await store.Client(factory).GetAsync("/Pages/Common/Default");

            // A plain 302 Found, not a permanent redirect that a browser could cache.
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.EndsWith("/Pages/Baseframework/Security/TwoFactorAuthentication/Authorize", response.Headers.Location!.ToString());
        }
    }
}
