using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class SafetyComponentTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public SafetyComponentTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// Containment Action's Update (route {id}/{IncidentIdr}, an incident log open in the session) opens past the
        /// view components its view invokes: the employee view, and the incident investigation view with the module
        /// ids the view passes.
        /// </summary>
        [Fact]
        public async Task Containment_action_update_shows_its_view_components()
        {
            var store = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 });
            store.Session.SetObject("Initial_IncidentLog_Id", 5);
            var client = store.Client(factory);

            var response = await client.GetAsync("/Pages/Safety/InitialIncidentReport/ContainmentAction/Update/" + LordeFen.Core.Common.Common.Encode("7") + "/" + LordeFen.Core.Common.Common.Encode("5"));
            string html = await response.Content.ReadAsStringAsync();

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("<div id=\"EmployeeView\"", html);
            Assert.Matches("<div id=\"IncidentInvestigationView\"[^>]*>\\s*<input type=\"hidden\" id=\"hdnInvestigationModuleId\" value=\"3\" />\\s*<input type=\"hidden\" id=\"hdnInvestigationTransModuleId\" value=\"3\" />", html);
        }

        /// <summary>
        /// Injury Listing's "Open Occupational View" (LoadOccupationalPartialView, a GET with the fields of its form)
        /// answers, for a doctor's view flag, the InjuryDetailsByDoctorView component with the values the handler passed
        /// it, the signed-in user's name among them.
        /// </summary>
        [Fact]
        public async Task Injury_listing_occupational_loader_answers_the_doctor_view_with_its_values()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1, UserFullName = "Asha Rao" }).Client(factory);
            const string url = "/Pages/Safety/Incident/InjuryListing/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            foreach (var (key, value) in new[] { ("viewflag", "5"), ("viewName", "Doctor"), ("EmployeeId", "41"), ("LogId", "7"), ("ReportId", "9"), ("Status", "2"), ("RoleId", "3") })
                body[key] = value;

            var response = await page.Send(client, url, "LoadOccupationalPartialView", page.BodyFor("LoadOccupationalPartialView", body));
            string html = await response.Content.ReadAsStringAsync();

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("<div id=\"InjuryDetailsByDoctorView\"", html);
            foreach (var (label, value) in new[] { ("Partial View Id", "5"), ("Partial View Name", "Doctor"), ("Employee Id", "41"), ("Log Id", "7"), ("Report Id", "9"), ("Role Id", "3"), ("Status", "2"), ("User Name", "Asha Rao") })
                Assert.Contains("<label>" + label + "</label><p class=\"mb-1\">" + value + "</p>", html);
        }
    }
}
