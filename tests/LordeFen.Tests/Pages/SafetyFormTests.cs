using System.Net;
using System.Text.RegularExpressions;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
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

        /// <summary>
        /// The injury form's Save button carries the name its handler tests (Request.Form["Save"]), so posting the
        /// rendered form with an injury date after today reaches the handler's date check and shows its message.
        /// </summary>
        [Fact]
        public async Task Injury_form_posted_with_a_future_date_shows_the_handlers_date_message()
        {
            var client = new SignedInSessionStore(new LoggedInUser { UserId = 2, OrgId = 1, LocationId = 1, StoreLocationId = 1, SessionId = "S-1" }).Client(factory, followRedirects: true);
            const string url = "/Pages/Safety/Incident/InjuryForm/Update";
            string page = await client.GetStringAsync(url);
            string form = Regex.Match(page, "<form id=\"form1\".*?</form>", RegexOptions.Singleline).Value;
            var fields = SignedInSessionStore.FormFields(form);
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

        /// <summary>
        /// The injury form's Update link is checked for an id that Encode made: a list's Edit link (id and hdnNavId) opens
        /// the form, and an id that no Encode made goes to MyDashboard.
        /// </summary>
        [Fact]
        public async Task Injury_form_opens_from_an_encoded_link_and_refuses_another_id()
        {
            var client = new SignedInSessionStore(new LoggedInUser { UserId = 2, OrgId = 1, LocationId = 1, StoreLocationId = 1, SessionId = "S-1" }).Client(factory);
            const string url = "/Pages/Safety/Incident/InjuryForm/Update?Id=";

            var opened = await client.GetAsync(url + LordeFen.Core.Common.Common.Encode("7") + "&hdnNavId=3");
            var refused = await client.GetAsync(url + "7!");

            Assert.Equal(HttpStatusCode.OK, opened.StatusCode);
            Assert.Equal(HttpStatusCode.Redirect, refused.StatusCode);
            Assert.EndsWith("/main/baseframework/MyDashboard", refused.Headers.Location!.ToString());
        }
    }
}
