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
    public class HrmSupportFormTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public HrmSupportFormTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The department group screen's rendered form, filled and saved, reaches the department
        /// group data class; the handler's own message for the failed save shows as an alert.
        /// </summary>
        [Fact]
        public async Task Department_group_form_saves_through_its_data_class_and_shows_the_handler_message()
        {
            var session = new MemorySession();
            session.SetString("SessionID", "test");
            session.SetObject("Security_UserProfile", new LoggedInUser { UserId = 2, OrgId = 1 });
            session.SetObject("Security_TwoFactorAuthenticated", true);
            var client = factory.WithWebHostBuilder(b => b.ConfigureTestServices(s => s.AddSingleton<ISessionStore>(new OneSessionStore(session))))
                .CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
            const string url = "/Pages/Hrm/Employee/DepartmentGroup/Create?hdnNavId=1";

            string html = await (await client.GetAsync(url)).Content.ReadAsStringAsync();
            var form = Regex.Matches(html, "<input [^>]*name=\"([^\"]+)\"[^>]*value=\"([^\"]*)\"")
                .GroupBy(m => m.Groups[1].Value).ToDictionary(g => g.Key, g => WebUtility.HtmlDecode(g.First().Groups[2].Value));
            form["SearchCodeDescription"] = "DG1";
            form["SearchDescriptionValue"] = "Group One";
            form["ddlFunctionId"] = "1";
            var errors = new ErrorSink();
            Log.Logger = new LoggerConfiguration().WriteTo.Sink(errors).CreateLogger();

            var response = await client.PostAsync(url, new FormUrlEncodedContent(form));
            string result = await response.Content.ReadAsStringAsync();

            Assert.True(form.ContainsKey("__RequestVerificationToken"));
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("role=\"alert\">Error On Creation</span>", result);
            Assert.Contains(errors.Events, e => e.Exception?.StackTrace?.Contains("DepartmentGroupDB.CreateDepartmentGroup") == true);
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
