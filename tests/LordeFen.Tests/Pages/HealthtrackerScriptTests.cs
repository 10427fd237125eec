using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class HealthtrackerScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public HealthtrackerScriptTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// "Update Diagnosis Tracker", posted from the tracker's rendered selects as the script sends them, gives the
        /// handler the examination type, round group, round and sub-location keys it reads and reaches its update procedure.
        /// </summary>
        [Fact]
        public async Task Diagnosis_tracker_update_sends_the_round_to_the_update_procedure()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Healthtracker/DiagnosisTracker/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            body["TMRoundsId"] = body["SetupId"] = "7";
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, page.Control("UpdateDiagnosisTracker").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains(errors.Events, e => e.Exception?.StackTrace is string s && s.Contains("OnPostUpdateDiagnosisTracker") && s.Contains("clConn.getDataSetAsync"));
        }
    }
}
