/*
 * Loads the Bulk Subgroup Add page as a signed-in user, takes the body its script would post, sets
 * a subgroup id and posts it to the handler named in the InsertCheckingParameterItem control's
 * data-handler attribute. The test passes on an OK status plus a captured event naming
 * getDataSetAsync; if that event is missing, the captured exception messages become the failure
 * text.
 */
using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class CommonScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public CommonScriptTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// Bulk Subgroup Add's "Add" sends the chosen CheckingParameterSubgroupId that InsertCheckingParameterItem reads
        /// (a missing key fails before the query), so the insert reaches its SQL call.
        /// </summary>
        [Fact]
        public async Task Bulk_subgroup_add_sends_the_chosen_subgroup_to_its_insert()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Common/Master/BulkSubgroupAdd";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            // The key must already be in the page's body, because the next line would add a
            // missing key and the test would then pass even if the page stopped sending it.
            Assert.True(body.ContainsKey("CheckingParameterSubgroupId"));
            body["CheckingParameterSubgroupId"] = "3";
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, page.Control("InsertCheckingParameterItem").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("getDataSetAsync"), string.Join(" | ", errors.Events.Select(e => e.Exception?.Message)));
        }
    }
}
