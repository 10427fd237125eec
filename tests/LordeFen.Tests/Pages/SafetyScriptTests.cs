using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class SafetyScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public SafetyScriptTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The incident's Save Follow-up, posted from the rendered fields as the script sends them, carries every
        /// key SaveFollowUp reads (under the names it reads: time, Followupdate, ConsultDoc, Mobile, PC, ...), so
        /// the follow-up reaches IncidentListingDB.CreateAccidentFollowUp (whose SQL fails here).
        /// </summary>
        [Fact]
        public async Task Incident_follow_up_save_reaches_the_follow_up_insert()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Safety/Incident/IncidentListing/Update";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            foreach (var (key, value) in new[] { ("Followupdate", "2026-01-15"), ("PC", "1") })
            {
                Assert.True(body.ContainsKey(key), key);
                body[key] = value;
            }
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, page.Control("SaveFollowUp").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("IncidentListingDB.CreateAccidentFollowUp"), string.Join(" | ", errors.Events.Select(e => e.RenderMessage())));
        }
    }
}
