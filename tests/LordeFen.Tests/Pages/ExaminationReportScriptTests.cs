/*
 * Posts the examination report criteria page's rendered fields back as its script would for "View
 * Report", after setting a report and an employee code. The test then checks that the answer is
 * empty and that the logs show the report hand-off failing at SQL Server.
 */
using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class ExaminationReportScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public ExaminationReportScriptTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The examination detail report's criteria, posted from the rendered fields as the script sends them for
        /// "View Report", reach the report hand-off (which fails at SQL Server here) with the report chosen in the view.
        /// </summary>
        [Fact]
        public async Task Common_report_view_report_sends_the_criteria_to_the_report_hand_off()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Examination/ReportCriteria/CommonReportCriteria/Index?hdnNavId=1";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            // The null-forgiving access throws if the rendered body lacks this field, so a renamed
            // input fails the test here.
            body.Property("Report")!.Value = "20500";
            body.Property("EmployeeCode")!.Value = "E100";
            var errors = ErrorSink.Capture();

            // The handler name comes from the rendered button's data-handler, so the post targets
            // whatever the view wires.
            var response = await page.Post(client, url, page.Control("ProcessRequest").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("", JToken.Parse(await response.Content.ReadAsStringAsync()).ToString());
            Assert.False(errors.Reached("GetParameters"));
            var texts = errors.Events.Select(e => e.MessageTemplate.Text).ToList();
            // IndexOf answers -1 when the marker is missing, and Skip(-1) would then keep every
            // text. The handOff >= 0 check is what makes the test require the marker before the
            // SQL Server message.
            int handOff = texts.IndexOf("---------Report.Log------");
            Assert.True(handOff >= 0 && texts.Skip(handOff).Any(t => t.Contains("SQL Server")), string.Join(" | ", texts));
        }
    }
}
