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
using Common = LordeFen.Core.Common.Common;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class CommonFormTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public CommonFormTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The country screen's Delete button, posted as the view renders it, carries the encoded
        /// id that the handler parses, so the delete reaches the country data class.
        /// </summary>
        [Fact]
        public async Task Country_delete_from_its_rendered_form_reaches_the_data_class()
        {
            var store = new SignedInStore();
            store.Session.SetObject("Security_UserProfile", new LoggedInUser { UserId = 2, OrgId = 1, DisplayTitle = "Admin" });
            store.Session.SetObject("Security_TwoFactorAuthenticated", true);
            var client = factory.WithWebHostBuilder(b => b.ConfigureTestServices(s => s.AddSingleton<ISessionStore>(store)))
                .CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

            var page = await (await client.GetAsync("/Pages/Common/Master/CountryMaster/Update?Name=" + Common.Encode("Atlantis") + "&hdnNavId=1")).Content.ReadAsStringAsync();
            var token = Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
            var action = WebUtility.HtmlDecode(Regex.Match(page, "formaction=\"([^\"]*handler=Delete[^\"]*)\"").Groups[1].Value);
            var errors = new ErrorSink();
            Log.Logger = new LoggerConfiguration().WriteTo.Sink(errors).CreateLogger();

            var response = await client.PostAsync(action, new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__RequestVerificationToken"] = token,
                ["hdnNavId"] = "1",
                ["CountryName"] = "Atlantis",
                ["CountryId"] = "0",
                ["Nationality"] = "Atlantean"
            }));

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Contains("/CountryMaster/Update", response.Headers.Location!.ToString());
            Assert.Contains(errors.Events, e => e.Exception?.StackTrace?.Contains("CountryMasterDB.DeleteCountry") == true);
        }

        /// <summary>One signed-in session for every request of the host.</summary>
        private sealed class SignedInStore : ISessionStore
        {
            public MemorySession Session { get; } = new MemorySession();
            public ISession Create(string sessionKey, TimeSpan idleTimeout, TimeSpan ioTimeout, Func<bool> tryEstablishSession, bool isNewSessionKey) => Session;
        }

        private sealed class ErrorSink : ILogEventSink
        {
            public List<LogEvent> Events { get; } = new();
            public void Emit(LogEvent logEvent) { lock (Events) Events.Add(logEvent); }
        }
    }
}
