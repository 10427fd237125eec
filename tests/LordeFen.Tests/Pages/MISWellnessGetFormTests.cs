using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class MISWellnessGetFormTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public MISWellnessGetFormTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// Calculate Health Index opens for a session sign-in (no authentication scheme of its own), and its Round Group
        /// select posts the chosen round group and the In Progress box as a form (data-method="form") to
        /// BindInProgressDropDownListSubLocation, which binds them and runs the in-progress sub-location query (its SQL
        /// Server error, which the handler does not catch, is thrown through the test server or logged).
        /// </summary>
        [Fact]
        public async Task Calculate_health_index_opens_and_its_round_group_posts_the_in_progress_sub_location_query()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/MIS/CalculateHealthIndex/Index";
            var opened = await client.GetAsync(url);
            Assert.Equal(HttpStatusCode.OK, opened.StatusCode);
            var page = new ScriptCall(await opened.Content.ReadAsStringAsync());
            Assert.Equal("form", page.Control("BindInProgressDropDownListSubLocation")?.GetAttributeValue("data-method", null));
            var body = page.Body();
            body["RoundGroup"] = "4";
            body["RoundGroupId"] = "4";
            body["inProgress"] = true;
            var errors = ErrorSink.Capture();
            HttpResponseMessage response = null;

            var thrown = await Record.ExceptionAsync(async () => response = await page.Send(client, url, "BindInProgressDropDownListSubLocation", page.BodyFor("BindInProgressDropDownListSubLocation", body)));

            string trace = (thrown?.ToString() ?? "") + string.Join(" | ", errors.Events.Select(e => e.MessageTemplate.Text + " " + e.Exception)) + (response == null ? "" : response.StatusCode + await response.Content.ReadAsStringAsync());
            Assert.Contains("SQL Server", trace);
            Assert.Contains("IndexModel.BindInProgressDropDownListSubLocation", trace);
        }

        /// <summary>
        /// Program Attendance Parameter's Attendance Dropdown field asks MasterList by GET (data-method="get") for the
        /// chosen parameter type; a Test type (3) reaches ProgramAttendanceParameterDA's master list query, which it
        /// runs only when AttendanceDropdownId arrives.
        /// </summary>
        [Fact]
        public async Task Program_attendance_parameter_type_asks_its_master_list_by_get()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Wellness/ProgramAttendanceParameter/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            Assert.Equal("get", page.Control("MasterList")?.GetAttributeValue("data-method", null));
            var body = page.Fill("AttendanceDropdownId", "3").Body();
            var errors = ErrorSink.Capture();

            var response = await page.Send(client, url, "MasterList", page.BodyFor("MasterList", body));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("ProgramAttendanceParameterDA.ListItems"), string.Join(" | ", errors.Events.Select(e => e.Exception?.Message)));
        }
    }
}
