using System.Net;
using System.Text.RegularExpressions;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class SafetyFormTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public SafetyFormTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>Signs each request in (session id, profile of user 2, two-factor done) before the page model is made.</summary>
        private sealed class SignedIn : IResourceFilter, IOrderedFilter
        {
            public int Order => int.MinValue;
            public void OnResourceExecuting(ResourceExecutingContext context)
            {
                context.HttpContext.Session.SetString("SessionID", "S-1");
                SecuritySession.UserProfile = new LoggedInUser { UserId = 2, OrgId = 1, LocationId = 1, StoreLocationId = 1, SessionId = "S-1" };
                SecuritySession.TwoFactorAuthenticated = true;
            }
            public void OnResourceExecuted(ResourceExecutedContext context) { }
        }

        /// <summary>
        /// The injury form's Save button carries the name its handler tests (Request.Form["Save"]), so posting the
        /// rendered form with an injury date after today reaches the handler's date check and shows its message.
        /// </summary>
        [Fact]
        public async Task Injury_form_posted_with_a_future_date_shows_the_handlers_date_message()
        {
            var client = factory.WithWebHostBuilder(b => b.ConfigureServices(s => s.Configure<MvcOptions>(o => o.Filters.Add(new SignedIn()))))
                .CreateClient();
            const string url = "/Pages/Safety/Incident/InjuryForm/Update";
            string page = await client.GetStringAsync(url);
            string form = Regex.Match(page, "<form id=\"form1\".*?</form>", RegexOptions.Singleline).Value;
            var fields = Regex.Matches(form, "<input(?=[^>]*\\bname=\"([^\"]+)\")(?![^>]*type=\"checkbox\")(?:(?=[^>]*\\bvalue=\"([^\"]*)\"))?[^>]*>")
                .GroupBy(m => m.Groups[1].Value).ToDictionary(g => g.Key, g => WebUtility.HtmlDecode(g.First().Groups[2].Value));
            var save = Regex.Match(form, "<button type=\"submit\" name=\"([^\"]+)\" value=\"([^\"]+)\"[^>]*>Save</button>");

            Assert.True(save.Success);
            Assert.Contains("__RequestVerificationToken", fields.Keys);
            Assert.Contains("EmployeeCode", fields.Keys);
            Assert.Contains("IncidentDateTime", fields.Keys);
            fields["EmployeeCode"] = "E1";
            fields["IncidentDateTime"] = DateTime.Today.AddDays(2).ToString("yyyy-MM-dd");
            fields[save.Groups[1].Value] = save.Groups[2].Value;

            var response = await client.PostAsync(url, new FormUrlEncodedContent(fields));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("Future date is not allowed in injury date", await response.Content.ReadAsStringAsync());
        }
    }
}
