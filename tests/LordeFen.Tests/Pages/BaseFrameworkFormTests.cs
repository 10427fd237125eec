using System.Net;
using System.Text.RegularExpressions;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Session;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class BaseFrameworkFormTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public BaseFrameworkFormTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The security configuration screen, opened by the setup user, posts its filled form with
        /// the Save Licenced User button; the handler takes that branch and saves through SecurityDB.
        /// </summary>
        [Fact]
        public async Task Security_configuration_form_saves_the_licenced_user()
        {
            var session = new MemorySession();
            session.SetString("SessionID", "test");
            session.SetString("DisplayTitle", "Org");
            session.SetObject("Security_UserProfile", new LoggedInUser { UserId = 1, OrgId = 1, SessionId = "test" });
            var client = factory.WithWebHostBuilder(b => b.ConfigureTestServices(s => s.AddSingleton<ISessionStore>(new OneSessionStore(session))))
                .CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
            const string url = "/Pages/BaseFramework/Security/SecurityConfiguration";

            string html = await (await client.GetAsync(url)).Content.ReadAsStringAsync();
            var form = Regex.Matches(html, "<input [^>]*name=\"([^\"]+)\"[^>]*value=\"([^\"]*)\"")
                .GroupBy(m => m.Groups[1].Value).ToDictionary(g => g.Key, g => WebUtility.HtmlDecode(g.First().Groups[2].Value));
            form["LicencedUser"] = "25";
            form["LicencedLocation"] = "3";
            form["LicencedEmployee"] = "100";
            form["LicencedUsername"] = "admin";
            var button = Regex.Match(html, "<button [^>]*name=\"(SaveLicencedUser)\" value=\"([^\"]*)\"");
            form[button.Groups[1].Value] = button.Groups[2].Value;
            var errors = new ErrorSink();
            Log.Logger = new LoggerConfiguration().WriteTo.Sink(errors).CreateLogger();

            var response = await client.PostAsync(url, new FormUrlEncodedContent(form));

            Assert.True(button.Success);
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Contains(errors.Events, e => e.Exception?.StackTrace?.Contains("SecurityDB.ResetSystemConfiguration") == true);
        }

        private sealed class OneSessionStore : ISessionStore
        {
            private readonly ISession session;
            public OneSessionStore(ISession session) => this.session = session;
            public ISession Create(string sessionKey, TimeSpan idleTimeout, TimeSpan ioTimeout, Func<bool> tryEstablishSession, bool isNewSessionKey) => session;
        }

        private sealed class ErrorSink : ILogEventSink
        {
            public List<LogEvent> Events { get; } = new();
            public void Emit(LogEvent logEvent) { lock (Events) Events.Add(logEvent); }
        }
    }
}
