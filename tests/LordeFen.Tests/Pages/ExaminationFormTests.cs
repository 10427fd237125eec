using System.Net;
using System.Text.RegularExpressions;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class ExaminationFormTests : IClassFixture<WebStartFactory>
    {
        private const string Screen = "/Pages/ExaminationSetup/VisitTypeMaster/Create";
        private readonly WebStartFactory factory;

        public ExaminationFormTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The visit type screen's own form, posted as rendered: without a title it asks for one,
        /// with code and title it reaches the save of CommonVisitTypeMaster (no SQL Server here).
        /// </summary>
        [Fact]
        public async Task Visit_type_form_asks_for_the_title_and_with_code_and_title_reaches_its_data_access_class()
        {
            var client = factory.WithWebHostBuilder(b => b.ConfigureServices(s =>
                s.Configure<MvcOptions>(o => o.Filters.Add(new SignedIn())))).CreateClient();
            var errors = new ErrorSink();
            Log.Logger = new LoggerConfiguration().WriteTo.Sink(errors).CreateLogger();

            var empty = await PostRenderedForm(client, ("VisitType.Code", "VT1"));
            bool savedEmpty = errors.Events.Any(Save);
            var filled = await PostRenderedForm(client, ("VisitType.Code", "VT1"), ("VisitType.Title", "Walk in"));

            Assert.Contains("Please Enter Title", empty);
            Assert.False(savedEmpty);
            Assert.DoesNotContain("Please Enter", filled);
            Assert.Contains(errors.Events, Save);
        }

        private static bool Save(LogEvent e) =>
            e.Exception is Microsoft.Data.SqlClient.SqlException && e.Exception.StackTrace.Contains("CommonVisitTypeMaster.SaveVisitTypeMasterDetails");

        /// <summary>GETs the screen, fills the named inputs of its rendered form and posts it back.</summary>
        private static async Task<string> PostRenderedForm(HttpClient client, params (string Name, string Value)[] values)
        {
            var response = await client.GetAsync(Screen);
            var page = await response.Content.ReadAsStringAsync();
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var fields = Regex.Matches(page, "<input[^>]*>").Select(m => m.Value).Where(i => !i.Contains("type=\"checkbox\""))
                .Select(i => Regex.Match(i, "name=\"([^\"]+)\"[^>]*value=\"([^\"]*)\"")).Where(m => m.Success)
                .GroupBy(m => m.Groups[1].Value).ToDictionary(g => g.Key, g => WebUtility.HtmlDecode(g.First().Groups[2].Value));
            foreach (var (name, value) in values)
            {
                Assert.Contains(name, fields.Keys);
                fields[name] = value;
            }
            return await (await client.PostAsync(Screen, new FormUrlEncodedContent(fields))).Content.ReadAsStringAsync();
        }

        /// <summary>Puts a signed-in user in the request's session before the page is made.</summary>
        private sealed class SignedIn : IResourceFilter
        {
            public void OnResourceExecuting(ResourceExecutingContext context)
            {
                context.HttpContext.Session.SetString("SessionID", "test");
                SecuritySession.UserProfile = new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 };
                SecuritySession.TwoFactorAuthenticated = true;
            }
            public void OnResourceExecuted(ResourceExecutedContext context) { }
        }

        private sealed class ErrorSink : ILogEventSink
        {
            public List<LogEvent> Events { get; } = new();
            public void Emit(LogEvent logEvent) { lock (Events) Events.Add(logEvent); }
        }
    }
}
