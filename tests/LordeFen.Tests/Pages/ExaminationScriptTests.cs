using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class ExaminationScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public ExaminationScriptTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The examination dashboard's "Diagnosis Tracker", posted from its rendered filters as the script sends them,
        /// gives the handler every key it reads (StoreLocationId, SectorId, CompnayGroupId... through data-key), so the
        /// tracker reaches its SQL call (a missing key would fail in the handler before it).
        /// </summary>
        [Fact]
        public async Task Diagnosis_tracker_sends_its_filters_to_the_tracker_query()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Examination/MisExaminationDashboard/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            body["EmpCode"] = "E100";
            body["ToDate"] = "2026-12-01";
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, page.Control("MISExaminationDashboardTracker").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains(errors.Events, e => e.Exception?.StackTrace is string s && s.Contains("clConn.getDataSetAsync") && s.Contains("OnPostMISExaminationDashboardTracker"));
        }
    }
}
